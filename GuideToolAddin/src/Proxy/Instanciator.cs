using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

namespace GuideToolAddin.Proxy
{
    /// <summary>
    /// Serves classes over .NET Remoting on TCP, each as a singleton named after its base class, and
    /// gives the program a proxy of such a base class on a given host.
    /// </summary>
    public static class Instanciator
    {
        public const int Port = 8733;

        public static bool StartServer(out string error, params Type[] types)
        {
            error = null;
            try
            {
                ChannelServices.RegisterChannel(new TcpChannel(Port), false);
                foreach (Type type in types)
                    RemotingConfiguration.RegisterWellKnownServiceType(type, type.BaseType.Name, WellKnownObjectMode.Singleton);
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The proxy connects on its first call, so an unreachable add-in shows up there.
        /// </summary>
        public static T CreateInstance<T>(string hostName) where T : MarshalByRefObject
        {
            return (T) Activator.GetObject(typeof(T), "tcp://" + hostName + ":" + Port + "/" + typeof(T).Name);
        }
    }
}
