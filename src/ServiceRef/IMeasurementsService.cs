namespace NorteDor.ServiceRef {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceRef.IMeasurementsService")]
    public interface IMeasurementsService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMeasurementsService/SaveMeasurements", ReplyAction="http://tempuri.org/IMeasurementsService/SaveMeasurementsResponse")]
        NorteDor.ServiceRef.SaveResult SaveMeasurements(string key, NorteDor.ServiceRef.MeasurementModel[] measurements);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMeasurementsService/SaveMeasurements", ReplyAction="http://tempuri.org/IMeasurementsService/SaveMeasurementsResponse")]
        System.Threading.Tasks.Task<NorteDor.ServiceRef.SaveResult> SaveMeasurementsAsync(string key, NorteDor.ServiceRef.MeasurementModel[] measurements);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMeasurementsService/SaveMeasurementPackage", ReplyAction="http://tempuri.org/IMeasurementsService/SaveMeasurementPackageResponse")]
        NorteDor.ServiceRef.SaveResult SaveMeasurementPackage(NorteDor.ServiceRef.MeasurementPackage measurementPackage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMeasurementsService/SaveMeasurementPackage", ReplyAction="http://tempuri.org/IMeasurementsService/SaveMeasurementPackageResponse")]
        System.Threading.Tasks.Task<NorteDor.ServiceRef.SaveResult> SaveMeasurementPackageAsync(NorteDor.ServiceRef.MeasurementPackage measurementPackage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMeasurementsService/RestGetMeasurements", ReplyAction="http://tempuri.org/IMeasurementsService/RestGetMeasurementsResponse")]
        NorteDor.ServiceRef.MeasurementModel[] RestGetMeasurements(string key, string sensors, string obj, string tag, string take, string from, string to, string inclusiveFrom, string inclusiveTo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMeasurementsService/RestGetMeasurements", ReplyAction="http://tempuri.org/IMeasurementsService/RestGetMeasurementsResponse")]
        System.Threading.Tasks.Task<NorteDor.ServiceRef.MeasurementModel[]> RestGetMeasurementsAsync(string key, string sensors, string obj, string tag, string take, string from, string to, string inclusiveFrom, string inclusiveTo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMeasurementsService/GetMeasurements", ReplyAction="http://tempuri.org/IMeasurementsService/GetMeasurementsResponse")]
        NorteDor.ServiceRef.MeasurementModel[] GetMeasurements(NorteDor.ServiceRef.MeasurementQueryModel query);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMeasurementsService/GetMeasurements", ReplyAction="http://tempuri.org/IMeasurementsService/GetMeasurementsResponse")]
        System.Threading.Tasks.Task<NorteDor.ServiceRef.MeasurementModel[]> GetMeasurementsAsync(NorteDor.ServiceRef.MeasurementQueryModel query);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMeasurementsService/GetSensors", ReplyAction="http://tempuri.org/IMeasurementsService/GetSensorsResponse")]
        NorteDor.ServiceRef.SensorModel[] GetSensors(string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMeasurementsService/GetSensors", ReplyAction="http://tempuri.org/IMeasurementsService/GetSensorsResponse")]
        System.Threading.Tasks.Task<NorteDor.ServiceRef.SensorModel[]> GetSensorsAsync(string key);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMeasurementsService/GetSaveMeasurementsTemplate", ReplyAction="http://tempuri.org/IMeasurementsService/GetSaveMeasurementsTemplateResponse")]
        NorteDor.ServiceRef.MeasurementModel[] GetSaveMeasurementsTemplate();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMeasurementsService/GetSaveMeasurementsTemplate", ReplyAction="http://tempuri.org/IMeasurementsService/GetSaveMeasurementsTemplateResponse")]
        System.Threading.Tasks.Task<NorteDor.ServiceRef.MeasurementModel[]> GetSaveMeasurementsTemplateAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMeasurementsService/GetSaveMeasurementPackageTemplate", ReplyAction="http://tempuri.org/IMeasurementsService/GetSaveMeasurementPackageTemplateResponse")]
        NorteDor.ServiceRef.MeasurementPackage GetSaveMeasurementPackageTemplate();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMeasurementsService/GetSaveMeasurementPackageTemplate", ReplyAction="http://tempuri.org/IMeasurementsService/GetSaveMeasurementPackageTemplateResponse")]
        System.Threading.Tasks.Task<NorteDor.ServiceRef.MeasurementPackage> GetSaveMeasurementPackageTemplateAsync();
    }
}
