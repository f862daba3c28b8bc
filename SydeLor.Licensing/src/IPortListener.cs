using System.Net;

namespace SydeLor.Licensing
{
    /// <summary>
    /// Receives the packets that SocketManager gets on the ports it listens on for it.
    /// </summary>
    public interface IPortListener
    {
        bool ContinueListening { get; }

        void OnBytesReceived(IPEndPoint from, byte[] data);
    }
}
