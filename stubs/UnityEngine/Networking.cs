// Stand-in for UnityEngine.Networking's asset bundle download (URLs under WEB_ROOT_MAP prefixes read local files).
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine.Networking
{
	public static class UnityWebRequestAssetBundle
	{
		public static UnityWebRequest GetAssetBundle(string uri, uint crc)
		{
			return new UnityWebRequest(uri);
		}

		// The hash only keys Unity's cache; the stand-in always reads the data anew.
		public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
		{
			return new UnityWebRequest(uri);
		}
	}

	public class UnityWebRequest : IDisposable
	{
		private readonly string url;
		private bool sent;
		internal AssetBundle bundle;

		public string error { get; private set; }

		internal UnityWebRequest(string url)
		{
			this.url = url;
		}

		// Done at once: the bundle is read (or the error set) before this returns.
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent; its parameters cannot be modified");
			sent = true;
			string data = Download();
			if (data != null) {
				bundle = AssetBundle.FromJson(data, Path.GetFileName(new Uri(url).AbsolutePath));
				if (bundle == null) error = "Failed to decompress data for the AssetBundle '" + url + "'.";
			}
			return new UnityWebRequestAsyncOperation();
		}

		private string Download()
		{
			string path = MappedPath(url);
			if (path != null) {
				if (File.Exists(path)) return File.ReadAllText(path);
				error = "HTTP/1.1 404 Not Found";
				return null;
			}
			try {
				using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
					return client.GetStringAsync(url).GetAwaiter().GetResult();
			} catch (Exception e) {
				HttpRequestException http = e as HttpRequestException;
				error = http != null && http.StatusCode != null
					? "HTTP/1.1 " + (int)http.StatusCode + " " + http.StatusCode
					: "Cannot connect to destination host (" + e.Message + ")";
				return null;
			}
		}

		// WEB_ROOT_MAP = "<url prefix>=<folder>;..." : the longest matching prefix maps the URL's rest under its folder.
		private static string MappedPath(string url)
		{
			string map = Environment.GetEnvironmentVariable("WEB_ROOT_MAP");
			if (string.IsNullOrEmpty(map)) return null;
			string bestPrefix = null, bestFolder = null;
			foreach (string pair in map.Split(';', StringSplitOptions.RemoveEmptyEntries)) {
				int split = pair.IndexOf('=');
				if (split <= 0) continue;
				string prefix = pair.Substring(0, split).Trim();
				if (url.StartsWith(prefix, StringComparison.Ordinal) && (bestPrefix == null || prefix.Length > bestPrefix.Length)) {
					bestPrefix = prefix;
					bestFolder = pair.Substring(split + 1).Trim();
				}
			}
			if (bestPrefix == null) return null;
			string rest = Uri.UnescapeDataString(url.Substring(bestPrefix.Length)).TrimStart('/');
			return Path.Combine(bestFolder, rest);
		}

		public void Dispose()
		{
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation()
		{
			isDone = true;
		}
	}

	public static class DownloadHandlerAssetBundle
	{
		public static AssetBundle GetContent(UnityWebRequest www)
		{
			return www.bundle;
		}
	}
}
