using NorteDor.ServiceRef;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NorteDor
{
    public class WriteToFile
    {
        /// <summary>
        /// list of measurements given to write to file
        /// </summary>
        public MeasurementModel[] MeasurementMod { get; set; }

        /// <summary>
        /// Exportoptions given to write measurements
        /// </summary>
        public Exportmodel ExportMod { get; set; }

        /// <summary>
        /// Basicparameterless constructor
        /// </summary>
        public WriteToFile() { }

        /// <summary>
        /// creates object and set fields
        /// </summary>
        /// <param name="mMod"></param>
        /// <param name="eMod"></param>
        public WriteToFile(MeasurementModel[] mMod, Exportmodel eMod)
        {
            MeasurementMod = mMod;
            ExportMod = eMod;
        }

        /// <summary>
        /// Public method to write to Csv without given modol
        /// </summary>
        /// <returns>bool</returns>
        public bool WriteCsvFile()
        {
            bool result = false;
            // If either model is missing, nothing is written and false is returned; no exception
            // is raised.
            if (MeasurementMod != null && ExportMod != null)
            {
                result = WriteCsvFile(MeasurementMod, ExportMod);
            }
            return result;
        }

        /// <summary>
        /// Public method to write to csv with given measurement and exportoptions.
        /// </summary>
        /// <param name="mMod">List of measurement</param>
        /// <param name="eMod">Export options</param>
        /// <returns>true if file was generated</returns>
        public bool WriteCsvFile(MeasurementModel[] mMod, Exportmodel eMod)
        {
            try
            {
                //Check and set the file extension
                eMod.SetFilename(checkIfCsv(eMod, eMod.Filename));

                //Sets the directory
                eMod.SetDirectory(eMod.FileDirectory);
            }
            catch (Exception ex) { throw ex; }

            try
            {
                //If rounding is wanted the measurements are sent to round algorithm
                if (eMod.Average > 1)
                {
                    // Only a value above 1 changes the data. With 1 or less each row already
                    // stands for itself, and the arrays are left as they are.
                    mMod = RoundModelValues(mMod, eMod.Average);
                }

                //Sets the absolute path string
                string fileName = setFullPath(eMod);

                //Writes the csv file to full path
                using (StreamWriter sw = new StreamWriter(fileName))
                {

                    //Makes all headers in list.
                    List<string> headers = MakeHeaders(mMod);

                    //Checks options to write with or without header.
                    if (eMod.ShowHeaders)
                    {
                        //Writes with headers
                        WriteCsvWithHeaders(mMod, eMod, sw, headers);
                    }
                    //No headers in file.
                    else
                    {
                        // Headers are still worked out for this branch, because they fix which tag
                        // goes in which column.
                        WriteCsvNoHeaders(mMod, eMod, sw, headers);
                    }
                }

                //everything was done fine return true
                return true;
            }
            catch (Exception ex)
            {
                //some exception for debugging reason
                throw ex;
            }
        }

        /// <summary>
        /// Sets extension if not already in file name
        /// </summary>
        /// <param name="eMod">options</param>
        /// <param name="filename">The filename to change</param>
        /// <returns>string filename</returns>
        private static string checkIfCsv(Exportmodel eMod, string filename)
        {
            // This is a plain substring test, so a name that holds ".csv" anywhere, not only at
            // the end, gets no extension added.
            if (!eMod.Filename.Contains(".csv"))
            {
                filename += ".csv";
            }
            return filename;
        }

        /// <summary>
        /// Sets full path on disc for exporting
        /// </summary>
        /// <param name="eMod">Export options</param>
        /// <returns>Absolute path as string</returns>
        private static string setFullPath(Exportmodel eMod)
        {
            // The directory and name are joined with a single backslash, so a directory that
            // already ends with one gives a doubled separator.
            string fileName = eMod.FileDirectory + @"\" + eMod.Filename;
            // Same substring test as checkIfCsv. Since the name was already given the extension,
            // this does not add a second ".csv".
            if (!eMod.Filename.Contains(".csv"))
            {
                fileName += ".csv";
            }
            return fileName;
        }

        /// <summary>
        /// Sums Measurements and makes and average of given number
        /// </summary>
        /// <param name="mMod">Array of measurements</param>
        /// <param name="round">Sets average of n measurements</param>
        /// <returns></returns>
        private static MeasurementModel[] RoundModelValues(MeasurementModel[] mMod, int round)
        {
            //List of measurements to contain return
            MeasurementModel[] roundedList = new MeasurementModel[mMod.Length];

            //Single measurement to contain every n time data
            MeasurementModel currently = new MeasurementModel();

            //How many rows of the group gave a value for each tag
            Dictionary<string, int> valueCounts = new Dictionary<string, int>();

            //counter for n amount of measurements
            int dataCounter = round;

            //counter to check how much of measurements left to process
            int counter = 0;
            // Write index into roundedList. It ends as the number of averaged rows, which is
            // ceil(mMod.Length / round).
            int roundPlace = 0;

            //counter increment with data rows
            int rowData = 0;

            //Round all measurements if any measurements left after round algorithm
            foreach (MeasurementModel m in mMod)
            {
                //If its first time sets the model to exist
                if (rowData == 0)
                {
                    // The group sums into a copy of its first row, so the input array stays as it is.
                    currently = new MeasurementModel { Object = m.Object, Tag = m.Tag, Timestamp = m.Timestamp,
                        TimestampISO8601 = m.TimestampISO8601, Location = m.Location, Note = m.Note,
                        Data = m.Data.Select(d => new DataModel { Tag = d.Tag, Value = d.Value }).ToArray() };
                    valueCounts = new Dictionary<string, int>();
                    foreach (DataModel d in currently.Data)
                    {
                        valueCounts[d.Tag] = d.Value == null ? 0 : 1;
                    }
                }
                //when allready one in place
                else
                {
                    //Goes every data in measurement
                    foreach (DataModel mIn in m.Data)
                    {
                        // Data is matched by Tag, not by position. A tag that the group's earlier
                        // rows lack joins the group, and each tag is later divided by the number
                        // of rows that gave it a value.
                        DataModel mAll = currently.Data.FirstOrDefault(d => d.Tag == mIn.Tag);
                        if (mAll == null)
                        {
                            mAll = new DataModel { Tag = mIn.Tag };
                            currently.Data = currently.Data.Concat(new[] { mAll }).ToArray();
                            valueCounts[mIn.Tag] = 0;
                        }
                        if (mIn.Value != null)
                        {
                            //Sets currently value to be sum of same val in next measurement
                            mAll.Value = (mAll.Value ?? 0) + mIn.Value;
                            valueCounts[mIn.Tag]++;
                        }
                    }

                    //Changes the timestamp of measurement to be next one
                    currently.Timestamp = m.Timestamp;
                }
                //Counts all done rows
                counter++;

                //Counts the row until n reached
                rowData++;

                // Closes a group after every `round` rows, and also at the last input row, so a
                // short tail group is still averaged over its own size. Example: 7 rows with round
                // 3 give groups of 3, 3 and 1, and three output rows.
                if (counter % dataCounter == 0 || counter == mMod.Length)
                {
                    //Sends to round to make an average
                    Round(currently, valueCounts);

                    //Insert the averaged data
                    roundedList[roundPlace] = currently;

                    //Increments placeholder for inserting data
                    roundPlace++;

                    //Set the datacounter to 0 because n times made average
                    rowData = 0;

                    //Resets new measurementmodel
                    currently = new MeasurementModel();
                }
            }

            //Drops the unused places at the end
            Array.Resize(ref roundedList, roundPlace);
            return roundedList;
        }

        /// <summary>
        /// Makes all data values the average when summed
        /// </summary>
        /// <param name="m">Single measurement</param>
        /// <param name="round">How many rows of the group gave a value for each tag</param>
        /// <returns>Average model</returns>
        private static MeasurementModel Round(MeasurementModel m, Dictionary<string, int> round)
        {
            foreach (DataModel d in m.Data)
            {
                // Averages over the rows of this group that gave the tag a value. Example: values
                // 2 and 6 in a group of 3 whose other row lacks the tag give 8 / 2 = 4.
                d.Value = d.Value / round[d.Tag];
            }
            return m;
        }

        /// <summary>
        /// Makes headers from given measurement array
        /// </summary>
        /// <param name="measurementMod">Measurements to go through</param>
        /// <returns></returns>
        public List<string> MakeHeaders(MeasurementModel[] measurementMod)
        {
            //Basic starter headers
            bool isNewTag = true;
            List<string> headers = new List<string>();
            // These five fixed columns come first. makeDataRow starts reading tag columns at index
            // 5, so adding or removing a fixed column here means changing that index too.
            headers.Add("Object");
            headers.Add("Tag");
            headers.Add("Timestamp");
            headers.Add("Location");
            headers.Add("Note");

            //Added every tag that isn't in list yet
            foreach (MeasurementModel m in measurementMod)
            {
                foreach (DataModel d in m.Data)
                {
                    // isNewTag ends as false only if some header equals the tag. Because the
                    // header list is never empty, every tag is checked against all earlier
                    // headers, so each tag is added once, in first-seen order.
                    foreach (string strLine in headers)
                    {
                        //Check if tag already inside
                        if (strLine == d.Tag)
                        {
                            isNewTag = false;
                            break;
                        }
                        else
                        {
                            isNewTag = true;
                        }
                    }

                    //If new tag add to list
                    if (isNewTag) { headers.Add(d.Tag); }
                }
            }
            return headers;
        }

        /// <summary>
        /// Writes csv file with headers
        /// </summary>
        /// <param name="mMod">Array of measurements to write</param>
        /// <param name="exportMod">Options for writing csv</param>
        /// <param name="sw">Streamwriter object to write data to file, file needs to be open</param>
        /// <param name="headers">Headerlist to construct first row</param>
        private void WriteCsvWithHeaders(MeasurementModel[] mMod,
            Exportmodel exportMod, StreamWriter sw, List<string> headers)
        {
            try
            {
                sw.Flush();

                //Dictionary contains all data from measurement
                Dictionary<string, string> datas = new Dictionary<string, string>();

                //Writes headers
                foreach (string s in headers)
                {
                    // The header row gets a trailing separator too, which keeps it the same width
                    // as the data rows.
                    sw.Write(s + exportMod.ColumnSeparator);
                }
                // WriteLine adds the system line ending after RowSeparator, so each row ends with
                // both.
                sw.WriteLine(exportMod.RowSeparator);
                string drow;
                //Writes data
                foreach (MeasurementModel m in mMod)
                {
                    // Null rows are skipped here only. WriteCsvNoHeaders and RoundModelValues have
                    // no such check.
                    if (m != null)
                    {
                        //Object on row
                        if (m.Object != null)
                        {
                            sw.Write(quoteCell(m.Object.ToString(), exportMod) + exportMod.ColumnSeparator);
                        }
                        else
                        {
                            sw.Write(exportMod.ColumnSeparator);
                        }
                        //Tag on row
                        if (m.Tag != null)
                        {
                            sw.Write(quoteCell(m.Tag.ToString(), exportMod) + exportMod.ColumnSeparator);
                        }
                        else
                        {
                            sw.Write(exportMod.ColumnSeparator);
                        }
                        //Timestamp on row
                        if (m.TimestampISO8601 != null)
                        {
                            // The check is on TimestampISO8601, but the value written is Timestamp
                            // formatted with Datetimeformat.
                            sw.Write(m.Timestamp.ToString(exportMod.Datetimeformat) + exportMod.ColumnSeparator);
                        }
                        else
                        {
                            sw.Write(exportMod.ColumnSeparator);
                        }
                        //Location on row
                        if (m.Location != null)
                        {
                            // The position is written as latitude, a space, then longitude, all in
                            // one cell.
                            sw.Write(m.Location.Latitude.ToString() +
                                " " + m.Location.Longitude +
                                exportMod.ColumnSeparator);
                        }
                        else
                        {
                            sw.Write(exportMod.ColumnSeparator);
                        }
                        //Note field on row
                        if (m.Note != null)
                        {
                            sw.Write(quoteCell(m.Note.ToString(), exportMod) + exportMod.ColumnSeparator);
                        }
                        else
                        {
                            sw.Write(exportMod.ColumnSeparator);
                        }

                        //Makes datadictionary
                        datas = makeDataDictionary(m);

                        //Makes rest of row from data
                        drow = makeDataRow(datas, headers, exportMod.ColumnSeparator, 5);

                        //Writes with base functions to write column header and but this writes data dictionary rows
                        sw.Write(drow);
                        sw.WriteLine(exportMod.RowSeparator);
                    }
                }
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Puts a text cell in double quotes, doubling its own quotes, when it holds the column or
        /// row separator, a quote or a line break, so that it stays one cell.
        /// </summary>
        private static string quoteCell(string cell, Exportmodel exportMod)
        {
            if ((!string.IsNullOrEmpty(exportMod.ColumnSeparator) && cell.Contains(exportMod.ColumnSeparator)) ||
                (!string.IsNullOrEmpty(exportMod.RowSeparator) && cell.Contains(exportMod.RowSeparator)) ||
                cell.IndexOfAny(new[] { '"', '\r', '\n' }) >= 0)
            {
                return "\"" + cell.Replace("\"", "\"\"") + "\"";
            }
            return cell;
        }

        /// <summary>
        /// Private helper to make dictionary
        /// </summary>
        /// <param name="model">Single measurement</param>
        /// <returns></returns>
        private static Dictionary<string, string> makeDataDictionary(MeasurementModel model)
        {
            Dictionary<string, string> dataset = new Dictionary<string, string>();
            foreach (DataModel d in model.Data)
            {
                // Add throws on a duplicate key, so a row with two entries under the same tag
                // makes the whole write fail.
                dataset.Add(d.Tag, d.Value.ToString());
            }
            return dataset;
        }

        /// <summary>
        /// Helper to write the rest of the tag columns
        /// </summary>
        /// <param name="data">Datadictionary</param>
        /// <param name="headers">Heaaderlist</param>
        /// <param name="separator">Character to separate values with</param>
        /// <param name="column">first tag column</param>
        /// <returns></returns>
        private static string makeDataRow(Dictionary<string, string> data,
            List<string> headers, string separator, int column = 5)
        {
            string dataline = "";
            // Walks the tag headers in header order, so each value lands under its own column. A
            // missing tag leaves an empty cell, keeping the columns aligned across rows.
            for (int i = column; i < headers.Count; i++)
            {
                if (data.ContainsKey(headers[i]))
                {
                    // Every cell, the last one included, is followed by the separator, so each row
                    // ends with a trailing column separator before the row separator.
                    dataline += data[headers[i]] + separator;
                }
                else
                {
                    dataline += separator;
                }
            }
            return dataline;
        }

        /// <summary>
        /// Writes csv without headers
        /// </summary>
        /// <param name="mMod">Array of measurements</param>
        /// <param name="exportMod">Writing options</param>
        /// <param name="sw">Streamwriter object to write data to file, file needs to be open</param>
        /// <param name="headers">headerlist to get necessary columns on rows</param>
        private void WriteCsvNoHeaders(MeasurementModel[] mMod,
            Exportmodel exportMod, StreamWriter sw, List<string> headers)
        {
            try
            {
                Dictionary<string, string> datas;
                foreach (MeasurementModel m in mMod)
                {
                    datas = new Dictionary<string, string>();
                    if (m.Object != null)
                    {
                        sw.Write(quoteCell(m.Object.ToString(), exportMod) + exportMod.ColumnSeparator);
                    }
                    else
                    {
                        sw.Write(exportMod.ColumnSeparator);
                    }
                    if (m.Tag != null)
                    {
                        sw.Write(quoteCell(m.Tag.ToString(), exportMod) + exportMod.ColumnSeparator);
                    }
                    else
                    {
                        sw.Write(exportMod.ColumnSeparator);
                    }
                    if (m.TimestampISO8601 != null)
                    {
                        sw.Write(m.Timestamp.ToString(exportMod.Datetimeformat) + exportMod.ColumnSeparator);
                    }
                    else
                    {
                        sw.Write(exportMod.ColumnSeparator);
                    }
                    if (m.Location != null)
                    {
                        sw.Write(m.Location.Latitude.ToString() +
                            " " + m.Location.Longitude +
                            exportMod.ColumnSeparator);
                    }
                    else
                    {
                        sw.Write(exportMod.ColumnSeparator);
                    }
                    if (m.Note != null)
                    {
                        sw.Write(quoteCell(m.Note.ToString(), exportMod) + exportMod.ColumnSeparator);
                    }
                    else
                    {
                        sw.Write(exportMod.ColumnSeparator);
                    }

                    datas = makeDataDictionary(m);
                    string drow = makeDataRow(datas, headers, exportMod.ColumnSeparator, 5);
                    sw.Write(drow);
                    sw.WriteLine(exportMod.RowSeparator);
                }
            }
            catch (Exception) { throw; }
        }
    }
}
