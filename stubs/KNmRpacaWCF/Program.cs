// Stand-in for the application server: hosts KNmRpacaService at net.tcp://{address}/KNmRpacaWCF
// until the process is stopped.
using System;
using System.ServiceModel;
using System.Threading;
using KNmRpacaBD.ServiceReference;

namespace KNmRpacaWCF {
    public static class Program
    {
        public static ServiceHost Open(string address)
        {
            ServiceHost host = new ServiceHost(typeof(KNmRpacaService));
            host.AddServiceEndpoint(typeof(IKNmRpacaWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://" + address + "/KNmRpacaWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "localhost:8090";
            Open(address);
            Console.WriteLine("KNmRpacaWCF listening at net.tcp://" + address + "/KNmRpacaWCF");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
