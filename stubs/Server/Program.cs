// Stand-in for the game's servers, on 127.0.0.1 only: the web server that the game reaches through http_proxy
// (news, top lists, coupon check) and the Photon cloud (lobby, rooms, relay).
// Settings: HTTP_PORT (default 8080), PHOTON_PORT (default 5055).
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Server
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int httpPort = int.Parse(Environment.GetEnvironmentVariable("HTTP_PORT") ?? "8080");
			int photonPort = int.Parse(Environment.GetEnvironmentVariable("PHOTON_PORT") ?? "5055");
			var http = new Http(httpPort);
			http.Start();
			var cloud = new Cloud(photonPort);
			cloud.Start();
			Console.WriteLine("Server: web on 127.0.0.1:" + http.Port + ", cloud on 127.0.0.1:" + cloud.Port);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}

		/// <summary>Starts the listener and serves each connection on its own task until the listener stops.</summary>
		public static void Accept(TcpListener listener, Action<TcpClient> serve)
		{
			listener.Start();
			Task.Run(async () =>
			{
				while (true)
				{
					TcpClient client;
					try { client = await listener.AcceptTcpClientAsync(); } catch (ObjectDisposedException) { return; } catch (SocketException) { return; }
					_ = Task.Run(() => serve(client));
				}
			});
		}
	}
}
