using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens the session channel of contract T to the app server at net.tcp://{valueA}:{valueB}/,
    /// where valueA is the app server's host and valueB its port.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), "net.tcp://" + valueA + ":" + valueB + "/");
            factory.Open();
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
