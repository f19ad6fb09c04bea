// Stand-in for the measurement service: the operations the program calls, with the contract name
// and namespace of its IMeasurementsService. Sensors come from sensors.txt; measurements are kept
// in memory under their key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using NorteDor.ServiceRef;

namespace MeasurementsService
{
    [ServiceContract(Name = "IMeasurementsService", Namespace = "http://tempuri.org/")]
    public interface IMeasurementsService
    {
        [OperationContract]
        SensorModel[] GetSensors(string key);

        [OperationContract]
        SaveResult SaveMeasurementPackage(MeasurementPackage measurementPackage);

        [OperationContract]
        MeasurementModel[] GetMeasurements(MeasurementQueryModel query);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class MeasurementsService : IMeasurementsService
    {
        private readonly Dictionary<string, List<SensorModel>> sensors = new Dictionary<string, List<SensorModel>>();
        private readonly Dictionary<string, List<MeasurementModel>> measurements = new Dictionary<string, List<MeasurementModel>>();

        /// <summary>
        /// Reads sensors.txt beside the program: key;tag;name;description;unit a line, # for comments.
        /// </summary>
        public MeasurementsService()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sensors.txt");
            foreach (string line in File.ReadAllLines(file).Where(l => l.Trim() != "" && !l.StartsWith("#")))
            {
                string[] parts = line.Split(';');
                if (!sensors.ContainsKey(parts[0]))
                {
                    sensors[parts[0]] = new List<SensorModel>();
                    measurements[parts[0]] = new List<MeasurementModel>();
                }
                sensors[parts[0]].Add(new SensorModel { Tag = parts[1], Name = parts[2], Description = parts[3], Unit = parts[4] });
            }
        }

        public SensorModel[] GetSensors(string key)
        {
            CheckKey(key);
            return sensors[key].ToArray();
        }

        public SaveResult SaveMeasurementPackage(MeasurementPackage measurementPackage)
        {
            CheckKey(measurementPackage.Key);
            measurements[measurementPackage.Key].AddRange(measurementPackage.Measurements);
            return new SaveResult { Success = true };
        }

        /// <summary>
        /// Filters by Obj, Tag, From and To (inclusive) where set, keeps only the data of the tags in
        /// Sensors (a comma list) where it is set, newest first, at most Take.
        /// </summary>
        public MeasurementModel[] GetMeasurements(MeasurementQueryModel query)
        {
            CheckKey(query.Key);
            string[] tags = (query.Sensors ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            IEnumerable<MeasurementModel> found = measurements[query.Key]
                .Where(m => string.IsNullOrEmpty(query.Obj) || m.Object == query.Obj)
                .Where(m => string.IsNullOrEmpty(query.Tag) || m.Tag == query.Tag)
                .Where(m => query.From == null || m.Timestamp >= query.From)
                .Where(m => query.To == null || m.Timestamp <= query.To)
                .OrderByDescending(m => m.Timestamp)
                .Select(m => new MeasurementModel
                {
                    Object = m.Object,
                    Tag = m.Tag,
                    Timestamp = m.Timestamp,
                    TimestampISO8601 = m.Timestamp.ToString("o"),
                    Location = m.Location,
                    Note = m.Note,
                    Data = m.Data.Where(d => tags.Length == 0 || tags.Contains(d.Tag)).ToArray()
                });
            if (query.Take != null)
            {
                found = found.Take(query.Take.Value);
            }
            return found.ToArray();
        }

        private void CheckKey(string key)
        {
            if (key == null || !sensors.ContainsKey(key))
            {
                throw new FaultException("Unknown key");
            }
        }
    }
}
