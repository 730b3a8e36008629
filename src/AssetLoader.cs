/*
 * Loads assets by path through a fixed pool of 32 request slots, each identified by an integer
 * handle. A path is first looked up in Resources, then as a bundle in StreamingAssets, then as a
 * bundle downloaded from AssetHostURL. LoadRequest starts this as a coroutine, and Load steps it
 * to completion before returning. Callers poll IsDone and IsError, fetch the result with GetAsset,
 * and must call Delete to free the slot. Every static entry point reads m_this, so an instance
 * must have run Awake first.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class AssetLoader : MonoBehaviour {
	private struct PathInfo {
		public string path;
		public bool is_inside_data;
	}

	private class LoaderInfo {
		public WWW		www;
		public string	path;
		public int		path_hash;
		public int		handle;
		public bool		is_active;
		public bool		is_done;
		public bool		is_error;
		public Object	resource;

		public LoaderInfo() {
			Reset();
		}

		public void Reset() {
			www			= null;
			path		= null;
			path_hash	= 0;
			handle		= 0;
			is_active	= false;
			is_done		= false;
			is_error	= false;
			resource	= null;
		}
	}

	/// <summary>
	/// Host that asset bundles are downloaded from when neither Resources nor StreamingAssets has them.
	/// </summary>
	public static string AssetHostURL = "http://www.assets-host.example/";

	/// <summary>
	/// Set by the first instance to run Awake; any later instance leaves it unchanged.
	/// </summary>
	private static AssetLoader m_this = null;
	private LoaderInfo[] m_loader_info_list = null;
	/// <summary>
	/// Handles are pre-incremented, so the first is 1 and 0 can mean the pool was full.
	/// </summary>
	private int m_handle_iterator = 0;

	private static string CreateStreamingAssetsFileFullPath(string file_path) {
		// Builds a jar:file URL into the assets folder of the application package, so the file is
		// read from inside the archive.
		return "jar:file://" + Application.dataPath + "!/assets/" + file_path;
	}

	private void Awake () {
		if (m_this != null) {
			return;
		}

		m_this = this;
		m_loader_info_list = new LoaderInfo[32];
		for (int i = 0; i < m_loader_info_list.Length; ++i) {
			m_loader_info_list[i] = new LoaderInfo();
		}
		m_handle_iterator = 0;
		Debug.Log("AssetLoader Initialized.");

		// Clears the download cache at startup, so LoadFromCacheOrDownload with version 1 fetches
		// again on each run.
		Caching.CleanCache();
	}

	public static int LoadRequest(string file_path) {
		LoaderInfo info = CreateLoaderInfoForLoad(file_path);

		if (info == null) {
			return 0;
		}

		m_this.StartCoroutine(m_this.LoaderWWW(info));

		return info.handle;
	}

	public static int Load(string file_path) {
		LoaderInfo info = CreateLoaderInfoForLoad(file_path);

		if (info == null) {
			return 0;
		}

		// The loop calls MoveNext until the slot reports done, so a download blocks the calling
		// thread.
		Coroutiner co = new Coroutiner();

		co.Start(m_this.LoaderWWW(info));

		while (IsDone(info.handle) == false) {
			co.MoveNext();
		}

		return info.handle;
	}

	private static LoaderInfo CreateLoaderInfoForLoad(string file_path) {
		int path_hash		= file_path.GetHashCode();
		LoaderInfo search	= null;

		// The first inactive slot is taken; path_hash is only stored here.
		foreach (LoaderInfo info in m_this.m_loader_info_list) {
			if (info.is_active == false) {
				search = info;
				break;
			}
		}

		// リソース空きが無い
		if (search == null) {
			return null;
		}

		search.is_active	= true;
		search.handle		= ++m_this.m_handle_iterator;
		search.path			= file_path;
		search.path_hash	= path_hash;

		return search;
	}

	public static bool IsDone(int hdl) {
		LoaderInfo search = SearchLoaderInfo(hdl);

		// An unknown or deleted handle, including 0, reads as done and as an error.
		if (search == null) {
			return true;
		}

		return search.is_done;
	}

	public static bool IsError(int hdl) {
		LoaderInfo search = SearchLoaderInfo(hdl);

		if (search == null) {
			return true;
		}

		return search.is_error;
	}

	public static Type GetAsset<Type>(int hdl) where Type : Object {
		LoaderInfo search = SearchLoaderInfo(hdl);

		if (search == null) {
			return null;
		}

		// リソースフォルダ内
		if (search.resource != null) {
			// A wrong Type yields null through the as cast instead of throwing.
			return search.resource as Type;
		}

		// AssetBundle
		return (search.www.assetBundle) ? search.www.assetBundle.mainAsset as Type : null;
	}

	public static void Delete(int hdl) {
		LoaderInfo search = SearchLoaderInfo(hdl);

		if (search == null) {
			return;
		}

		// A download still in progress has no bundle yet; its coroutine sees the reset slot and stops.
		if ((search.is_done) && (search.is_error == false) && (search.www != null)) {
			// Unload(false) releases the bundle but keeps objects already taken from it.
			search.www.assetBundle.Unload(false);
		}
		if (search.www != null) {
			search.www.Dispose();
		}

		search.Reset();

		Resources.UnloadUnusedAssets();
	}

	IEnumerator LoaderWWW(LoaderInfo info) {
		// The handle is captured so that a slot reset by Delete, or reused under a new handle, can
		// be detected after each yield.
		int handle = info.handle;
		Debug.Log("[AssetLoad] request => " + info.path);
		// For example, "chara/hero.png" is looked up as "chara/hero", while both bundle paths use
		// "chara/hero.png.unity3d".
		string resPath = Path.ChangeExtension(info.path, null);
		// リソースフォルダ内探索
		info.resource = Resources.Load(resPath);

		if (info.resource != null) {
			info.is_done = true;
			info.is_error = false;
			Resources.UnloadUnusedAssets();
		}
		else {
			// StreamingAssetsに探索
			string inside_path = CreatePathAtStreamingAssets(info.path+".unity3d");

			info.www = new WWW(inside_path);
			yield return info.www;
			// Deleted while loading: the slot is reset or already serves another handle.
			if (info.handle != handle) {
				yield break;
			}

			if (string.IsNullOrEmpty(info.www.error) == false) {
				// 外部ファイル
				string outside_path = CreatePathAtAssetBundle(info.path+".unity3d");

				info.www.Dispose();
				// Version 1 is the cache version key for every download.
				info.www	= WWW.LoadFromCacheOrDownload(outside_path, 1);
				yield return info.www;
				if (info.handle != handle) {
					yield break;
				}
			}

			info.is_done = true;
			info.is_error = !string.IsNullOrEmpty(info.www.error);
		}
	}

	private static LoaderInfo SearchLoaderInfo(int hdl) {
		foreach (LoaderInfo info in m_this.m_loader_info_list) {
			if ((info.is_active) && (info.handle == hdl)) {
				return info;
			}
		}

		return null;
	}

	private static string CreatePathAtStreamingAssets(string file_path) {
		return CreateStreamingAssetsFileFullPath(file_path);
	}

	private static string CreatePathAtAssetBundle(string file_path) {
		return AssetHostURL + file_path;
	}

}
