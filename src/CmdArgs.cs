using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using NorteDor.ServiceRef;

namespace NorteDor
{
    /// <summary>
    /// Console mode: turns name=value parameters into a search and export options, fetches the
    /// measurements and writes the CSV file. A missing or unreadable value, a failed fetch or a
    /// failed write asks for a new line of parameters, whose entries replace those of the same
    /// name in the dictionary in use, and returns null or false so the caller tries again.
    /// </summary>
    public class CmdArgs
    {
        const string ParameterNames = "key obj tag sensors(a,b) take from to directory filename columnseparator rowseparator datetimeformat headers(yes/no) average";

        [DllImport("kernel32.dll")]
        private static extern bool AllocConsole();

        private static bool consoleOpened;

        private Dictionary<string, string> parameters = new Dictionary<string, string>();

        /// <summary>
        /// Names ignore case. Items without '=', such as the program's own path, are skipped.
        /// </summary>
        public Dictionary<string, string> ArgsToDictionary(string[] args)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string arg in args)
            {
                int split = arg.IndexOf('=');
                if (split >= 0)
                {
                    dic[arg.Substring(0, split)] = arg.Substring(split + 1);
                }
            }
            return dic;
        }

        /// <summary>
        /// Builds the query as the window does; a Take of 0 means no limit and is sent as null.
        /// </summary>
        public MeasurementQueryModel SetQuery(Dictionary<string, string> dic)
        {
            parameters = dic;
            try
            {
                MeasurementQueryModel query = new MeasurementQueryModel();
                query.Key = Get("key");
                query.Obj = Get("obj");
                query.Tag = Get("tag");
                query.Sensors = Get("sensors");
                query.Take = ReadNumber("take");
                if (query.Take == 0)
                    query.Take = null;
                query.From = ReadDatetime("from");
                query.To = ReadDatetime("to");
                return query;
            }
            catch (ParseException e)
            {
                AskAgain(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Directory and filename are required; the other options keep the window's defaults.
        /// </summary>
        public Exportmodel SetExportModel(Dictionary<string, string> dic)
        {
            parameters = dic;
            try
            {
                Exportmodel export = new Exportmodel();
                export.SetDirectory(Required("directory"));
                export.SetFilename(Required("filename"));
                export.ColumnSeparator = Get("columnseparator") ?? export.ColumnSeparator;
                export.RowSeparator = Get("rowseparator") ?? export.RowSeparator;
                export.SetDatetimeFormat(Get("datetimeformat") ?? export.Datetimeformat);
                string headers = Get("headers");
                if (headers != null)
                {
                    bool yes = headers.Equals("yes", StringComparison.OrdinalIgnoreCase);
                    if (!yes && !headers.Equals("no", StringComparison.OrdinalIgnoreCase))
                        throw new ParseException("headers must be yes or no, not " + headers);
                    export.ShowHeaders = yes;
                }
                export.Average = ReadNumber("average") ?? export.Average;
                return export;
            }
            catch (Exception e)
            {
                AskAgain(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Any failure but a cancel asks for new parameters, so the caller never tries the same
        /// ones again.
        /// </summary>
        public async Task<MeasurementModel[]> GetMeasurementsAsync(MeasurementQueryModel query)
        {
            try
            {
                MeasurementModel[] measurements = await new GetAndSetMeasurements().GetMeasurementsAsync(query);
                if (measurements == null)
                    AskAgain("No measurements were returned.");
                return measurements;
            }
            catch (Exception e) when (!(e is GetAndSetMeasurements.CancelledException))
            {
                AskAgain(e.Message);
                return null;
            }
        }

        public bool Write(MeasurementModel[] measurements, Exportmodel exportModel)
        {
            try
            {
                bool written = new WriteToFile().WriteCsvFile(measurements, exportModel);
                ConsoleWrite("File written to " + exportModel.FileDirectory + "\\" + exportModel.Filename);
                return written;
            }
            catch (Exception e)
            {
                AskAgain(e.Message);
                return false;
            }
        }

        /// <summary>
        /// The program has no console of its own, so the first call opens one. Where kernel32 or its
        /// AllocConsole is missing, it writes to the console there is.
        /// </summary>
        public void ConsoleWrite(string text)
        {
            if (!consoleOpened)
            {
                consoleOpened = true;
                try
                {
                    AllocConsole();
                }
                catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
                {
                }
            }
            Console.WriteLine(text);
        }

        /// <summary>
        /// Reads one line of name=value items. An empty line or the end of input throws
        /// CancelledException, which ends the console loop.
        /// </summary>
        public string[] GiveNewParameters()
        {
            ConsoleWrite("Give new parameters as name=value separated by spaces, or an empty line to quit:");
            ConsoleWrite(ParameterNames);
            string line = Console.ReadLine();
            if (string.IsNullOrWhiteSpace(line))
            {
                throw new GetAndSetMeasurements.CancelledException("No parameters given.");
            }
            return line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public void pressAnykey()
        {
            ConsoleWrite("Press any key to close.");
            Console.ReadKey(true);
        }

        private void AskAgain(string reason)
        {
            ConsoleWrite(reason);
            foreach (KeyValuePair<string, string> item in ArgsToDictionary(GiveNewParameters()))
            {
                parameters[item.Key] = item.Value;
            }
        }

        private string Get(string name)
        {
            string value;
            parameters.TryGetValue(name, out value);
            return value;
        }

        private string Required(string name)
        {
            string value = Get(name);
            if (string.IsNullOrEmpty(value))
                throw new ParseException(name + " is required");
            return value;
        }

        private int? ReadNumber(string name)
        {
            string value = Get(name);
            int number;
            if (value == null)
                return null;
            if (!int.TryParse(value, out number))
                throw new ParseException(name + " must be a whole number, not " + value);
            return number;
        }

        private DateTimeOffset? ReadDatetime(string name)
        {
            string value = Get(name);
            DateTime datetime;
            if (value == null)
                return null;
            if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out datetime))
                throw new ParseException(name + " must be a date and time, not " + value);
            return datetime;
        }
    }
}
