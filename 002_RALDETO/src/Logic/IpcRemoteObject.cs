/*
 * Shares one flag between processes over .NET Remoting IPC. The server registers a channel on a
 * fixed port name, limited to the current Windows account, and publishes one IpcRemoteObject under
 * a fixed URI. The client registers a client channel and gets a proxy to that URI, so both sides
 * read and write the same RegUpF value.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;


namespace RALDETO.Logic
{
    public class IpcRemoteObject : MarshalByRefObject
    {
        public bool RegUpF { get; set; }

        /// <summary>
        /// Returning null gives the object an unlimited lease, so it is not collected while clients
        /// hold proxies.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    public class CIpcServer
    {
        public IpcRemoteObject RemoteObject { get; set; }

        /// <summary>
        /// チャンネルの保護（ensureSecurity）ができる実行環境か（Mono の unix チャンネルはできない）
        /// </summary>
        internal static readonly bool CanSecureChannel = Type.GetType("Mono.Runtime") == null;

        public CIpcServer()
        {
            IDictionary properties = new Hashtable();
            properties["portName"] = "IpcRegUpF";
            // Only the named account may connect, so only processes running as the current user
            // can reach the object.
            properties["authorizedGroup"] = WindowsIdentity.GetCurrent().Name;
            // Exclusive use makes registration fail if another process already owns this port
            // name.
            properties["exclusiveAddressUse"] = true;

            ChannelServices.RegisterChannel(new IpcServerChannel(properties, null), CanSecureChannel);

            this.RemoteObject = new IpcRemoteObject();
            // Publishes this existing instance, so every client call reaches the same object.
            RemotingServices.Marshal(this.RemoteObject, "RegUpF", typeof(IpcRemoteObject));
        }
    }

    public class CIpcClicent
    {
        public IpcRemoteObject RemoteObject { get; set; }

        public CIpcClicent()
        {
            ChannelServices.RegisterChannel(new IpcClientChannel(), CIpcServer.CanSecureChannel);
            // GetObject only builds a proxy; calls through it fail if no server has published this
            // URI.
            this.RemoteObject = Activator.GetObject(typeof(IpcRemoteObject), "ipc://IpcRegUpF/RegUpF") as IpcRemoteObject;
        }
    }
}
