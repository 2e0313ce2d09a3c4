using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ValleRia.Tick;
using Xunit;

// The library keeps singletons and static settings, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValleRia.Tests
{
	/// <summary>
	/// A loopback HTTP server for the tests, bound to 127.0.0.1 only. It answers each request,
	/// plain or proxied, with what its handler returns for the request's URL, and holds the
	/// connection without answering when the handler returns null.
	/// </summary>
	public sealed class ProbeServer : IDisposable
	{
		public delegate Tuple<int, string> Handler(string _url);

		private readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
		private readonly Handler m_handler;
		private readonly ConcurrentBag<TcpClient> m_clients = new ConcurrentBag<TcpClient>();
		private readonly IWebProxy m_oldProxy = WebRequest.DefaultWebProxy;

		/// <summary>
		/// The URL of every request received, in order
		/// </summary>
		public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

		public ProbeServer(Handler _handler)
		{
			m_handler = _handler;
			m_listener.Start();
			Task.Run(AcceptLoop);
		}

		public string Url
		{
			get { return "http://127.0.0.1:" + ((IPEndPoint)m_listener.LocalEndpoint).Port + "/"; }
		}

		/// <summary>
		/// Sends every request made from here on through this server, as the proxy
		/// </summary>
		public ProbeServer AsProxy()
		{
			WebRequest.DefaultWebProxy = new WebProxy(Url);
			return this;
		}

		/// <summary>
		/// Answers as the probe pages do, and 200 with "OK" for any other address
		/// </summary>
		public static Tuple<int, string> AsProbes(string _url)
		{
			if (_url.EndsWith("generate_204"))
				return Tuple.Create(204, "");
			if (_url.EndsWith("ncsi.txt"))
				return Tuple.Create(200, "Microsoft NCSI");
			if (_url.EndsWith(".html"))
				return Tuple.Create(200, "<HTML><HEAD><TITLE>Success</TITLE></HEAD><BODY>Success</BODY></HTML>");
			return Tuple.Create(200, "OK");
		}

		/// <summary>
		/// A closed loopback port: connections to it are refused
		/// </summary>
		public static string ClosedUrl()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return "http://127.0.0.1:" + port + "/";
		}

		/// <summary>
		/// Ticks the agent with _dt until the condition holds, for up to ten seconds of real time
		/// </summary>
		public static bool Pump(TickAgent _agent, Func<bool> _condition, float _dt = 0f)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (clock.Elapsed < TimeSpan.FromSeconds(10))
			{
				_agent.Tick(_dt);
				if (_condition())
					return true;
				Thread.Sleep(10);
			}
			return false;
		}

		private async Task AcceptLoop()
		{
			try
			{
				while (true)
				{
					TcpClient client = await m_listener.AcceptTcpClientAsync();
					m_clients.Add(client);
					_ = Task.Run(() => Answer(client));
				}
			}
			catch (Exception)
			{
				// The listener was stopped.
			}
		}

		private void Answer(TcpClient _client)
		{
			try
			{
				NetworkStream stream = _client.GetStream();
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				string url = reader.ReadLine().Split(' ')[1];
				while (!string.IsNullOrEmpty(reader.ReadLine()))
				{
				}
				Requests.Enqueue(url);

				Tuple<int, string> answer = m_handler(url);
				if (answer == null)
					return;
				byte[] body = Encoding.ASCII.GetBytes(answer.Item2);
				byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + answer.Item1 + " Probe\r\n" +
					(answer.Item1 == 204 ? "" : "Content-Length: " + body.Length + "\r\n") + "Connection: close\r\n\r\n");
				stream.Write(head, 0, head.Length);
				stream.Write(body, 0, body.Length);
				_client.Close();
			}
			catch (Exception)
			{
				// The client went away.
			}
		}

		public void Dispose()
		{
			WebRequest.DefaultWebProxy = m_oldProxy;
			m_listener.Stop();
			foreach (TcpClient client in m_clients)
				client.Close();
		}
	}
}
