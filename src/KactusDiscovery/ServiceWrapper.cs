using System.ServiceModel;

namespace KactusDiscovery
{
	// Canal WCF hacia el servicio valueB del servidor de aplicaciones valueA (host:puerto).
	// El contrato exige sesion, por eso NetTcpBinding.
	public class ServiceWrapper<T>
	{
		private T channel;

		public ServiceWrapper(string valueA, string valueB)
		{
			NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
			channel = new ChannelFactory<T>(binding, new EndpointAddress("net.tcp://" + valueA + "/" + valueB)).CreateChannel();
		}

		public T Channel
		{
			get { return channel; }
		}
	}
}
