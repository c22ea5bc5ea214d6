using System;
using System.ServiceModel;

namespace KactusDiscovery {
    /// <summary>
    /// Opens the client channel of contract T to the application server at
    /// net.tcp://{serverAddress}/{serviceName}: serverAddress is the server's host and port,
    /// serviceName the service's name. The contract requires a session, so the binding is NetTcpBinding.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(String serverAddress, String serviceName)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + serverAddress + "/" + serviceName));
            this.Channel = factory.CreateChannel();
        }
    }
}
