// Stand-in for the Unity engine's WWW, WWWForm and AssetBundle: real requests through HttpClient (http, https) and
// file://, an in-memory cache by URL and version for LoadFromCacheOrDownload, and asset bundles that hold their bytes
// (the format is not decoded, so LoadAllAssets returns no assets). The STANDIN_HOSTS setting ("name=127.0.0.1:8080,...")
// maps a host name that the code fixes to an address on this machine; nothing else is rewritten.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<(string name, byte[] data, string fileName, string mime)> fields = new List<(string, byte[], string, string)>();
		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e) { fields.Add((fieldName, e.GetBytes(value ?? ""), null, null)); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { fields.Add((fieldName, contents, fileName, mimeType)); }

		internal HttpContent Content()
		{
			if (fields.All(f => f.fileName == null))
				return new StringContent(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.data)))), Encoding.UTF8, "application/x-www-form-urlencoded");
			MultipartFormDataContent multi = new MultipartFormDataContent();
			foreach (var f in fields)
			{
				ByteArrayContent part = new ByteArrayContent(f.data);
				if (f.fileName == null) multi.Add(part, f.name);
				else { part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mime); multi.Add(part, f.name, f.fileName); }
			}
			return multi;
		}
	}

	public class AssetBundle : Object
	{
		internal byte[] bytes;
		public Object[] LoadAllAssets() { return new Object[0]; }
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(100) };
		readonly Task<(byte[] bytes, string error)> task;
		public string url { get; private set; }
		/// <summary>
		/// The stub only stores this and never reads it, whereas in Unity it sets the priority of
		/// the request's background work.
		/// </summary>
		public ThreadPriority threadPriority = ThreadPriority.Normal;

		public WWW(string url) { this.url = url; task = Request(url, null); }
		public WWW(string url, WWWForm form) { this.url = url; task = Request(url, form); }
		WWW(string url, int version)
		{
			this.url = url;
			task = Caching.IsVersionCached(url, version) ? Task.FromResult((Caching.cache[url].bytes, (string)null)) : Cached(url, version, Request(url, null));
		}
		/// A finished download is kept in the cache under its URL and version.
		static async Task<(byte[], string)> Cached(string url, int version, Task<(byte[] bytes, string error)> request)
		{
			var result = await request;
			if (result.error == null) lock (Caching.cache) Caching.cache[url] = (version, result.bytes);
			return result;
		}
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, version); }

		public bool isDone { get { return task.IsCompleted; } }
		/// <summary>
		/// While the request runs, this stub always reports 0.5, unlike Unity, which reports the
		/// real download progress between 0 and 1.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0.5f; } }
		public override bool keepWaiting { get { return !isDone; } }
		public string error { get { return isDone ? task.Result.error : null; } }
		public byte[] bytes { get { return isDone && task.Result.bytes != null ? task.Result.bytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || error != null) return null;
				return new AssetBundle { bytes = bytes, name = Path.GetFileName(url) };
			}
		}
		/// <summary>
		/// This does nothing here, so a running request goes on to its end and its result stays
		/// readable, whereas Unity's Dispose releases the object and stops a download still in
		/// progress.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }

		/// Maps a host name to this machine when the STANDIN_HOSTS setting names it.
		internal static string Mapped(string url)
		{
			string setting = Environment.GetEnvironmentVariable("STANDIN_HOSTS");
			if (string.IsNullOrEmpty(setting) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || uri.IsFile) return url;
			foreach (string pair in setting.Split(','))
			{
				string[] kv = pair.Split('=');
				if (kv.Length == 2 && string.Equals(kv[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
					return uri.Scheme.Replace("https", "http") + "://" + kv[1].Trim() + uri.PathAndQuery;
			}
			return url;
		}

		static async Task<(byte[], string)> Request(string url, WWWForm form)
		{
			try
			{
				string target = Mapped(url);
				if (target.StartsWith("file://"))
				{
					string path = Uri.UnescapeDataString(new Uri(target).LocalPath);
					return File.Exists(path) ? (await File.ReadAllBytesAsync(path), null) : (null, "Couldn't open file " + path);
				}
				HttpResponseMessage response = form == null ? await client.GetAsync(target) : await client.PostAsync(target, form.Content());
				byte[] data = await response.Content.ReadAsByteArrayAsync();
				return response.IsSuccessStatusCode ? (data, null) : (data, (int)response.StatusCode + " " + response.ReasonPhrase);
			}
			catch (Exception e) { return (null, e.InnerException?.Message ?? e.Message); }
		}
	}
}
