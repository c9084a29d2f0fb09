// Stand-in for the game's web server: answers the requests that reach it through http_proxy, whatever host
// they name. /motd serves the news from data/motd.json; getzkills.php and getpkills.php the top lists from
// data/zkills.txt and data/pkills.txt; checkcoupon.php checks a coupon and refuses every code.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Server
{
	public class Http
	{
		readonly TcpListener listener;
		public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;
		public static string DataDir = Path.Combine(AppContext.BaseDirectory, "data");

		public Http(int port) { listener = new TcpListener(IPAddress.Loopback, port); }

		public void Start()
		{
			Program.Accept(listener, Serve);
		}

		public void Stop() { listener.Stop(); }

		static void Serve(TcpClient client)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				var reader = new StreamReader(stream, Encoding.ASCII);
				string requestLine = reader.ReadLine();
				if (requestLine == null) return;
				string line;
				while (!string.IsNullOrEmpty(line = reader.ReadLine())) { }
				string[] parts = requestLine.Split(' ');
				string target = parts.Length > 1 ? parts[1] : "/";
				// a proxy request names the whole address; only its path and query matter here
				Uri uri = Uri.TryCreate(target, UriKind.Absolute, out Uri abs) && abs.Scheme.StartsWith("http") ? abs : new Uri("http://localhost" + target);
				(int status, string type, string body) = Answer(uri.AbsolutePath, uri.Query);
				Console.WriteLine("Server: " + parts[0] + " " + uri.PathAndQuery + " -> " + status);
				byte[] data = Encoding.UTF8.GetBytes(body);
				string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: " + type + "; charset=utf-8\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n";
				byte[] h = Encoding.ASCII.GetBytes(head);
				stream.Write(h, 0, h.Length);
				stream.Write(data, 0, data.Length);
			}
		}

		public static (int, string, string) Answer(string path, string query)
		{
			switch (path.TrimEnd('/'))
			{
				case "/motd": return (200, "application/json", File.ReadAllText(Path.Combine(DataDir, "motd.json")));
				case "/getzkills.php": return (200, "text/plain", File.ReadAllText(Path.Combine(DataDir, "zkills.txt")).Trim());
				case "/getpkills.php": return (200, "text/plain", File.ReadAllText(Path.Combine(DataDir, "pkills.txt")).Trim());
				// the answer's first character is the status: 0 used, 1 valid, anything else not valid
				case "/checkcoupon.php": return (200, "text/plain", "NVxxx");
				default: return (404, "text/plain", "not found");
			}
		}
	}
}
