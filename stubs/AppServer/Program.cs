// Stand-in for the Kactus application server, which can't be had here: hosts AppServiceWcf
// over NetTcpBinding at the address given (by default net.tcp://localhost:8090/KNmIdexcWCF)
// until the process is stopped.
using System;
using System.ServiceModel;
using System.Threading;
using KNmIdexcBD.ServiceReference;

namespace AppServer
{
	class Program
	{
		static void Main(string[] args)
		{
			string address = args.Length > 0 ? args[0] : "net.tcp://localhost:8090/KNmIdexcWCF";
			ServiceHost host = new ServiceHost(typeof(AppServiceWcf));
			host.AddServiceEndpoint(typeof(IAppServiceWcf), new NetTcpBinding(SecurityMode.Transport), address);
			host.Open();
			Console.WriteLine("Servidor de aplicaciones escuchando en " + address);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
