/*
 * Tests for the preview path, which turns measurement models into rows of dynamic dictionaries
 * with one column per fixed field and per data tag. Each test goes through one helper that builds
 * an export model with an averaging size and a timestamp format, asks the setter for a model and
 * passes that model back with the same measurements to build the rows. The cases cover plain rows,
 * averaging rows in groups, and averaging rows whose data tags differ.
 */
using System.Collections.ObjectModel;
using System.Linq;
using NorteDor.ServiceRef;
using Xunit;

namespace NorteDor.Tests
{
    public class PreviewTests
    {
        /// <summary>
        /// The setter is used twice in order: GetModel derives a model from the measurements and
        /// export settings, and SetPreviewCollection needs both that model and the raw measurements
        /// to build the rows.
        /// </summary>
        private static ObservableCollection<dynamic> Preview(MeasurementModel[] measurements, int average)
        {
            Exportmodel export = new Exportmodel { Average = average };
            // The Timestamp assertion relies on this format: the 10:00 measurement is expected
            // back as "2020-01-01 10:00".
            export.SetDatetimeFormat("yyyy-MM-dd HH:mm");
            PreviewModelSetter setter = new PreviewModelSetter();
            return setter.SetPreviewCollection(setter.GetModel(measurements, export), measurements);
        }

        private static MeasurementModel[] ThreeMeasurements()
        {
            return new[]
            {
                Measurements.Make("boat", "a", "2020-01-01 10:00", "temp", 1, "hum", 50),
                Measurements.Make("car", "b", "2020-01-01 11:00", "temp", 3, "hum", 70),
                Measurements.Make("bus", "c", "2020-01-01 12:00", "temp", 5, "hum", 90),
            };
        }

        [Fact]
        public void PreviewHasAColumnPerFieldAndDataTag()
        {
            // An average of 0 leaves every measurement as its own row, in input order.
            ObservableCollection<dynamic> rows = Preview(ThreeMeasurements(), 0);

            Assert.Equal(3, rows.Count);
            BindableDynamicDictionary first = rows[0];
            Assert.Equal(new[] { "Object", "Tag", "Timestamp", "Location", "Note", "temp", "hum" }, first.GetDynamicMemberNames());
            Assert.Equal("boat", first["Object"]);
            Assert.Equal("a", first["Tag"]);
            Assert.Equal("2020-01-01 10:00", first["Timestamp"]);
            Assert.Equal("65 25", first["Location"]);
            Assert.Equal("note", first["Note"]);
            Assert.Equal("50", first["hum"]);
            Assert.Equal(new[] { "boat", "car", "bus" }, rows.Select(row => (string)((BindableDynamicDictionary)row)["Object"]));
        }

        [Fact]
        public void PreviewAveragesGroupsOfRows()
        {
            // With an average of 2, rows one and two merge: temp (1+3)/2 = 2 and hum (50+70)/2 =
            // 60. The third row is left alone in a short group and is still emitted unchanged as 5
            // and 90.
            ObservableCollection<dynamic> rows = Preview(ThreeMeasurements(), 2);

            Assert.Equal(2, rows.Count);
            Assert.Equal("2", ((BindableDynamicDictionary)rows[0])["temp"]);
            Assert.Equal("60", ((BindableDynamicDictionary)rows[0])["hum"]);
            Assert.Equal("5", ((BindableDynamicDictionary)rows[1])["temp"]);
            Assert.Equal("90", ((BindableDynamicDictionary)rows[1])["hum"]);
            // Empty input yields an empty collection rather than an error.
            Assert.Empty(Preview(new MeasurementModel[0], 2));
        }

        [Fact]
        public void PreviewAveragesRowsWithDifferentTags()
        {
            MeasurementModel[] measurements =
            {
                Measurements.Make("boat", "a", "2020-01-01 10:00", "temp", 1, "wind", 8),
                Measurements.Make("boat", "a", "2020-01-01 11:00", "temp", 3),
            };

            // Only the first measurement has wind. The expected 8 rather than (8+0)/2 = 4 shows
            // that a missing tag is not counted as zero.
            BindableDynamicDictionary row = Assert.Single(Preview(measurements, 2));
            Assert.Equal("2", row["temp"]);
            Assert.Equal("8", row["wind"]);
        }
    }
}
