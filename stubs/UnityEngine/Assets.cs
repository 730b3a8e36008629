// Stand-in for the Unity engine: assets: Resources, TextAsset, WWW, AssetBundle and Caching. Every asset
// is a TextAsset of a file's bytes.
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;

namespace UnityEngine
{
	public sealed class TextAsset : Object
	{
		internal TextAsset(byte[] bytes)
		{
			this.bytes = bytes;
		}

		public byte[] bytes { get; }
	}

	public static class Resources
	{
		/// <summary>
		/// The file Resources/&lt;path&gt;.&lt;ext&gt; under Application.dataPath (its name with the last
		/// extension dropped is path's last part) as a TextAsset, or null.
		/// </summary>
		public static Object Load(string path)
		{
			string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path));
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir))
			{
				if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path)) return new TextAsset(File.ReadAllBytes(file));
			}
			return null;
		}

		public static void UnloadUnusedAssets()
		{
		}
	}

	/// <summary>
	/// Fetches a URL when made, and is done at once: file://, jar:file://&lt;zip&gt;!/&lt;entry&gt; (an entry of a
	/// zip archive) or http(s). On failure error holds a message and bytes is null.
	/// </summary>
	public sealed class WWW : IDisposable
	{
		static HttpClient s_http = new HttpClient();
		AssetBundle m_assetBundle;

		public WWW(string url)
		{
			try
			{
				if (url.StartsWith("jar:file://"))
				{
					string[] parts = url.Substring("jar:file://".Length).Split("!/", 2);
					using ZipArchive zip = ZipFile.OpenRead(parts[0]);
					ZipArchiveEntry entry = zip.GetEntry(parts[1]) ?? throw new FileNotFoundException("No entry " + parts[1] + " in " + parts[0]);
					using Stream stream = entry.Open();
					MemoryStream memory = new MemoryStream();
					stream.CopyTo(memory);
					bytes = memory.ToArray();
				}
				else if (url.StartsWith("file://"))
				{
					bytes = File.ReadAllBytes(url.Substring("file://".Length));
				}
				else
				{
					using HttpResponseMessage response = s_http.GetAsync(url).GetAwaiter().GetResult();
					if (!response.IsSuccessStatusCode) throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
					bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public string error { get; }
		public byte[] bytes { get; private set; }

		/// <summary>Frees the downloaded bytes.</summary>
		public void Dispose()
		{
			bytes = null;
		}

		/// <summary>A bundle whose mainAsset is a TextAsset of the bytes; null on error.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (error == null && m_assetBundle is null) m_assetBundle = new AssetBundle(new TextAsset(bytes));
				return m_assetBundle;
			}
		}
	}

	public sealed class AssetBundle : Object
	{
		internal AssetBundle(Object mainAsset)
		{
			this.mainAsset = mainAsset;
		}

		public Object mainAsset { get; }

		/// <summary>The bundle is gone (destroyed); its assets stay.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			DestroyImmediate(this);
		}
	}

	public static class Caching
	{
		public static bool CleanCache()
		{
			return true;
		}
	}
}
