/*
 * Keeps one GDSBase object per DataType in a fixed slot array on a single shared component and
 * loads text assets into them. Awake makes the first instance the shared one and fills the slots;
 * a later instance destroys itself as a component. Start loads the system text synchronously.
 * LoadGameData does the same on demand through AssetLoader, while LoadAsyncGameData queues
 * requests that a single coroutine works through in order. The static load and clear methods
 * return early when no instance exists or the slot is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ゲームデータマネージャ
/// </summary>
public class GameDataManager : MonoBehaviour
{
  public enum DataType
  {
	SystemText,
	SoundLyric,

	Num,
  }

	/// <summary>
	/// These static properties need the shared instance; before its Awake they throw on the null
	/// instance.
	/// </summary>
	public static GDSText SystemText { get{ return GetGameData<GDSText>(DataType.SystemText); } }
	public static GDSLyric SoundLyric { get{ return GetGameData<GDSLyric>(DataType.SoundLyric); } }

	/// <summary>
	/// データを取得します
	/// </summary>
	public static Type GetGameData<Type>(DataType _type) where Type : GDSBase
	{
		// Casts with as, so asking for the wrong subclass gives null instead of throwing.
		return sm_inctance.m_game_data_table[(int)_type] as Type;
	}
	private static void SetGameData(DataType _type, GDSBase _game_data)
	{
		sm_inctance.m_game_data_table[(int)_type] = _game_data;
	}
	/// <summary>
	/// Fills the system text and lyric slots; loading into an empty slot is skipped.
	/// </summary>
	private void CreateInstance()
	{
		SetGameData(DataType.SystemText,  new GDSText());
		SetGameData(DataType.SoundLyric,  new GDSLyric());
	}

  /// ---------------------------　ロード　---------------------------
  void Awake()
  {
	if(sm_inctance == null)
	{
	  sm_inctance = this;
	  // データ作成
	  CreateInstance( );
	}
	else
	{
	  // Destroy(this) removes only this duplicate component, leaving its GameObject in place.
	  Destroy(this);
	}
  }

  void Start()
  {
	// 静的ロード
	LoadGameDataStatic();
  }

  private void LoadGameDataStatic()
  {
	// システムテキスト
	LoadGameData(DataType.SystemText, "data/system/system_text_ja.cfg.bytes" );
  }
  /// <summary>
  /// データを解放
  /// </summary>
	public static void ClearGameData(DataType _data_type)
	{
		if(sm_inctance == null){ return; }

		GDSBase game_data = GetGameData<GDSBase>(_data_type);
		if(game_data == null){ return; }

		print("[GameData] clear => " + _data_type.ToString());

		game_data.Clear();
	}

	/// <summary>
	/// データをロードします
	/// </summary>
	public static void LoadGameData(DataType _data_type, string _file_path)
	{
		if(sm_inctance == null){ return; }

		GDSBase game_data = GetGameData<GDSBase>(_data_type);
		if(game_data == null){ return; }

		// The handle is deleted on both the success and error paths, after Build has used the
		// asset.
		int asset_handle = AssetLoader.Load(_file_path);
		if(!AssetLoader.IsError(asset_handle))
		{
			print("[GameData] build => " + _file_path);
			TextAsset text_asset	= AssetLoader.GetAsset<TextAsset>(asset_handle);
			// Unlike the queued path, an exception thrown by Build is not caught here and leaves
			// before Delete runs.
			game_data.Build(text_asset);
		}else{
			print("[GameData] unknown asset => " + _file_path);
		}
		AssetLoader.Delete(asset_handle);
	}

	/// <summary>
	/// 非同期にデータをロードします
	/// </summary>
	public static void LoadAsyncGameData(DataType _data_type, string _file_path)
	{
		if(sm_inctance == null){ return; }

		GDSBase game_data = GetGameData<GDSBase>(_data_type);
		if(game_data == null){ return; }

		LoadRequestInfo load_info = new LoadRequestInfo();
		load_info.m_file_path		= _file_path;
		load_info.m_game_data	= game_data;

		sm_inctance.m_load_request_queue.Enqueue(load_info);

		// Only one coroutine runs at a time; later requests join the queue, and the running loop
		// picks them up because it checks Count on each pass.
		if(!sm_inctance.m_is_loading)
		{
			sm_inctance.m_is_loading		= true;
			sm_inctance.StartCoroutine(sm_inctance.LoadRequest());
		}
	}

  IEnumerator LoadRequest()
  {
  	while(m_load_request_queue.Count > 0)
  	{
  	  LoadRequestInfo info = m_load_request_queue.Dequeue();

  		int asset_handle = AssetLoader.LoadRequest(info.m_file_path);
  		while(!AssetLoader.IsDone(asset_handle))
  		{
  			// Waits one frame per check until AssetLoader reports the request done.
  			yield return null;
  		}

  		if(!AssetLoader.IsError(asset_handle))
  		{
  			print("[GameData] build => " + info.m_file_path);
  			TextAsset text_asset = AssetLoader.GetAsset<TextAsset>(asset_handle);
  			// A data file that fails to build is logged, and the queue goes on.
  			try
  			{
  				info.m_game_data.Build(text_asset);
  			}
  			catch(System.Exception e)
  			{
  				Debug.LogError(e);
  			}
  		}else{
  			print("[GameData] unknown asset => " + info.m_file_path);
  		}

  		AssetLoader.Delete(asset_handle);
  	}
  	// Cleared only once the queue is empty, so IsLoadingGameData stays true across every queued
  	// file.
  	m_is_loading = false;
  }

  /// <summary>
  /// ゲームデータをロード中かどうか
  /// </summary>
  public static bool IsLoadingGameData { get { return sm_inctance.m_is_loading; } }

  /// ゲームデータ管理のシングルトンインスタンス
  private static GameDataManager sm_inctance = null;

  private bool m_is_loading = false;
  /// <summary>
  /// Sized by DataType.Num, so each enum value before Num indexes one slot.
  /// </summary>
  private GDSBase[] m_game_data_table = new GDSBase[ (int)DataType.Num ];

  private class LoadRequestInfo
  {
	public string m_file_path = string.Empty;
	public GDSBase m_game_data;
  }
  private Queue<LoadRequestInfo> m_load_request_queue = new Queue<LoadRequestInfo>();

} // end of class GameDataManager
