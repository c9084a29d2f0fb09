// Stand-in for the Photon cloud: lobby, rooms and relay for the game's online mode.
using System.Net;
using System.Net.Sockets;

namespace Server
{
	public class Cloud
	{
		readonly TcpListener listener;
		public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;
		public Cloud(int port) { listener = new TcpListener(IPAddress.Loopback, port); }
		public void Start() { }
	}
}
