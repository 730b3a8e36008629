/*
 * Holds text strings and noun entries parsed from a script asset, each grouped under a string id
 * and keyed inside the group by a sub id. TEXT_INFO and NOUN_INFO look up the group by the id's
 * GetHashCode, create it on first sight and add the row to its inner Collection. Build clears,
 * parses, then runs Setup on the outer tables and on every group's inner table so all rows become
 * visible in Array. The Search methods go from id hash to group to sub id. They return null when
 * either step misses, or string.Empty for the String variants.
 */
using UnityEngine;

/// <summary>
/// ゲームデータスクリプト テキストデータ
/// </summary>

public class GDSText : GDSBase
{
  public class TextInfo
  {
	/// <summary>
	/// Hash of m_id from string.GetHashCode and the outer table key, so callers of the int
	/// overloads must pass this same hash.
	/// </summary>
	public int						m_id_hash;
	public string					m_id = string.Empty;
	public Collection<Text>			m_text_table = new Collection<Text>();

  } // end of class TextInfo

  public class Text
  {
	public int						m_sub_id;
	public string					m_text		= string.Empty;

  } // end of class Text

  public class NounInfo
  {
	public int						m_id_hash;
	public string					m_id		= string.Empty;
	public Collection<Noun>			m_noun_table	= new Collection<Noun>();

  } // end of class NounInfo

  public class Noun
  {
	public int						m_sub_id;
	public int						m_type1;
	public int						m_type2;
	public int						m_type3;
	public int						m_sort;
	public string					m_text							= string.Empty;
	public string					m_singular_article_definite		= string.Empty;
	public string					m_singular_article_indefinite	= string.Empty;
	public string					m_singular_article_prefix		= string.Empty;
	public string					m_singular_article_form			= string.Empty;
	public string					m_plural_article_definite		= string.Empty;
	public string					m_plural_article_indefinite		= string.Empty;
	public string					m_plural_article_prefix			= string.Empty;
	public string					m_plural_article_form			= string.Empty;

  } // end of class Noun

  public TextInfo SearchTextInfo(string _id) { return SearchTextInfo(_id.GetHashCode()); }
  public TextInfo SearchTextInfo(int _id) { return m_text_info_table.Search(_id); }
  public Text SearchText(string _id) { return SearchText(_id, 0); }
  /// <summary>
  /// A missing group returns null before the sub id is looked at; overloads without a sub id use 0.
  /// </summary>
  public Text SearchText(string _id, int _sub_id) 
  { 
	TextInfo info = SearchTextInfo(_id); 
	return info != null ? info.m_text_table.Search(_sub_id) : null;
  }
  public Text SearchText(int _id, int _sub_id) 
  { 
	TextInfo info = SearchTextInfo(_id); 
	return info != null ? info.m_text_table.Search(_sub_id) : null;
  }
  public string SearchTextString(string _id) { return SearchTextString(_id, 0); }
  public string SearchTextString(int _id) { return SearchTextString(_id, 0); }
  /// <summary>
  /// A missing id or sub id yields string.Empty, never null.
  /// </summary>
  public string SearchTextString(string _id, int _sub_id) { Text text = SearchText(_id, _sub_id); return text != null? text.m_text: string.Empty; }
  public string SearchTextString(int _id, int _sub_id) { Text text = SearchText(_id, _sub_id); return text != null? text.m_text: string.Empty; }
  public NounInfo SearchNounInfo(string _id) { return SearchNounInfo(_id.GetHashCode()); }
  public NounInfo SearchNounInfo(int _id) { return m_noun_info_table.Search(_id); }
  public Noun SearchNoun(string _id) { return SearchNoun(_id, 0); }
  public Noun SearchNoun(string _id, int _sub_id) 
  {
	NounInfo info = SearchNounInfo(_id); 
	return info != null ? info.m_noun_table.Search(_sub_id) : null;
  }
  public Noun SearchNoun(int _id, int _sub_id) 
  {
	NounInfo info = SearchNounInfo(_id);
	return info != null ? info.m_noun_table.Search(_sub_id) : null;
  }

  public override void Build(TextAsset _asset_object)
  {
	m_text_info_table.Clear();
	m_noun_info_table.Clear();
	ScriptInterpreter.Parse(_asset_object.bytes, this, sm_tag_table);
	// The outer Setup must run first, because the loop reads Array, which holds only set-up
	// groups; each group's rows stay hidden from its Array until its own Setup.
	m_text_info_table.Setup();
	foreach(var e in m_text_info_table.Array) e.m_text_table.Setup();
	m_noun_info_table.Setup();
	foreach(var e in m_noun_info_table.Array) e.m_noun_table.Setup();
  }

  public override void Clear()
  {
	m_text_info_table.Clear();
	m_noun_info_table.Clear();
  }

