/*
 * Holds lyric display entries and song-number timing entries parsed from a script asset. Build
 * clears both tables and passes this object to ScriptInterpreter.Parse with the static tag
 * handlers. It then runs Setup so the parsed rows become indexable. LYRIC_INFO and SONG_NO_INFO
 * each read their arguments into a new record and add it under the next value of a shared counter;
 * the BEGIN and END handlers only return success.
 */
using UnityEngine;

/// <summary>
/// ゲームデータスクリプト 楽曲歌詞データ
/// </summary>
public class GDSLyric : GDSBase
{
  public class LyricInfo
  {
	public float	m_time;		// 歌詞を表示する時間.
	public int		m_spr_id;	// 差し替える画像ID.

  } // end of class LyricInfo

  public class SongNoInfo
  {
	public float	m_time_p;		// タイミングから表示するまでの時間.
	public float	m_time_k;		// 非表示にするまでの時間.
	public int		m_no;			// テーブルの番号.
	public bool		m_actv;			// 終点エフェクトを出すかどうか.

  } // end of class SongNoInfo

  /// <summary>
  /// Indexes by position in the set-up array, not by the counter key the row was added under; an
  /// index outside the array throws.
  /// </summary>
  public LyricInfo GetLyricInfo(int _idx) { return m_lyric_info_table.Array[_idx]; }
  public SongNoInfo GetSongNoInfo(int _idx) { return m_song_no_info_table.Array[_idx]; }

  public override void Build(TextAsset _asset_object)
  {
	Clear( );

	// The handlers receive this object as their parameter and cast it back to GDSLyric to reach
	// the private tables.
	ScriptInterpreter.Parse(_asset_object.bytes, this, sm_tag_table);

	m_lyric_info_table.Setup();
	m_song_no_info_table.Setup();
  }

  public override void Clear()
  {
	m_lyric_info_table.Clear();
	m_song_no_info_table.Clear();
  }

  static private ScriptInterpreter.Result LYRIC_INFO_BEGIN(object _param, ScriptArg[] _args)
  {
	// 歌詞情報
	return ScriptInterpreter.Result.Success;
  }
  static private ScriptInterpreter.Result LYRIC_INFO(object _param, ScriptArg[] _args)
  {
	// Needs at least two arguments, time as a float and then a sprite id as an int; fewer makes
	// the handler return Failure.
	if(_args.Length < 2)
	{
	  // データ数が足りない.
	  return(ScriptInterpreter.Result.Failure);
	}

	GDSLyric game_data = (GDSLyric)_param;
	float time = _args[0].FloatValue;
	int spr_id = _args[1].IntValue;

	LyricInfo lyric_info = new LyricInfo();

	lyric_info.m_time	 = time;
	lyric_info.m_spr_id	 = spr_id;

	// m_count is shared with SONG_NO_INFO and is never reset by Clear, so keys stay unique across
	// both tables and across rebuilds.
	game_data.m_lyric_info_table.Add(game_data.m_count++, lyric_info);

	return ScriptInterpreter.Result.Success;
  }
  static private ScriptInterpreter.Result LYRIC_INFO_END(object _param, ScriptArg[] _args)
  {
	// 歌詞情報終了
	return ScriptInterpreter.Result.Success;
  }

  static private ScriptInterpreter.Result SONG_NO_INFO_BEGIN(object _param, ScriptArg[] _args)
  {
	// 楽曲情報
	return ScriptInterpreter.Result.Success;
  }

  static private ScriptInterpreter.Result SONG_NO_INFO(object _param, ScriptArg[] _args)
  {
	// Needs four arguments in order: show time, hide time, table number and end-effect flag; fewer
	// makes the handler return Failure.
	if(_args.Length < 4)
	{
	  // データ数が足りない.
	  return(ScriptInterpreter.Result.Failure);
	}

	GDSLyric game_data = (GDSLyric)_param;

	float time_p = _args[0].FloatValue;
	float time_k = _args[1].FloatValue;
	int no		 = _args[2].IntValue;
	bool actv	 = _args[3].BoolValue;

	SongNoInfo song_no_info = new SongNoInfo();

	song_no_info.m_time_p = time_p;
	song_no_info.m_time_k = time_k;
	song_no_info.m_no	  = no;
	song_no_info.m_actv	  = actv;

	game_data.m_song_no_info_table.Add(game_data.m_count++, song_no_info);

	return ScriptInterpreter.Result.Success;
  }
  static private ScriptInterpreter.Result SONG_NO_INFO_END(object _param, ScriptArg[] _args)
  {
	// 楽曲情報終了
	return ScriptInterpreter.Result.Success;
  }

  // スクリプトタグ
  static readonly ScriptInterpreter.Tag[] sm_tag_table = new ScriptInterpreter.Tag[]
  {
	// 曲データ
	new ScriptInterpreter.Tag( LYRIC_INFO_BEGIN ),
	new ScriptInterpreter.Tag( LYRIC_INFO ),
	new ScriptInterpreter.Tag( LYRIC_INFO_END ),

	// 再生タイミング
	new ScriptInterpreter.Tag( SONG_NO_INFO_BEGIN ),
	new ScriptInterpreter.Tag( SONG_NO_INFO ),
	new ScriptInterpreter.Tag( SONG_NO_INFO_END ),
  };

  /// <summary>
  /// Incremented by both row handlers; it only supplies unique hashtable keys, as the getters read
  /// by position.
  /// </summary>
  private int m_count = 0;

  private Collection<LyricInfo> m_lyric_info_table	 = new Collection<LyricInfo>();
  private Collection<SongNoInfo> m_song_no_info_table = new Collection<SongNoInfo>();
}
