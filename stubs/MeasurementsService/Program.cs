// Stand-in for the measurement service: hosts MeasurementsService over BasicHttpBinding until it
// is killed. The first argument, if given, is the port.
using System;
using System.ServiceModel;
using System.Threading;

namespace MeasurementsService
{
    class Program
    {
        static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : "8733";
            Uri address = new Uri("http://localhost:" + port + "/MeasurementsService.svc");

            // Accepts messages as large as the program's client endpoint does.
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.MaxBufferSize = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;

            ServiceHost host = new ServiceHost(new MeasurementsService(), address);
            host.AddServiceEndpoint(typeof(IMeasurementsService), binding, "");
            host.Open();
            Console.WriteLine("Measurement service stand-in at " + address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
