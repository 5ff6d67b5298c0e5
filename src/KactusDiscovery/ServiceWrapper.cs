using System.ServiceModel;

namespace KactusDiscovery
{
	// Canal WCF hacia net.tcp://server/service: server es el servidor de aplicaciones (host:puerto), service el nombre del servicio.
	// El contrato exige sesion, por eso NetTcpBinding, con seguridad de transporte (cifrado y credenciales de Windows).
	public class ServiceWrapper<T>
	{
		private T channel;

		public ServiceWrapper(string server, string service)
		{
			NetTcpBinding binding = new NetTcpBinding(SecurityMode.Transport);
			// CreateChannel does not connect, so a bad address fails only at the first call, which
			// opens the session.
			channel = new ChannelFactory<T>(binding, new EndpointAddress("net.tcp://" + server + "/" + service)).CreateChannel();
		}

		public T Channel
		{
			get { return channel; }
		}
	}
}
