/*
 * Turns delimited text from a ParseViewModel into rows keyed by column name, and then into a
 * MeasurementPackage of MeasurementModel records. ParseDynamic and ParseDictionary each fill in
 * default separators, build Headers from the first row or from column positions, and split the
 * remaining rows into one dictionary per non-empty row, so Headers must be built before the rows
 * are split. MakeMeasurementPackageAsync takes either kind of collection and maps each row. The
 * time, object, tag, location and note columns fill the model's fields; they are looked up under
 * the configured names and then under fixed fallback names, and every other column becomes a
 * DataModel. An instance keeps the last Headers and the last timestamp format that parsed, and
 * tries that format first on later rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NorteDor.ServiceRef;
using System.Collections.ObjectModel;
using System.Globalization;

namespace NorteDor

{
    public class ParseData
    {

        /// <summary>
        /// Result of the last ParseDynamic call; null until it runs.
        /// </summary>
        ObservableCollection<BindableDynamicDictionary> _parsedCollectionDynamic;
        public ObservableCollection<BindableDynamicDictionary> ParsedCollectionDynamic
        {
            get { return _parsedCollectionDynamic; }
            private set { _parsedCollectionDynamic = value; }
        }

        /// <summary>
        /// Result of the last ParseDictionary call; null until it runs.
        /// </summary>
        ObservableCollection<Dictionary<string, string>> _parsedCollectionDictionary;
        public ObservableCollection<Dictionary<string, string>> ParsedCollectionDictionary
        {
            get { return _parsedCollectionDictionary; }
            private set { _parsedCollectionDictionary = value; }
        }

        /// <summary>
        /// Column names read for each measurement field. The parameterless constructor sets
        /// lower-case defaults, and MakeMeasurementModel falls back to capitalised names such as
        /// "Timestamp" when a row has no value under these.
        /// </summary>
        string _mtime;
        public string Mtime { get { return _mtime; } set { _mtime = value; } }
        string _mobject;
        public string Mobject { get { return _mobject; } set { _mobject = value; } }
        string _mnote;
        public string Mnote { get { return _mnote; } set { _mnote = value; } }
        string _mlocation;
        public string Mlocation { get { return _mlocation; } set { _mlocation = value; } }
        string _mtag;
        public string Mtag { get { return _mtag; } set { _mtag = value; } }



        /// <summary>
        /// Column names from the last MakeHeaders call. The row builders read it, so it must be
        /// built from the same data before they run.
        /// </summary>
        public List<string> Headers { get; set; }

        /// <summary>
        /// Source of the token that both MakeMeasurementPackageAsync overloads check before each
        /// row.
        /// </summary>
        CancellationTokenSource source = new CancellationTokenSource();

        public ParseData()
        {
            this.Mtime = "mtime";
            this.Mlocation = "mlocation";
            this.Mnote = "mnote";
            this.Mobject = "mobject";
            this.Mtag = "mtag";

        }

        /// <summary>
        /// Uses the given column names but parses nothing, so Headers and both collections stay
        /// null until a Parse call.
        /// </summary>
        public ParseData(string time, string obj, string tag, string location, string note)
        {
            this.Mtime = time;
            this.Mlocation = location;
            this.Mnote = note;
            this.Mobject = obj;
            this.Mtag = tag;
        }

        /// <summary>
        /// Parses the same data twice, once into each collection shape; each call rebuilds Headers
        /// from pvm.
        /// </summary>
        public ParseData(ParseViewModel pvm, string time, string obj, string tag, string location, string note)
        {
            this.Mtime = time;
            this.Mlocation = location;
            this.Mnote = note;
            this.Mobject = obj;
            this.Mtag = tag;
            ParseDynamic(pvm);
            ParseDictionary(pvm);
        }


        /// <summary>
        /// Sets the default column names, then fills both collections; an empty RawData throws
        /// ParseException from here.
        /// </summary>
        public ParseData(ParseViewModel pvm) : this()
        {

            ParseDynamic(pvm);
            ParseDictionary(pvm);
        }

        public ObservableCollection<BindableDynamicDictionary> ParseDynamic(ParseViewModel PvM)
        {
            // The catch only rethrows, so every exception, including ParseException for empty
            // RawData, reaches the caller unchanged.
            try
            {
                if (CheckRawData(PvM))
                {
                    // Writes ";" and Environment.NewLine into the view model's own separator
                    // properties when they are empty, so the caller sees the defaults afterwards;
                    // without this, MakeHeaders would throw on empty separators.
                    PvM = checkAndSetSeparators(PvM);
                    Headers = MakeHeaders(PvM);
                    // Needs Headers from the previous step, since each row gets exactly one entry
                    // per header.
                    _parsedCollectionDynamic = makeCollectionDynamic(PvM);
                }
                else
                {
                    throw new ParseException("Raw Data is not set");
                }
            }
            catch (Exception)
            {

                throw;
            }
            return _parsedCollectionDynamic;
        }


        /// <summary>
        /// Same steps as ParseDynamic, but rows become plain string dictionaries, which the second
        /// MakeMeasurementPackageAsync overload takes directly.
        /// </summary>
        public ObservableCollection<Dictionary<string, string>> ParseDictionary(ParseViewModel PvM)
        {
            try
            {
                if (CheckRawData(PvM))
                {
                    PvM = checkAndSetSeparators(PvM);
                    Headers = MakeHeaders(PvM);
                    _parsedCollectionDictionary = makeCollectionDictionary(PvM);
                }
                else
                {
                    throw new ParseException("Raw Data is not set");
                }
            }
            catch (Exception)
            {

                throw;
            }
            return _parsedCollectionDictionary;
        }

        /// <summary>
        /// Unlike the Parse methods, this public entry point fills in no default separators, so
        /// empty ones throw here.
        /// </summary>
        public List<string> MakeHeaders(ParseViewModel pvm)
        {
            List<string> result = new List<string>();

            if (!string.IsNullOrEmpty(pvm.DataColumnSeparator) && !string.IsNullOrEmpty(pvm.DataRowSeparator))
            {

                if (pvm.DataHeader)
                {
                    result = firstRowisHeader(pvm);
                }
                else
                {
                    result = firstRowIsNotHeader(pvm);
                }
            }
            else
            {
                throw new ParseException("Set separators!");
            }

            return result;
        }

        private List<string> firstRowisHeader(ParseViewModel pvm)
        {
            List<string> result = new List<string>();

            string rowSep = pvm.DataRowSeparator;
            string colSep = pvm.DataColumnSeparator;


            // Split(char[]) breaks at each character, not at the whole string. With a
            // two-character separator such as "\r\n", each line break yields an empty entry
            // between rows, which the row builders skip.
            char[] rowdelimiter = rowSep.ToCharArray();
            char[] coldelimiter = colSep.ToCharArray();

            string[] rows = pvm.RawData.Split(rowdelimiter);
            string firstrow = rows.First();


            // Raw data that begins with a row separator has an empty first entry, so it throws
            // here even if later rows hold names.
            if (!string.IsNullOrEmpty(firstrow) && firstrow != "")
            {

                string[] cells = firstrow.Split(coldelimiter);
                // An empty header cell before a named one is named by its position, as columns are
                // when the first row is not a header, so "a;;b" gives a, sensor 1, b and the data
                // cells keep their columns. Empty cells after the last name are dropped.
                int empty = 0;
                foreach (var cell in cells)
                {
                    if (!string.IsNullOrEmpty(cell))
                    {
                        for (; empty > 0; empty--)
                        {
                            result.Add("sensor " + result.Count);
                        }
                        result.Add(cell);
                    }
                    else
                    {
                        empty++;
                    }
                }
            }
            else
            {
                throw new ParseException("First row is empty");
            }
            return result;
        }

        /// <summary>
        /// Without a header row, columns are named by position: time, object and tag from the
        /// configured names, then "sensor N", where N is the zero-based column index. With default
        /// names and a widest row of 6 cells, this gives mtime, mobject, mtag, sensor 3, sensor 4,
        /// sensor 5. Location and note columns, if present, get sensor names and so become sensors.
        /// </summary>
        private List<string> firstRowIsNotHeader(ParseViewModel pvm)
        {
            List<string> result = new List<string>();

            string rowSep = pvm.DataRowSeparator;
            string colSep = pvm.DataColumnSeparator;

            char[] rowdelimiter = rowSep.ToCharArray();
            char[] coldelimiter = colSep.ToCharArray();

            string[] rows = pvm.RawData.Split(rowdelimiter);

            // The widest row sets the count, so a shorter row later leaves its trailing headers
            // with empty values.
            int maxcount = checkMaxCellCount(rows, colSep);

            for (int i = 0; i < maxcount; i++)
            {
                if (i == 0)
                {
                    result.Add(Mtime);
                    result.Add(Mobject);
                    result.Add(Mtag);
                    // Skips indexes 1 and 2, which the three fixed names cover; the loop's own
                    // increment then moves to 4. When the widest row has fewer than four cells,
                    // four names are still produced.
                    i = 3;
                }
                result.Add("sensor " + i);
            }
            return result;
        }

        /// <summary>
        /// Returns the largest cell count of any row, with a blank row counting as one cell; the
        /// first row seeds the maximum and later rows can only raise it.
        /// </summary>
        private int checkMaxCellCount(string[] rows, string columnSeparator)
        {
            int maxCellCount = 0;
            try
            {
                for (int i = 0; i < rows.Length; i++)
                {
                    if (i != 0)
                    {
                        string[] cells = rows[i].Split(columnSeparator.ToCharArray());
                        if (maxCellCount < cells.Count())
                        {
                            maxCellCount = cells.Count();
                        }
                    }
                    else
                    {
                        string[] cells = rows[i].Split(columnSeparator.ToCharArray());
                        maxCellCount = cells.Count();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return maxCellCount;
        }

        /// <summary>
        /// Builds one BindableDynamicDictionary per non-empty data row, skipping the first row when
        /// it is the header.
        /// </summary>
        private ObservableCollection<BindableDynamicDictionary> makeCollectionDynamic
            (ParseViewModel pvm)
        {
            ObservableCollection<BindableDynamicDictionary> result =
                new ObservableCollection<BindableDynamicDictionary>();

            string rowSep = pvm.DataRowSeparator;
            string colSep = pvm.DataColumnSeparator;

            BindableDynamicDictionary dictionary = new BindableDynamicDictionary();

            char[] delimiter = rowSep.ToCharArray();

            string[] rows = pvm.RawData.Split(delimiter);

            for (int i = 0; i < rows.Length; i++)
            {
                if (pvm.DataHeader && i == 0)
                {
                    continue;
                }
                else
                {
                    dictionary = new BindableDynamicDictionary();
                    // Blank rows, including those from split line breaks or a trailing separator,
                    // are dropped instead of giving an all-empty record.
                    if (!string.IsNullOrEmpty(rows[i]) && rows[i] != "")
                    {
                        string[] cells = rows[i].Split(colSep.ToCharArray());

                        int v;
                        // Cells past the last header are ignored, and missing or empty cells get
                        // "". For example, headers a, b, c with the row "1;;" give a=1, b="",
                        // c="".
                        for (v = 0; v < Headers.Count; v++)
                        {
                            if ((v >= cells.Count()) || (string.IsNullOrEmpty(cells[v])))
                            {
                                dictionary[Headers[v]] = "";
                            }
                            else
                            {
                                dictionary[Headers[v]] = cells[v];
                            }
                        }
                        result.Add(dictionary);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same row handling as makeCollectionDynamic. If two headers share a name, the later
        /// column's value replaces the earlier one under that key.
        /// </summary>
        private ObservableCollection<Dictionary<string, string>>
            makeCollectionDictionary(ParseViewModel pvm)
        {
            ObservableCollection<Dictionary<string, string>> result =
                new ObservableCollection<Dictionary<string, string>>();

            string rowSep = pvm.DataRowSeparator;
            string colSep = pvm.DataColumnSeparator;

            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            char[] delimiter = rowSep.ToCharArray();

            string[] rows = pvm.RawData.Split(delimiter);

            for (int i = 0; i < rows.Length; i++)
            {
                if (pvm.DataHeader && i == 0)
                {
                    continue;
                }
                else
                {
                    dictionary = new Dictionary<string, string>();

                    if (!string.IsNullOrEmpty(rows[i]) && rows[i] != "")
                    {
                        string[] cells = rows[i].Split(colSep.ToCharArray());

                        int v;
                        for (v = 0; v < Headers.Count; v++)
                        {
                            if ((v >= cells.Count()) || (string.IsNullOrEmpty(cells[v])))
                            {
                                dictionary[Headers[v]] = "";
                            }
                            else
                            {
                                dictionary[Headers[v]] = cells[v];
                            }
                        }
                        result.Add(dictionary);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Changes the passed view model in place and returns it, so the caller's object keeps the
        /// defaults.
        /// </summary>
        private ParseViewModel checkAndSetSeparators(ParseViewModel pvm)
        {
            if (string.IsNullOrEmpty(pvm.DataColumnSeparator))
            {
                pvm.DataColumnSeparator = ";";
            }
            if (string.IsNullOrEmpty(pvm.DataRowSeparator))
            {
                pvm.DataRowSeparator = Environment.NewLine;
            }
            return pvm;
        }

        /// <summary>
        /// True only for non-null, non-empty RawData; whitespace-only data passes.
        /// </summary>
        private bool CheckRawData(ParseViewModel pvm)
        {
            bool rb = false;
            if (!string.IsNullOrEmpty(pvm.RawData) && pvm.RawData != "")
            {
                rb = true;
            }
            else
            {
                rb = false;
            }
            return rb;
        }


        /// <summary>
        /// Converts each dynamic row to a string dictionary and builds a model from it, in
        /// collection order. A failing row stops the whole package with its exception; an empty
        /// collection gives a package with an empty Measurements array.
        /// </summary>
        public MeasurementPackage MakeMeasurementPackageAsync
            (ObservableCollection<BindableDynamicDictionary> collection)
        {
            MeasurementPackage packet = new MeasurementPackage();
            MeasurementPackage result = null;
            CancellationToken token = source.Token;
            try
            {
                List<MeasurementModel> measurementPacket = new List<MeasurementModel>();
                foreach (var bd in collection)
                {
                    // Checked before each row, so a cancelled source stops the loop with
                    // OperationCanceledException and no package is returned.
                    token.ThrowIfCancellationRequested();
                    Dictionary<string, string> dic = GetMeasurementValues(bd);
                    MeasurementModel mm = MakeMeasurementModel(dic);
                    measurementPacket.Add(mm);
                }
                packet.Measurements = measurementPacket.ToArray();
                result = packet;
            }
            catch (OperationCanceledException)
            {

                throw;
            }
            return result;
        }

        /// <summary>
        /// Each field is read first under the configured column name and then under a fixed
        /// fallback name. Because getKey returns "" for both a missing column and an empty cell, an
        /// empty configured column also falls back. Only the timestamp is required.
        /// </summary>
        private MeasurementModel MakeMeasurementModel(Dictionary<string, string> measurement)
        {
            MeasurementModel mm = new MeasurementModel();
            try
            {
                double Latitude = 0.0;
                double Longitude = 0.0;
                string str_timestamp = getKey(measurement, this.Mtime);
                
                if (str_timestamp=="")
                {
                    str_timestamp = getKey(measurement, "Timestamp");
                }
                if (str_timestamp=="")
                {
                    throw new ParseException("Timestamp must be set!");
                }
                
                // Throws ParseException when no known format matches; see TryParseDatetime.
                DateTime timestamp = TryParseDatetime(str_timestamp);

                string tag = getKey(measurement, this.Mtag);
                if (tag=="")
                {
                    tag = getKey(measurement, "Tag");
                }
                string obj = getKey(measurement, this.Mobject);
                if (obj=="")
                {
                    obj = getKey(measurement, "Object");
                }
                string location = getKey(measurement, this.Mlocation);
                if (location == "")
                {
                    location = getKey(measurement, "Location");
                }
                if (location!="")
                {
                    // Location text must be two numbers separated by one space, latitude first;
                    // any other shape throws ParseException.
                    double[] values = ParseLocation(location, ' ');
                    Latitude = values[0];
                    Longitude = values[1];
                }
                string note = getKey(measurement, this.Mnote);
                if (note == "")
                {
                    note = getKey(measurement, "Note");
                }

                mm = new MeasurementModel()
                {
                    Object = obj,
                    Tag = tag,
                    Timestamp = timestamp,
                    Note = note,
                };

                // Location stays unset when the location column is empty, so a model may have no
                // Location.
                if ((Latitude >= -90 && Latitude <= 90) && (Longitude >= -180 && Longitude <= 180) && location!="")
                {
                    mm.Location = new Location() { Latitude = Latitude, Longitude = Longitude };
                }

                // Every remaining column becomes a sensor DataModel. Columns under the configured
                // and the fallback names (e.g. "Timestamp") are left out.
                string[] exclude = new string[] { this.Mtime, this.Mtag, this.Mlocation, this.Mnote, this.Mobject, "Timestamp", "Tag", "Location", "Note", "Object" };
                mm.Data = setWholeDataModel(measurement, exclude);

            }
            catch (Exception)
            {

                throw;
            }
            return mm;
        }



        /// <summary>
        /// double.TryParse uses the current culture, so which decimal separator is accepted depends
        /// on the machine's culture settings.
        /// </summary>
        private double tryParseDouble(string value)
        {
            double v;
            if (!double.TryParse(value, out v))
            {
                throw new ParseException("Failed to parse " + value);
            }
            return v;
        }

        /// <summary>
        /// Returns true when the value is in range and throws otherwise, so the caller never
        /// receives false; both bounds are inclusive.
        /// </summary>
        private bool checkLocationValues(double value, double from, double to, string which)
        {
            bool v = false;
            if (value >= from && value <= to)
            {
                v = true;
            }
            else
            {
                throw new ParseException("Location values for " + which + " must be from " + from + " to " + to);
            }
            return v;

        }

        /// <summary>
        /// Every part is parsed and range-checked before the count is checked, and any exception
        /// inside, range errors included, is replaced by one generic ParseException with an
        /// example. For "10 200", 10 passes as latitude, 200 exceeds 180 as longitude, and the
        /// caller sees only "Failed to parse 10 200". Two spaces between the numbers give an empty
        /// part, which fails to parse.
        /// </summary>
        private double[] ParseLocation(string location, char delimeter = ' ')
        {
            try
            {
                string[] locationString = location.Split(delimeter);
                double[] result = new double[(locationString.Length)];
                for (int i = 0; i < locationString.Length; i++)
                {
                    result[i] = tryParseDouble(locationString[i]);
                    if (i == 0)
                    {
                        checkLocationValues(result[i], -90, 90, "Latitude");
                    }
                    else
                    {
                        checkLocationValues(result[i], -180, 180, "Longtitude");
                    }
                }
                if (locationString.Length != 2)
                {
                    throw new ParseException("Failed to parse " + location + "\nExample syntax: 65,5 75,5");
                }
                return result;
            }
            catch (Exception)
            {
                throw new ParseException("Failed to parse " + location + "\nExample syntax: 65,5 75,5");
            }
        }

        /// <summary>
        /// Same loop as the dynamic overload, but the rows are used as they are, with no
        /// conversion.
        /// </summary>
        public MeasurementPackage MakeMeasurementPackageAsync(ObservableCollection<Dictionary<string, string>> collection)
        {
            MeasurementPackage packet = new MeasurementPackage();
            MeasurementPackage result = null;
            CancellationToken token = source.Token;
            try
            {
                List<MeasurementModel> measurementPacket = new List<MeasurementModel>();
                // An empty collection, such as data with only a header row, gives an empty package.
                foreach (var measurement in collection)
                {
                    token.ThrowIfCancellationRequested();
                    MeasurementModel mm = MakeMeasurementModel(measurement);
                    measurementPacket.Add(mm);
                }
                packet.Measurements = measurementPacket.ToArray();
                result = packet;
            }
            catch (Exception)
            {

                throw;
            }
            return result;
        }

        /// <summary>
        /// Counts keys outside the exclusion list. setWholeDataModel sizes its array with this
        /// count, so this list must match the one MakeMeasurementModel passes; otherwise the array
        /// is too small or keeps null slots.
        /// </summary>
        private int getSensorCount(Dictionary<string, string> dic)
        {
            int result = 0;
            Dictionary<string, string>.KeyCollection keys = dic.Keys;
            string[] exclude = new string[] { this.Mtime, this.Mtag, this.Mlocation, this.Mnote, this.Mobject, "Timestamp", "Tag", "Location", "Note", "Object" };
            foreach (string key in keys)
            {
                if (!exclude.Any(t => t == key))
                {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// Each key outside the exclusion list yields one DataModel tagged with its column name.
        /// </summary>
        private DataModel[] setWholeDataModel(Dictionary<string, string> dic, string[] exclude)
        {
            DataModel[] models = new DataModel[getSensorCount(dic)];
            var keys = dic.Keys;
            int counter = 0;
            foreach (string key in keys)
            {
                if (!exclude.Any(t => t == key))
                {
                    DataModel model = setDataModel(dic, key);
                    models[counter] = model;
                    counter++;
                }
            }
            return models;
        }

        /// <summary>
        /// Non-numeric or empty cells give a null Value rather than an error: "12" gives 12, while
        /// "" or "n/a" gives null.
        /// </summary>
        private DataModel setDataModel(Dictionary<string, string> dic, string key)
        {
            double? parsedValue;
            double value;
            if (double.TryParse(dic[key], out value))
            {
                parsedValue = value;
            }
            else
            {
                parsedValue = null;
            }


            DataModel model = new DataModel()
            {
                Tag = key,
                Value = parsedValue
            };

            return model;
        }

        /// <summary>
        /// Turns each dynamic member into a string entry using ToString on its value; Add throws if
        /// a member name repeats.
        /// </summary>
        private Dictionary<string, string> GetMeasurementValues(BindableDynamicDictionary bd)
        {
            string[] dp = bd.GetDynamicMemberNames().ToArray();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (var member in dp)
            {
                dic.Add(member, bd[member].ToString());
            }
            return dic;
        }

        /// <summary>
        /// Returns "" for a missing key, so callers cannot tell a missing column from an empty
        /// cell.
        /// </summary>
        string getKey(Dictionary<string, string> dic, string key)
        {
            string val = "";
            if (dic.ContainsKey(key))
            {
                if (!dic.TryGetValue(key, out val))
                {
                    val = "";
                }
            }
            else
            {
                val = "";
            }
            return val;
        }

        /// <summary>
        /// Last timestamp format that parsed on this instance. It is tried first on later rows, so
        /// data in one format does not scan every pattern each time.
        /// </summary>
        string SuccessfullDtFormat;

        /// <summary>
        /// Only the text before the first '+' is parsed, so an offset such as "+02" is ignored
        /// rather than applied. When there is exactly one '+', a '.' right before it is also
        /// removed.
        /// </summary>
        DateTime TryParseDatetime(string Dt)
        {
            CultureInfo enUS = CultureInfo.GetCultureInfo("en-US");
            string[] formats = enUS.DateTimeFormat.GetAllDateTimePatterns();
            IFormatProvider provider = CultureInfo.InvariantCulture;
            DateTime dt = new DateTime();
            bool success = false;

            string[] temp = Dt.Split('+');
            if (temp.Length == 2 && temp[0].Last() == '.')
            {
                temp[0] = temp[0].Remove(temp[0].Count() - 1, 1);
            }
            // A cached format that fails does not throw; the full scan runs instead and may
            // replace the cache.
            if (!string.IsNullOrEmpty(SuccessfullDtFormat))
            {
                try
                {
                    DateTime ml = DateTime.ParseExact(temp[0], SuccessfullDtFormat, provider);
                    success = true;
                    dt = ml;
                }
                catch
                {

                }
            }
            if (!success)
            {
                // Tries each en-US pattern in order with the invariant culture, stops at the first
                // exact match and caches it; if none matches, ParseException is thrown.
                foreach (var format in formats)
                {

                    try
                    {
                        DateTime ml = DateTime.ParseExact(temp[0], format, provider);
                        SuccessfullDtFormat = format;
                        success = true;
                        dt = ml;
                    }
                    catch
                    {

                    }

                    if (success)
                    {
                        break;
                    }

                }
                if (!success)
                {
                    throw new ParseException("Timestamp is not valid Datetime!");
                }
            }
            return dt;
        }
    }
}
