namespace NorteDor.ServiceRef {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class MeasurementsServiceClient : System.ServiceModel.ClientBase<IMeasurementsService>, IMeasurementsService {
        
        public MeasurementsServiceClient() {
        }
        
        public MeasurementsServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public MeasurementsServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MeasurementsServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MeasurementsServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public NorteDor.ServiceRef.SaveResult SaveMeasurements(string key, NorteDor.ServiceRef.MeasurementModel[] measurements) {
            return base.Channel.SaveMeasurements(key, measurements);
        }
        
        public System.Threading.Tasks.Task<NorteDor.ServiceRef.SaveResult> SaveMeasurementsAsync(string key, NorteDor.ServiceRef.MeasurementModel[] measurements) {
            return base.Channel.SaveMeasurementsAsync(key, measurements);
        }
        
        public NorteDor.ServiceRef.SaveResult SaveMeasurementPackage(NorteDor.ServiceRef.MeasurementPackage measurementPackage) {
            return base.Channel.SaveMeasurementPackage(measurementPackage);
        }
        
        public System.Threading.Tasks.Task<NorteDor.ServiceRef.SaveResult> SaveMeasurementPackageAsync(NorteDor.ServiceRef.MeasurementPackage measurementPackage) {
            return base.Channel.SaveMeasurementPackageAsync(measurementPackage);
        }
        
        public NorteDor.ServiceRef.MeasurementModel[] RestGetMeasurements(string key, string sensors, string obj, string tag, string take, string from, string to, string inclusiveFrom, string inclusiveTo) {
            return base.Channel.RestGetMeasurements(key, sensors, obj, tag, take, from, to, inclusiveFrom, inclusiveTo);
        }
        
        public System.Threading.Tasks.Task<NorteDor.ServiceRef.MeasurementModel[]> RestGetMeasurementsAsync(string key, string sensors, string obj, string tag, string take, string from, string to, string inclusiveFrom, string inclusiveTo) {
            return base.Channel.RestGetMeasurementsAsync(key, sensors, obj, tag, take, from, to, inclusiveFrom, inclusiveTo);
        }
        
        public NorteDor.ServiceRef.MeasurementModel[] GetMeasurements(NorteDor.ServiceRef.MeasurementQueryModel query) {
            return base.Channel.GetMeasurements(query);
        }
        
        public System.Threading.Tasks.Task<NorteDor.ServiceRef.MeasurementModel[]> GetMeasurementsAsync(NorteDor.ServiceRef.MeasurementQueryModel query) {
            return base.Channel.GetMeasurementsAsync(query);
        }
        
        public NorteDor.ServiceRef.SensorModel[] GetSensors(string key) {
            return base.Channel.GetSensors(key);
        }
        
        public System.Threading.Tasks.Task<NorteDor.ServiceRef.SensorModel[]> GetSensorsAsync(string key) {
            return base.Channel.GetSensorsAsync(key);
        }
        
        public NorteDor.ServiceRef.MeasurementModel[] GetSaveMeasurementsTemplate() {
            return base.Channel.GetSaveMeasurementsTemplate();
        }
        
        public System.Threading.Tasks.Task<NorteDor.ServiceRef.MeasurementModel[]> GetSaveMeasurementsTemplateAsync() {
            return base.Channel.GetSaveMeasurementsTemplateAsync();
        }
        
        public NorteDor.ServiceRef.MeasurementPackage GetSaveMeasurementPackageTemplate() {
            return base.Channel.GetSaveMeasurementPackageTemplate();
        }
        
        public System.Threading.Tasks.Task<NorteDor.ServiceRef.MeasurementPackage> GetSaveMeasurementPackageTemplateAsync() {
            return base.Channel.GetSaveMeasurementPackageTemplateAsync();
        }
    }
}
