/*
 * Checks how ParseData turns delimited raw text into rows, and rows into a MeasurementPackage.
 * Each test builds a ParseViewModel and calls either ParseDynamic, for BindableDynamicDictionary
 * rows, or ParseDictionary, for plain dictionaries. The package tests pass those dictionaries to
 * MakeMeasurementPackageAsync, which returns the package directly and throws ParseException on bad
 * cells.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using NorteDor.ServiceRef;
using Xunit;

namespace NorteDor.Tests
{
    public class CaptureDataTests
    {
        /// <summary>
        /// Four lines: a header, a row whose last cell is empty after its trailing separator, a
        /// blank line, and a full row. The tests expect the blank line to be dropped, giving 2 data
        /// rows with a header and 3 without.
        /// </summary>
        private static readonly string Raw = string.Join(Environment.NewLine,
            "time;object;tag;temp;hum",
            "2020-01-02T10:00:00;boat;a;1;",
            "",
            "2020-01-03T10:00:00;car;b;3;70");

        private static ParseViewModel Options(string raw, bool header)
        {
            return new ParseViewModel { RawData = raw, DataHeader = header };
        }

        [Fact]
        public void FirstRowIsHeader()
        {
            ParseViewModel options = Options(Raw, true);
            ObservableCollection<BindableDynamicDictionary> rows = new ParseData().ParseDynamic(options);

            // Options set no separators, so parsing must have detected them and written them back
            // into this same view model.
            Assert.Equal(";", options.DataColumnSeparator);
            Assert.Equal(Environment.NewLine, options.DataRowSeparator);
            Assert.Equal(2, rows.Count);
            Assert.Equal(new[] { "time", "object", "tag", "temp", "hum" }, rows[0].GetDynamicMemberNames());
            Assert.Equal("boat", rows[0]["object"]);
            Assert.Equal("", rows[0]["hum"]);
            Assert.Equal("70", rows[1]["hum"]);
        }

        [Fact]
        public void FirstRowIsNotHeader()
        {
            // Without a header, the first three columns get fixed names and the rest are named by
            // zero-based position, so columns 3 and 4 become sensor 3 and sensor 4; the header
            // line itself becomes row 0.
            ObservableCollection<Dictionary<string, string>> rows = new ParseData().ParseDictionary(Options(Raw, false));

            Assert.Equal(3, rows.Count);
            Assert.Equal(new[] { "mtime", "mobject", "mtag", "sensor 3", "sensor 4" }, rows[0].Keys);
            Assert.Equal("time", rows[0]["mtime"]);
            Assert.Equal("", rows[1]["sensor 4"]);
            Assert.Equal("car", rows[2]["mobject"]);
        }

        [Fact]
        public void EmptyHeaderCellKeepsTheColumnsInPlace()
        {
            // The middle empty header cell becomes sensor 1 by its position, but the empty cell
            // after the final separator yields no column, so there are three names for four data
            // cells.
            ParseViewModel options = new ParseViewModel { RawData = "time;;temp;\n2020-01-02T10:00:00;x;1;", DataHeader = true, DataRowSeparator = "\n" };
            BindableDynamicDictionary row = Assert.Single(new ParseData().ParseDynamic(options));

            Assert.Equal(new[] { "time", "sensor 1", "temp" }, row.GetDynamicMemberNames());
            Assert.Equal("x", row["sensor 1"]);
            Assert.Equal("1", row["temp"]);
        }

        [Fact]
        public void EmptyRawDataIsRefused()
        {
            ParseException error = Assert.Throws<ParseException>(() => new ParseData().ParseDynamic(Options("", true)));
            Assert.Equal("Raw Data is not set", error.Message);
        }

        [Fact]
        public void PackageTakesTheFixedColumnsOutOfTheData()
        {
            // Timestamp, Object, Tag, Location and Note fill the measurement's own fields and
            // every other column becomes a DataModel; Location 65 25 splits into latitude, then
            // longitude.
            string raw = string.Join(Environment.NewLine,
                "Timestamp;Object;Tag;Location;Note;temp;hum",
                "2020-01-02T10:00:00;boat;a;65 25;first;1;x");
            ParseData parse = new ParseData();
            MeasurementPackage package = parse.MakeMeasurementPackageAsync(parse.ParseDictionary(Options(raw, true)));

            MeasurementModel measurement = Assert.Single(package.Measurements);
            Assert.Equal(new DateTime(2020, 1, 2, 10, 0, 0), measurement.Timestamp.DateTime);
            Assert.Equal("boat", measurement.Object);
            Assert.Equal("a", measurement.Tag);
            Assert.Equal("first", measurement.Note);
            Assert.Equal(65, measurement.Location.Latitude);
            Assert.Equal(25, measurement.Location.Longitude);
            Assert.Equal(new[] { "temp", "hum" }, measurement.Data.Select(d => d.Tag));
            Assert.Equal(1, measurement.Data[0].Value);
            // The non-numeric x still yields a DataModel for hum, with a null Value instead of an
            // error.
            Assert.Null(measurement.Data[1].Value);
        }

        [Fact]
        public void HeaderOnlyDataGivesAnEmptyPackage()
        {
            ParseData parse = new ParseData();
            MeasurementPackage package = parse.MakeMeasurementPackageAsync(parse.ParseDictionary(Options("Timestamp;temp", true)));

            Assert.Empty(package.Measurements);
        }

        /// <summary>
        /// The package accepts the names ParseDictionary gives headerless data as headers too. The
        /// cases are an empty timestamp, a location with one number, and a latitude of 95, beyond
        /// 90.
        /// </summary>
        [Theory]
        [InlineData("mtime;mobject;mlocation\n;boat;65 25", "Timestamp must be set!")]
        [InlineData("mtime;mobject;mlocation\n2020-01-02T10:00:00;boat;65", "Failed to parse 65\nExample syntax: 65,5 75,5")]
        [InlineData("mtime;mobject;mlocation\n2020-01-02T10:00:00;boat;95 25", "Failed to parse 95 25\nExample syntax: 65,5 75,5")]
        public void PackageRefusesMissingTimestampAndBadLocation(string raw, string message)
        {
            ParseData parse = new ParseData();
            ParseViewModel options = new ParseViewModel { RawData = raw, DataHeader = true, DataRowSeparator = "\n" };
            ParseException error = Assert.Throws<ParseException>(() => parse.MakeMeasurementPackageAsync(parse.ParseDictionary(options)));
            Assert.Equal(message, error.Message);
        }
    }
}
