using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// A local HTTP server on 127.0.0.1 with a free port. answer(n, path) gives the status and text for the n-th request
/// (from 1) to that path and query; status 0 never answers. It keeps each request's path and query and body.
public sealed class TestServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly List<(string path, byte[] body)> requests = new List<(string, byte[])>();
	public readonly string Url;
	public readonly int Port;

	public TestServer(Func<int, string, (int status, string text)> answer)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start(); Port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop();
		Url = "http://127.0.0.1:" + Port + "/";
		listener.Prefixes.Add(Url);
		listener.Start();
		new Thread(() =>
		{
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); } catch { return; }
				MemoryStream body = new MemoryStream();
				ctx.Request.InputStream.CopyTo(body);
				string path = ctx.Request.Url.PathAndQuery;
				int n;
				lock (requests) { requests.Add((path, body.ToArray())); n = requests.Count; }
				(int status, string text) = answer(n, path);
				if (status == 0) continue;
				ctx.Response.StatusCode = status;
				ctx.Response.OutputStream.Write(Encoding.UTF8.GetBytes(text));
				ctx.Response.Close();
			}
		}) { IsBackground = true }.Start();
	}

	public int Count { get { lock (requests) return requests.Count; } }
	public string[] Paths { get { lock (requests) return requests.Select(r => r.path).ToArray(); } }
	public (string path, byte[] body) this[int i] { get { lock (requests) return requests[i]; } }
	public void Dispose() { listener.Close(); }
}