  static private ScriptInterpreter.Result TEXT_DATA(object _param, ScriptArg[] _args)
  {
	// テキストデータ
	return ScriptInterpreter.Result.Success;
  }
  static private ScriptInterpreter.Result TEXT_INFO_BEGIN(object _param, ScriptArg[] _args)
  {
	// テキスト情報
	return ScriptInterpreter.Result.Success;
  }
  static private ScriptInterpreter.Result TEXT_INFO(object _param, ScriptArg[] _args)
  {
	// Arguments are the id string, the sub id and the text; fewer than three returns Failure.
	if(_args.Length < 3)
	{
	  return(ScriptInterpreter.Result.Failure);
	}
	GDSText game_data = (GDSText)_param;

	string	id					= _args[0].StringValue;
	int		id_hash				= id.GetHashCode();
	int		sub_id				= _args[1].IntValue;
	string	text				= _args[2].StringValue;

	Text info = new Text();
	info.m_sub_id				= sub_id;
	info.m_text					= text;

	// Search works mid-parse because it reads the hashtable, which Add fills at once; only Array
	// waits for Setup.
	TextInfo ti = game_data.m_text_info_table.Search(id_hash);
	if(ti != null)
	{
	  // A repeated pair of id and sub id throws from the inner hashtable's Add.
	  ti.m_text_table.Add(sub_id, info);
	}
	else
	{
	  ti = new TextInfo();
	  ti.m_id						= id;
	  ti.m_id_hash					= id_hash;
	  ti.m_text_table.Add(sub_id, info);
	  game_data.m_text_info_table.Add(id_hash, ti);
	}

	return ScriptInterpreter.Result.Success;
  }
  static private ScriptInterpreter.Result TEXT_INFO_END(object _param, ScriptArg[] _args)
  {
	// テキスト情報終端
	return ScriptInterpreter.Result.Success;
  }

  static private ScriptInterpreter.Result NOUN_INFO_BEGIN(object _param, ScriptArg[] _args)
  {
	// 名詞情報開始
	return ScriptInterpreter.Result.Success;
  }
  static private ScriptInterpreter.Result NOUN_INFO(object _param, ScriptArg[] _args)
  {
	// Fourteen arguments: id, sub id, eight article strings at indices 2 to 9, then three type
	// ints and a sort key at 10 to 13.
	if (_args.Length < 14)
	{
	  return (ScriptInterpreter.Result.Failure);
	}
	GDSText game_data = (GDSText)_param;

	string id		= _args[0].StringValue;
	int id_hash		= id.GetHashCode();
	int sub_id		= _args[1].IntValue;

	Noun info   = new Noun();
	info.m_sub_id = sub_id;
	// m_text and m_singular_article_form both take argument 5.
	info.m_text = _args[5].StringValue;
	info.m_singular_article_definite	= _args[2].StringValue;
	info.m_singular_article_indefinite	= _args[3].StringValue;
	info.m_singular_article_prefix		= _args[4].StringValue;
	info.m_singular_article_form		= _args[5].StringValue;
	info.m_plural_article_definite		= _args[6].StringValue;
	info.m_plural_article_indefinite	= _args[7].StringValue;
	info.m_plural_article_prefix		= _args[8].StringValue;
	info.m_plural_article_form			= _args[9].StringValue;
	
	info.m_type1		= _args[10].IntValue;
	info.m_type2		= _args[11].IntValue;
	info.m_type3		= _args[12].IntValue;
	info.m_sort			= _args[13].IntValue;
	
	// Rows sharing an id are gathered into one group, created and registered under the id hash the
	// first time that id appears.
	NounInfo noun_info = game_data.m_noun_info_table.Search(id_hash);
	if(noun_info != null)
	{
	  noun_info.m_noun_table.Add(sub_id, info);
	}
	else
	{
	  noun_info = new NounInfo();
	  noun_info.m_id						= id;
	  noun_info.m_id_hash					= id_hash;
	  noun_info.m_noun_table.Add(sub_id, info);
	  game_data.m_noun_info_table.Add(id_hash, noun_info);
	}
	return ScriptInterpreter.Result.Success;
  }
  static private ScriptInterpreter.Result NOUN_INFO_END(object _param, ScriptArg[] _args)
  {
	// 名詞情報終了
	return ScriptInterpreter.Result.Success;
  }

  /// <summary>
  /// The tags the interpreter matches by name.
  /// </summary>
  static readonly ScriptInterpreter.Tag[] sm_tag_table = new ScriptInterpreter.Tag[]
  {
	new ScriptInterpreter.Tag(TEXT_DATA),
	// テキスト
	new ScriptInterpreter.Tag(TEXT_INFO_BEGIN),
	new ScriptInterpreter.Tag(TEXT_INFO),
	new ScriptInterpreter.Tag(TEXT_INFO_END),
	// 名詞
	new ScriptInterpreter.Tag( NOUN_INFO_BEGIN ),
	new ScriptInterpreter.Tag( NOUN_INFO ),
	new ScriptInterpreter.Tag( NOUN_INFO_END ),
  };

  private Collection<TextInfo> m_text_info_table	= new Collection<TextInfo>();
  private Collection<NounInfo> m_noun_info_table	= new Collection<NounInfo>();

}
