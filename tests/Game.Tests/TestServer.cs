using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// A local HTTP server on 127.0.0.1 with a free port: answers each path from a table and keeps what it received.
public sealed class TestServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	public readonly Dictionary<string, string> Answers = new Dictionary<string, string>();
	public readonly List<(string path, string body)> Received = new List<(string, string)>();
	public int Port { get; }
	public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

	public TestServer()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		listener.Prefixes.Add(Url);
		listener.Start();
		Task.Run(Serve);
	}

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); } catch { return; }
			string body = new StreamReader(context.Request.InputStream, Encoding.Latin1).ReadToEnd();
			string path = context.Request.Url.PathAndQuery;
			lock (Received) Received.Add((path, body));
			bool known = Answers.TryGetValue(context.Request.Url.AbsolutePath, out string answer);
			context.Response.StatusCode = known ? 200 : 404;
			byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "not found");
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	public int Count(string path) { lock (Received) return Received.FindAll(r => r.path == path).Count; }
	public void Dispose() { listener.Stop(); }
}
