/*
 * Checks CmdArgs in console mode: argument strings become a dictionary, and the dictionary becomes
 * a MeasurementQueryModel or an Exportmodel. A bad or missing value prints a message and reads a
 * replacement line from the console. Console.Out is redirected into written so printed messages
 * can be asserted, tests swap in their own Console.In, and Dispose restores both streams and
 * deletes the temporary directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using NorteDor.ServiceRef;
using Xunit;

namespace NorteDor.Tests
{
    public class ConsoleModeTests : IDisposable
    {
        /// <summary>
        /// A fresh directory for each test instance, created before use because SetDirectory
        /// refuses one that does not exist.
        /// </summary>
        private readonly string directory = Path.Combine(Path.GetTempPath(), "console-" + Guid.NewGuid());
        private readonly TextReader input = Console.In;
        private readonly TextWriter output = Console.Out;
        private readonly StringWriter written = new StringWriter();
        private readonly CmdArgs cmd = new CmdArgs();

        public ConsoleModeTests()
        {
            Directory.CreateDirectory(directory);
            Console.SetOut(written);
        }

        public void Dispose()
        {
            Console.SetIn(input);
            Console.SetOut(output);
            Directory.Delete(directory, true);
        }

        private Dictionary<string, string> Arguments(params string[] items)
        {
            // The first item stands for the program name; KEY here and Tag below show that option
            // names match in any case.
            List<string> args = new List<string> { "NorteDor.exe", "KEY=demo-key", "directory=" + directory, "filename=out" };
            args.AddRange(items);
            return cmd.ArgsToDictionary(args.ToArray());
        }

        [Fact]
        public void ArgumentsBecomeQueryAndExportOptions()
        {
            // take=0 gives no Take limit and headers=no turns headers off. Options not given fall
            // back to an empty row separator and the default date format asserted below.
            Dictionary<string, string> dic = Arguments("obj=boat", "Tag=a", "sensors=temp,hum", "take=0",
                "from=2020-01-02T10:00:00", "to=2020-01-03T10:00:00", "columnseparator=,", "headers=no", "average=3");

            MeasurementQueryModel query = cmd.SetQuery(dic);
            Assert.Equal("demo-key", query.Key);
            Assert.Equal("boat", query.Obj);
            Assert.Equal("a", query.Tag);
            Assert.Equal("temp,hum", query.Sensors);
            Assert.Null(query.Take);
            Assert.Equal(new DateTime(2020, 1, 2, 10, 0, 0), query.From.Value.DateTime);
            Assert.Equal(new DateTime(2020, 1, 3, 10, 0, 0), query.To.Value.DateTime);

            Exportmodel export = cmd.SetExportModel(dic);
            Assert.Equal(directory, export.FileDirectory);
            Assert.Equal("out", export.Filename);
            Assert.Equal(",", export.ColumnSeparator);
            Assert.Equal("", export.RowSeparator);
            Assert.Equal("yyyy-MM-ddTHH\\:mm\\:ss.zzz", export.Datetimeformat);
            Assert.False(export.ShowHeaders);
            Assert.Equal(3, export.Average);
        }

        [Fact]
        public void BadValueAsksAgainAndTakesTheNewLine()
        {
            Dictionary<string, string> dic = Arguments("take=many");
            // One answer line may carry several name=value pairs. It is merged into dic, so the
            // next SetQuery sees take=5 and obj=car while the key from the original arguments
            // stays.
            Console.SetIn(new StringReader("take=5 obj=car" + Environment.NewLine));

            Assert.Null(cmd.SetQuery(dic));
            Assert.Contains("take must be a whole number, not many", written.ToString());

            MeasurementQueryModel query = cmd.SetQuery(dic);
            Assert.Equal(5, query.Take);
            Assert.Equal("car", query.Obj);
            Assert.Equal("demo-key", query.Key);
        }

        [Fact]
        public void EmptyAnswerCancels()
        {
            Dictionary<string, string> dic = cmd.ArgsToDictionary(new[] { "NorteDor.exe", "key=demo-key", "filename=out" });
            Console.SetIn(new StringReader(Environment.NewLine));

            // An empty answer to the prompt for a required option ends in an exception whose type
            // is matched by name only.
            Exception error = Assert.ThrowsAny<Exception>(() => cmd.SetExportModel(dic));
            Assert.Equal("CancelledException", error.GetType().Name);
            Assert.Contains("directory is required", written.ToString());
        }

        [Fact]
        public async Task FailedFetchAsksAgainAndTakesTheNewLine()
        {
            // No service endpoint is configured for the tests, so the fetch fails.
            Dictionary<string, string> dic = Arguments();
            Console.SetIn(new StringReader("key=other-key" + Environment.NewLine));

            // A failed fetch returns null and prompts; the answer line replaces the key for the
            // next query.
            Assert.Null(await cmd.GetMeasurementsAsync(cmd.SetQuery(dic)));
            Assert.Equal("other-key", cmd.SetQuery(dic).Key);
        }

        [Fact]
        public void WriteProducesTheFile()
        {
            Exportmodel export = cmd.SetExportModel(Arguments("datetimeformat=yyyy-MM-dd"));
            MeasurementModel[] measurements = { Measurements.Make("boat", "a", "2020-01-02 10:00", "temp", 1) };

            Assert.True(cmd.Write(measurements, export));

            string nl = Environment.NewLine;
            // With no rowseparator argument, only the line break ends each row, and the filename
            // gets .csv appended.
            Assert.Equal("Object;Tag;Timestamp;Location;Note;temp;" + nl + "boat;a;2020-01-02;65 25;note;1;" + nl,
                File.ReadAllText(Path.Combine(directory, "out.csv")));
        }
    }
}
