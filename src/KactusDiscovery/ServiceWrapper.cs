using System.ServiceModel;

namespace KactusDiscovery
{
	// Canal WCF hacia el servicio valueB del servidor de aplicaciones valueA (host:puerto).
	// El contrato exige sesion, por eso NetTcpBinding, con seguridad de transporte (cifrado y credenciales de Windows).
	public class ServiceWrapper<T>
	{
		private T channel;

		public ServiceWrapper(string valueA, string valueB)
		{
			NetTcpBinding binding = new NetTcpBinding(SecurityMode.Transport);
			channel = new ChannelFactory<T>(binding, new EndpointAddress("net.tcp://" + valueA + "/" + valueB)).CreateChannel();
		}

		public T Channel
		{
			get { return channel; }
		}
	}
}
