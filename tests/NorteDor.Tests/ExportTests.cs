/*
 * Checks WriteToFile.WriteCsvFile. Options builds an Exportmodel for a per-test temporary
 * directory and the file out, and Export writes the measurements and reads out.csv back. Fixtures
 * come from Measurements.Make, so every row carries location 65 25 and note note. The row
 * separator | is written before each line break, which makes it visible in the expected text.
 */
using System;
using System.IO;
using NorteDor.ServiceRef;
using Xunit;

namespace NorteDor.Tests
{
    public class ExportTests : IDisposable
    {
        private readonly string directory = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid());

        public ExportTests()
        {
            Directory.CreateDirectory(directory);
        }

        public void Dispose()
        {
            Directory.Delete(directory, true);
        }

        private Exportmodel Options(bool headers, int average = 0)
        {
            Exportmodel export = new Exportmodel { ShowHeaders = headers, RowSeparator = "|", Average = average };
            export.SetDatetimeFormat("yyyy-MM-dd HH:mm");
            export.SetDirectory(directory);
            export.SetFilename("out");
            return export;
        }

        private string Export(MeasurementModel[] measurements, Exportmodel export)
        {
            Assert.True(new WriteToFile().WriteCsvFile(measurements, export));
            return File.ReadAllText(Path.Combine(directory, "out.csv"));
        }

        private static MeasurementModel[] TwoMeasurements()
        {
            return new[]
            {
                Measurements.Make("boat", "a", "2020-01-01 10:00", "temp", 1, "hum", 50),
                Measurements.Make("car", "b", "2020-01-02 11:30", "temp", 3),
            };
        }

        [Fact]
        public void ExportWritesHeaderRowAndColumns()
        {
            string nl = Environment.NewLine;
            // Data columns are the union of tags in first-seen order; a row that lacks one, as car
            // lacks hum, leaves that cell empty.
            Assert.Equal(
                "Object;Tag;Timestamp;Location;Note;temp;hum;|" + nl +
                "boat;a;2020-01-01 10:00;65 25;note;1;50;|" + nl +
                "car;b;2020-01-02 11:30;65 25;note;3;;|" + nl,
                Export(TwoMeasurements(), Options(true)));
        }

        [Fact]
        public void ExportWithoutHeadersWritesLatitudeAndLongitude()
        {
            string nl = Environment.NewLine;
            Assert.Equal(
                "boat;a;2020-01-01 10:00;65 25;note;1;50;|" + nl +
                "car;b;2020-01-02 11:30;65 25;note;3;;|" + nl,
                Export(TwoMeasurements(), Options(false)));
        }

        [Fact]
        public void AveragedExportLeavesTheSearchResultAsItIs()
        {
            // Average 2 works in chunks of two rows in order: 10:00 and 11:00 give temp (1+3)/2 =
            // 2 at the later timestamp, and the lone 12:00 row stays 5.
            MeasurementModel[] measurements =
            {
                Measurements.Make("boat", "a", "2020-01-01 10:00", "temp", 1),
                Measurements.Make("boat", "a", "2020-01-01 11:00", "temp", 3),
                Measurements.Make("boat", "a", "2020-01-01 12:00", "temp", 5),
            };
            string nl = Environment.NewLine;
            string expected =
                "boat;a;2020-01-01 11:00;65 25;note;2;|" + nl +
                "boat;a;2020-01-01 12:00;65 25;note;5;|" + nl;

            // Exporting twice gives the same text, so the file is overwritten rather than
            // appended. measurements[1] still holding 3 shows that averaging leaves the input
            // untouched.
            Assert.Equal(expected, Export(measurements, Options(false, 2)));
            Assert.Equal(expected, Export(measurements, Options(false, 2)));
            Assert.Equal(3, measurements[1].Data[0].Value);
        }

        [Fact]
        public void AveragedExportDividesEachTagByTheRowsThatHaveIt()
        {
            // Each tag is averaged only over the rows that have it: temp (1+3+5)/3 = 3, hum 50/1 =
            // 50 and wind 8/1 = 8, at the chunk's last timestamp.
            MeasurementModel[] measurements =
            {
                Measurements.Make("boat", "a", "2020-01-01 10:00", "temp", 1, "hum", 50),
                Measurements.Make("boat", "a", "2020-01-01 11:00", "temp", 3),
                Measurements.Make("boat", "a", "2020-01-01 12:00", "temp", 5, "wind", 8),
            };

            Assert.Equal("Object;Tag;Timestamp;Location;Note;temp;hum;wind;|" + Environment.NewLine +
                "boat;a;2020-01-01 12:00;65 25;note;3;50;8;|" + Environment.NewLine,
                Export(measurements, Options(true, 3)));
        }

        [Fact]
        public void TextHoldingTheSeparatorOrALineBreakIsQuoted()
        {
            // A field holding the column separator or a line break is quoted, with inner quotes
            // doubled and the line break kept inside the quotes.
            MeasurementModel measurement = Measurements.Make("boat;1", "a", "2020-01-01 10:00", "temp", 1);
            measurement.Note = "say \"hi\"\nthen";

            Assert.Equal("\"boat;1\";a;2020-01-01 10:00;65 25;\"say \"\"hi\"\"\nthen\";1;|" + Environment.NewLine,
                Export(new[] { measurement }, Options(false)));
        }

        [Fact]
        public void BadFilenameAndMissingDirectoryAreRefused()
        {
            // Refused values throw before anything is stored, so both properties stay null. A
            // filename containing a path separator is refused, as is a directory that does not
            // exist.
            Exportmodel export = new Exportmodel();
            Assert.ThrowsAny<Exception>(() => export.SetFilename(""));
            Assert.ThrowsAny<Exception>(() => export.SetFilename("a/b.csv"));
            Assert.ThrowsAny<Exception>(() => export.SetDirectory(""));
            Assert.ThrowsAny<Exception>(() => export.SetDirectory(Path.Combine(directory, "missing")));
            Assert.Null(export.Filename);
            Assert.Null(export.FileDirectory);
        }
    }
}
