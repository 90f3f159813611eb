// Stand-in for UnityEngine.Networking's asset bundle download (URLs under WEB_ROOT_MAP prefixes read local files).
using System;
using System.IO;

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
		internal AssetBundle bundle;

		public string error { get; private set; }

		internal UnityWebRequest(string url)
		{
			this.url = url;
		}

		// Done at once: the bundle is read (or the error set) before this returns.
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			string data = Download();
			if (data != null) {
				bundle = AssetBundle.FromJson(data, Path.GetFileName(new Uri(url).AbsolutePath));
				if (bundle == null) error = "The file at " + url + " is not an asset bundle.";
			}
			return new UnityWebRequestAsyncOperation();
		}

		// A URL that the WEB_ROOT_MAP setting maps is read from its folder; any other has no host that answers.
		private string Download()
		{
			string path = MappedPath(url);
			if (path != null && File.Exists(path)) return File.ReadAllText(path);
			error = path == null ? "No host answers at " + url : "Nothing is found at " + url;
			return null;
		}

		// WEB_ROOT_MAP = "<url prefix>=<folder>": the prefix maps the URL's rest under the folder.
		private static string MappedPath(string url)
		{
			string map = Environment.GetEnvironmentVariable("WEB_ROOT_MAP");
			int split = map == null ? -1 : map.IndexOf('=');
			if (split <= 0 || !url.StartsWith(map.Substring(0, split), StringComparison.Ordinal)) return null;
			string rest = Uri.UnescapeDataString(url.Substring(split)).TrimStart('/');
			return Path.Combine(map.Substring(split + 1), rest);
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
