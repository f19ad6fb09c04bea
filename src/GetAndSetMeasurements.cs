/*
 * Wraps a measurement service client so callers can fetch measurements and sensors and save
 * measurement packages, mostly asynchronously, with cancellation per kind of call. Each async call
 * opens its own client and takes the token of its own CancellationTokenSource when it starts. The
 * matching Cancel method cancels that source. When the call ends, on success or on cancellation,
 * the source is replaced so the next call starts uncancelled. Failures come back to callers as
 * ClientException and cancellations as CancelledException.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.Serialization;

using NorteDor.ServiceRef;

namespace NorteDor 
{
    // This class executes the search and put queries to the measurement service.
    public class GetAndSetMeasurements
    {
        /// <summary>
        /// The three sources are shared across calls of the same kind, so one Cancel affects
        /// whichever call of that kind holds the current token.
        /// </summary>
        CancellationTokenSource sourceForMeasurementSearch = new CancellationTokenSource();
        CancellationTokenSource sourceForSendingMeasurement = new CancellationTokenSource();
        CancellationTokenSource sourceForSensors = new CancellationTokenSource();

        public GetAndSetMeasurements()
        {
        }
        /// <summary>
        /// The awaited delay is already complete, so Cancel runs at once on the caller's thread;
        /// throwOnFirstException decides whether an exception from a registered callback stops the
        /// remaining callbacks.
        /// </summary>
        public async Task CancelGetSensorsAsync(bool throwOnFirstException) 
        {
            await Task.Delay(0);
            sourceForSensors.Cancel(throwOnFirstException);
        }
        public async Task CancelSendMeasurementPackageAsync(bool throwOnFirstException) 
        {
            await Task.Delay(0);
            sourceForSendingMeasurement.Cancel(throwOnFirstException);
        }
        public async Task CancelGetMeasurementsAsync(bool throwOnFirstException) 
        {
            await Task.Delay(0);
            // If no search is running, the cancelled source stays in place, and the next
            // GetMeasurementsAsync takes an already cancelled token and ends with
            // CancelledException.
            sourceForMeasurementSearch.Cancel(throwOnFirstException);
        }
        
        // Use this if you want to reset CancellationTokenSources
        public async Task ResetCancellationTokenSources()
        {
            // The old sources are dropped without being cancelled, so a call still holding an old
            // token can no longer be cancelled through this object.
            await Task.Delay(0);
            sourceForMeasurementSearch = new CancellationTokenSource();
            sourceForSendingMeasurement = new CancellationTokenSource();
            sourceForSensors = new CancellationTokenSource();
        }
      
        // Makes asynchronous a query of measurements by the user
        public async Task<MeasurementModel[]> GetMeasurementsAsync(MeasurementQueryModel query)
        {
            var client = new MeasurementsServiceClient();
            MeasurementModel[] mod = null;
            // The token is read before awaiting, so a source swapped in later by Reset or Cancel
            // does not affect this call.
            var token = sourceForMeasurementSearch.Token;
            
            try
            {
                // The continuation runs only if the service call completed, and it is cancelled as
                // soon as the token is, so the await can end before the service replies. The
                // caller's thread needs a current SynchronizationContext, since
                // FromCurrentSynchronizationContext throws without one.
                await client.GetMeasurementsAsync(query).ContinueWith(antecedent =>
                {
                    // A null result is handed back as null.
                    if (antecedent.Result?.GetType() == typeof(MeasurementModel[]))
                    {
                        mod = antecedent.Result;
                    }
                    else
                    {
                        mod = null;
                    }

                }, token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());

                client.Close();
                // The source is replaced even on success, so a Cancel that arrived after the call
                // finished does not cancel the next search.
                sourceForMeasurementSearch = new CancellationTokenSource();
                return mod;

            }
            catch (OperationCanceledException)
            {
                if(client.State == CommunicationState.Opened)
                {
                    client.Abort();
                    client.Close();
                }
                sourceForMeasurementSearch = new CancellationTokenSource();
                // The token is not cancelled here, so the continuation was skipped because the
                // service call faulted or was cancelled, and that is reported as ClientException.
                if(mod == null && !token.IsCancellationRequested)
                {
                    throw new ClientException("Operation Failed! Check your key.");
                }
                if(token.IsCancellationRequested)
                {
                    throw new CancelledException("Operation Cancelled!");
                }
                // The original exception is rethrown only when a result was stored and the token
                // is still uncancelled.
                throw;
            }
        }
        // Makes asynchronous a put measurement query by the user
        public async Task<SaveResult> SendMeasurementPackageAsync(MeasurementPackage package) 
        {
            var client = new MeasurementsServiceClient();
            var token = sourceForSendingMeasurement.Token;
            SaveResult result = null;
            // A cancellation requested before this call starts ends it as cancelled, and the source
            // is replaced so that later sends run.
            if (sourceForSendingMeasurement.IsCancellationRequested)
            {
                sourceForSendingMeasurement = new CancellationTokenSource();
                throw new CancelledException("Operation Cancelled!");
            }
            try
            {
                // This works as in GetMeasurementsAsync: a completed save stores the SaveResult,
                // and a faulted save or a cancelled token makes the await throw and lands in the
                // catch below.
                await client.SaveMeasurementPackageAsync(package).ContinueWith(antecedent =>
                {
                    if (antecedent.Result?.GetType() == typeof(SaveResult))
                    {
                        result = antecedent.Result;
                    }
                    else
                    {
                        result = null;
                    }
                }, token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());

                client.Close();
                
                // The replaced source ensures that a Cancel arriving after this save does not end
                // the next send.
                sourceForSendingMeasurement = new CancellationTokenSource();
                return result;
            }
            catch (OperationCanceledException)
            {
                if (client.State == CommunicationState.Opened)
                {
                    client.Abort();
                    client.Close();
                }
                sourceForSendingMeasurement = new CancellationTokenSource();
                if(result == null && !token.IsCancellationRequested)
                {
                    throw new ClientException("Operation Failed! Check your key.");
                }
                if(token.IsCancellationRequested)
                {
                    throw new CancelledException("Operation Cancelled!");
                }
                throw;
            }
        }
        // Returns the sensors
        public SensorModel[] GetSensors(String pw) 
        {
            SensorModel[] ret = null;
            var request = new MeasurementsServiceClient();

            try
            {
                var res = request.GetSensors(pw);
                ret = new SensorModel[res.Count()];
                ret = res;
                // The client is closed only on success.
                request.Close();
                return ret;
            }
            catch (OperationCanceledException)
            {
                if (request.State == CommunicationState.Opened)
                {
                    request.Abort();
                    request.Close();
                }
                throw new ClientException("Operation Failed");
            }
        }
        // Asynchronous method to read the sensors
        public async Task<SensorModel[]> GetSensorsAsync(String pw)
        {
            SensorModel[] model = null;
            var client = new MeasurementsServiceClient();
            // The sensor calls share sourceForSensors, so CancelGetSensorsAsync affects only this
            // method and not the blocking GetSensors.
            var token = sourceForSensors.Token;
            try
            {
                // The result is stored only if its runtime type is exactly SensorModel[], and a
                // null reply leaves model null.
                await client.GetSensorsAsync(pw).ContinueWith(antecedent =>
                {
                    if (antecedent.Result?.GetType() == typeof(SensorModel[]))
                    {
                        model = antecedent.Result;
                    }
                    else
                    {
                        model = null;
                    }

                }, token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());

                client.Close();
                sourceForSensors = new CancellationTokenSource();
                return model;

            }
            catch (OperationCanceledException)
            {
                if (client.State == CommunicationState.Opened)
                {
                    client.Abort();
                    client.Close();
                }
                
                sourceForSensors = new CancellationTokenSource();
                // The same order of checks applies as in GetMeasurementsAsync: a skipped
                // continuation with an uncancelled token is treated as a failed service call.
                if (model == null && !token.IsCancellationRequested)
                {
                    throw new ClientException("Operation Failed! Check your key.");
                }
                if (token.IsCancellationRequested)
                {
                    throw new CancelledException("Operation Cancelled!");
                }
                throw;
            }
        }
        // Exceptions for the async methods
        public class ClientException : Exception
        {
            public ClientException()
            { }
            public ClientException(string message)
                : base(message)
            { }
            public ClientException(string message, Exception inner)
                : base(message, inner)
            { }
            protected ClientException(
                SerializationInfo info,
                StreamingContext context)
                : base(info, context) { }
        }
        /// <summary>
        /// Thrown only when the token captured by an async call, or the send source checked up
        /// front, was cancelled.
        /// </summary>
        public class CancelledException : Exception
        {
            public CancelledException()
            { }
            public CancelledException(string message)
                : base(message)
            { }
            public CancelledException(string message, Exception inner)
                : base(message, inner)
            { }
            protected CancelledException(
                SerializationInfo info,
                StreamingContext context)
                : base(info, context) { }
        }
    }
    /// <summary>
    /// Unlike the two nested exceptions, this exception is top-level and marked Serializable, and
    /// its protected constructor rebuilds it from serialized data.
    /// </summary>
    [Serializable]
    public class ParseException : Exception
    {
        public ParseException()
        { }
        public ParseException(string message) 
            : base(message)
        { }
        public ParseException(string message, Exception inner)
            : base(message, inner)
        { }
        protected ParseException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context) { }
    }
}
