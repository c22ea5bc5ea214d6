using System;
using System.ServiceModel;

namespace KactusDiscovery {
    /// <summary>
    /// Opens the client channel of contract T to the application server at
    /// net.tcp://{valueA}/{valueB}: valueA is the server's host and port, valueB the service's
    /// name. The contract requires a session, so the binding is NetTcpBinding.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(String valueA, String valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            this.Channel = factory.CreateChannel();
        }
    }
}
