/*
 * Turns a text script of material animation commands into a MaterialAnime object.
 * ScriptInterpreter.Parse reads the text and calls the handler in the tag table that matches each
 * command, passing one shared WorkParam between them. The nesting is built from the bottom up. SET
 * lines add frames to a pending list, EDATA moves those frames into the last DATA block, and
 * EANIME moves the pending DATA blocks into the last ANIME entry. The result is written to the
 * target only when ScriptInterpreter.Parse returns true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MaterialAnimeParser : MonoBehaviour
{
	// 作業用クラス
	private class WorkParam
	{
		// オブジェクトデータ
		public List<MaterialAnime.ObjectData> m_object_data_list = new List<MaterialAnime.ObjectData>();
		// アニメデータ
		public List<MaterialAnime.AnimeData> m_anime_data_list = new List<MaterialAnime.AnimeData>();
		// フレームデータ
		public List<MaterialAnime.FrameData> m_frame_data_list = new List<MaterialAnime.FrameData>();

		// モーション名
		public string m_motion_name = "stand";
		// フレーム単位時間
		public float m_step_time = 1f;

		// モデルマテリアルアニメに結果を入れる
		public void SetResult( MaterialAnime _material_anime )
		{
			// Only the object list is copied here. Anime blocks and frames reach the result only
			// after EANIME or EDATA has moved them into their owner, so a block left open at the
			// end of the script is dropped.
			MaterialAnime.ObjectData[] oa = new MaterialAnime.ObjectData[m_object_data_list.Count];
			m_object_data_list.CopyTo( oa );
			_material_anime.ObjectList = oa;
			_material_anime.MotionName = m_motion_name;
			_material_anime.StepTime = m_step_time;
		}
	}

	//============================================================
	//		スクリプト解析
	//============================================================

	// 命令テーブル
	static ScriptInterpreter.Tag[] m_anime_tag_table = 
	{
		new ScriptInterpreter.Tag( "MOTION", MOTION_NAME ),
		new ScriptInterpreter.Tag( "STEP", STEP_TIME ),
		new ScriptInterpreter.Tag( "ANIME", ANIME_BEGIN ),
		new ScriptInterpreter.Tag( "EANIME", ANIME_END ),
		new ScriptInterpreter.Tag( "DATA", DATA_BEGIN ),
		new ScriptInterpreter.Tag( "EDATA", DATA_END ),
		new ScriptInterpreter.Tag( "SET", DATA ),
	};

	// ---------------------------------------
	// パース
	// ---------------------------------------
	public static bool Parse( string _anime_text, MaterialAnime _material_anime )
	{
		// 作業用クラス作成
		WorkParam w = new WorkParam();
		// パース
		if ( ScriptInterpreter.Parse( _anime_text, w, m_anime_tag_table ) == false )
			return false;
		// 結果を受け取る
		w.SetResult( _material_anime );

		// If the interpreter fails, the method returns before SetResult, so the target
		// MaterialAnime is not touched.
		return true;
	}

	// ---------------------------------------
	// モーション名
	// MOTION モーション名
	// ---------------------------------------
	private static ScriptInterpreter.Result MOTION_NAME( object _param, ScriptArg[] _args )
	{
		// Any arguments after the first are ignored. If the script has no MOTION line, the name
		// stays at the default "stand".
		if ( _args.Length < 1 )
			return ScriptInterpreter.Result.Failure;

		WorkParam w = (WorkParam)_param;
		w.m_motion_name = _args[0].StringValue;

		return ScriptInterpreter.Result.Success;
	}

	// ---------------------------------------
	// フレーム時間
	// STEP 時間(f)
	// ---------------------------------------
	private static ScriptInterpreter.Result STEP_TIME( object _param, ScriptArg[] _args )
	{
		if ( _args.Length < 1 )
			return ScriptInterpreter.Result.Failure;

		WorkParam w = (WorkParam)_param;
		// If the script has no STEP line, the step time stays at 1.
		w.m_step_time = _args[0].FloatValue;

		return ScriptInterpreter.Result.Success;
	}

	// ---------------------------------------
	// アニメ開始
	// ANIME オブジェクト名 マテリアル名
	// ---------------------------------------
	private static ScriptInterpreter.Result ANIME_BEGIN( object _param, ScriptArg[] _args )
	{
		// With one argument, that argument is the material name and the object name is left empty.
		// For example, "ANIME skin" gives object "" and material "skin", while "ANIME body skin"
		// gives object "body" and material "skin".
		if ( _args.Length < 1 )
			return ScriptInterpreter.Result.Failure;

		WorkParam w = (WorkParam)_param;

		MaterialAnime.ObjectData od = new MaterialAnime.ObjectData();
		// オブジェクト名は省略可能
		if ( _args.Length < 2 )
		{
			od.m_object_name = string.Empty;
			od.m_material_name = _args[0].StringValue;
		}
		else
		{
			od.m_object_name = _args[0].StringValue;
			od.m_material_name = _args[1].StringValue;
		}

		// The new entry becomes the last in the list, and the next EANIME fills that entry.
		w.m_object_data_list.Add( od );

		return ScriptInterpreter.Result.Success;
	}

	// ---------------------------------------
	// アニメ終了
	// EANIME
	// ---------------------------------------
	private static ScriptInterpreter.Result ANIME_END( object _param, ScriptArg[] _args )
	{
		WorkParam w = (WorkParam)_param;
		// アニメ宣言が未登録
		if ( w.m_object_data_list.Count == 0 )
			return ScriptInterpreter.Result.Failure;

		// 末尾のオブジェクトデータ取得
		MaterialAnime.ObjectData cur_data = w.m_object_data_list[w.m_object_data_list.Count-1];
		// Every DATA block added since the previous EANIME is given to this object, including
		// blocks that appeared before its ANIME line. If there were none, the object gets an empty
		// array.
		cur_data.m_anime_data_list = new MaterialAnime.AnimeData[w.m_anime_data_list.Count];
		// アニメデータ領域の確保に失敗
		if ( cur_data.m_anime_data_list == null )
			return ScriptInterpreter.Result.Failure;
		w.m_anime_data_list.CopyTo( cur_data.m_anime_data_list );
		// Clearing the list stops these blocks from also being attached to the next object.
		w.m_anime_data_list.Clear();

		return ScriptInterpreter.Result.Success;
	}

	// ---------------------------------------
	// データ開始
	// DATA タイプ
	// DATA タイプ int
	// ---------------------------------------
	private static ScriptInterpreter.Result DATA_BEGIN( object _param, ScriptArg[] _args )
	{
		if ( _args.Length < 1 )
			return ScriptInterpreter.Result.Failure;
		WorkParam w = (WorkParam)_param;

		MaterialAnime.AnimeData ad = new MaterialAnime.AnimeData();
		// The type name sets the AnimeType and how many values each SET line must supply. The TEXP
		// and TEXS types also need an integer second argument stored as m_proj_idx. For example,
		// "DATA TEXP_UV 0" gives TexUVOfs, projection index 0, and two values per frame.
		switch ( _args[0].StringValue )
		{
		case "ALPHA":	// 不透明度変更
			ad.m_type = MaterialAnime.AnimeType.Alpha;
			ad.m_value_num = 1;
			break;

		case "COLOR":	// 色変更
			ad.m_type = MaterialAnime.AnimeType.Color;
			ad.m_value_num = 3;
			break;

		case "TEXP_UV":	// テクスチャ位置UV変更
			if ( _args.Length < 2 ) return ScriptInterpreter.Result.Failure;
			ad.m_type = MaterialAnime.AnimeType.TexUVOfs;
			ad.m_proj_idx = _args[1].IntValue;
			ad.m_value_num = 2;
			break;

		case "TEXP_U":	// テクスチャ位置U変更
			if ( _args.Length < 2 ) return ScriptInterpreter.Result.Failure;
			ad.m_type = MaterialAnime.AnimeType.TexUOfs;
			ad.m_proj_idx = _args[1].IntValue;
			ad.m_value_num = 1;
			break;

		case "TEXP_V":	// テクスチャ位置V変更
			if ( _args.Length < 2 ) return ScriptInterpreter.Result.Failure;
			ad.m_type = MaterialAnime.AnimeType.TexVOfs;
			ad.m_proj_idx = _args[1].IntValue;
			ad.m_value_num = 1;
			break;

		case "TEXS_UV":	// テクスチャサイズ変更
			if ( _args.Length < 2 ) return ScriptInterpreter.Result.Failure;
			ad.m_type = MaterialAnime.AnimeType.TexUVScl;
			ad.m_proj_idx = _args[1].IntValue;
			ad.m_value_num = 2;
			break;

		case "TEXS_U":	// テクスチャサイズU変更
			if ( _args.Length < 2 ) return ScriptInterpreter.Result.Failure;
			ad.m_type = MaterialAnime.AnimeType.TexUScl;
			ad.m_proj_idx = _args[1].IntValue;
			ad.m_value_num = 1;
			break;

		case "TEXS_V":	// テクスチャサイズV変更
			if ( _args.Length < 2 ) return ScriptInterpreter.Result.Failure;
			ad.m_type = MaterialAnime.AnimeType.TexVScl;
			ad.m_proj_idx = _args[1].IntValue;
			ad.m_value_num = 1;
			break;

		// 正しくないタイプ名
		default:
			return ScriptInterpreter.Result.Failure;
		}
		
		// Because this block is now last, the SET lines that follow read its m_value_num, and the
		// next EDATA attaches their frames to it.
		w.m_anime_data_list.Add( ad );

		return ScriptInterpreter.Result.Success;
	}

	// ---------------------------------------
	// データ終了
	// EDATA
	// ---------------------------------------
	private static ScriptInterpreter.Result DATA_END( object _param, ScriptArg[] _args )
	{
		WorkParam w = (WorkParam)_param;
		// EDATA with no open DATA block fails.
		if ( w.m_anime_data_list.Count == 0 )
			return ScriptInterpreter.Result.Failure;

		// 末尾のアニメデータ取得
		MaterialAnime.AnimeData cur_data = w.m_anime_data_list[w.m_anime_data_list.Count-1];
		// Moves the pending frames into the last DATA block and clears the list. A block with no
		// SET lines gets an empty frame array.
		cur_data.m_frame_list = new MaterialAnime.FrameData[w.m_frame_data_list.Count];
		if ( cur_data.m_frame_list == null )
			return ScriptInterpreter.Result.Failure;
		w.m_frame_data_list.CopyTo( cur_data.m_frame_list );
		w.m_frame_data_list.Clear();

		return ScriptInterpreter.Result.Success;
	}

	// ---------------------------------------
	// データ
	// SET フレーム 値...
	// ---------------------------------------
	private static ScriptInterpreter.Result DATA( object _param, ScriptArg[] _args )
	{
		// At least a frame number and one value are needed before the block's own count is
		// checked.
		if ( _args.Length < 2 )
			return ScriptInterpreter.Result.Failure;

		WorkParam w = (WorkParam)_param;
		if ( w.m_anime_data_list.Count == 0 )
			return ScriptInterpreter.Result.Failure;

		// 末尾のアニメタイプを参照
		MaterialAnime.AnimeData a = w.m_anime_data_list[w.m_anime_data_list.Count-1];
		// The arguments must cover the frame plus m_value_num values. For a COLOR block (three
		// values), "SET 10 1 0.5 0" passes with four arguments, and any arguments beyond that are
		// ignored.
		if ( _args.Length < a.m_value_num + 1 )
			return ScriptInterpreter.Result.Failure;
		MaterialAnime.FrameData f = new MaterialAnime.FrameData();
		// The frame number is read as a float, so it can be fractional.
		f.m_frame = _args[0].FloatValue;
		f.m_value = new float[a.m_value_num];
		// 領域の確保に失敗
		if ( f.m_value == null )
			return ScriptInterpreter.Result.Failure;

		// 値数分
		for ( int i = 0 ; i < a.m_value_num ; i++ )
			f.m_value[i] = _args[i+1].FloatValue;

		// The frame stays pending until EDATA. Frames added after the last EDATA never reach the
		// result.
		w.m_frame_data_list.Add( f );

		return ScriptInterpreter.Result.Success;
	}
}
