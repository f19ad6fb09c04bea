/*
 * Builds measurement fixtures shaped like service results, each with location 65 25 and note note,
 * which the export tests expect in their output.
 */
using System;
using System.Linq;
using NorteDor.ServiceRef;

namespace NorteDor.Tests
{
    /// <summary>
    /// Builds measurements as the service returns them.
    /// </summary>
    static class Measurements
    {
        public static MeasurementModel Make(string obj, string tag, string time, params object[] tagsAndValues)
        {
            // Zero offset, so the ISO 8601 text ends in +00:00.
            DateTimeOffset timestamp = new DateTimeOffset(DateTime.Parse(time), TimeSpan.Zero);
            return new MeasurementModel
            {
                Object = obj,
                Tag = tag,
                Timestamp = timestamp,
                TimestampISO8601 = timestamp.ToString("o"),
                Location = new Location { Latitude = 65, Longitude = 25 },
                Note = "note",
                Data = Enumerable.Range(0, tagsAndValues.Length / 2)
                    .Select(i => new DataModel { Tag = (string)tagsAndValues[2 * i], Value = Convert.ToDouble(tagsAndValues[2 * i + 1]) })
                    .ToArray()
            };
        }
    }
}
