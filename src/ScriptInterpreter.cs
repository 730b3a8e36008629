/*
 * Runs scripts by sending each command to a registered tag function, and reads them from either
 * text or binary input. Text scripts are split into lines and stripped of // comments. Each line
 * is cut into arguments on spaces, tabs, commas and semicolons, with quoted runs kept whole, and
 * each argument is typed as int, float or string. Binary scripts are read as a header, aligned
 * records of a tag id and typed 4-byte values, and a text block that holds the string arguments.
 * Both Parse overloads build a lookup from the given Tag table and call each matching function in
 * script order, passing the caller's _param and the converted ScriptArg array.
 */
using System;                       // System.String
using System.Text;                  // System.Text.Encoding
using System.Collections;           // System.Collections.Hashtable
using System.Collections.Generic;   // System.Collections.Generic.List

public class ScriptInterpreter
{
	// Script interpreter result type.
	public enum Result
	{
		Success,
		Failure,
	}

	// Script interpreter tag function define.
	public delegate Result TagFunc( object _param , ScriptArg[] _args );

	// Script interpreter tag struct define.
	public class Tag
	{
		/// <summary>
		/// Key for text scripts: the string hash of m_name, compared with the hash of the first
		/// word on each line.
		/// </summary>
		public int			m_hash;
		/// <summary>
		/// Key for binary scripts: the bitwise complement of CRC.CRC32 of m_name, compared with
		/// each record's m_tag_id.
		/// </summary>
		public uint			m_crc;
		public TagFunc		m_func;
		public string		m_name = "";

		// Constructor.
		public Tag( TagFunc _func )
		{
			// The tag name is the delegate's method name, so a script must spell the tag exactly
			// as the method is named.
			m_name	= _func.Method.Name;
			m_hash	= m_name.GetHashCode();
			m_crc	= ~CRC.CRC32( m_name );
			m_func	= _func;
		}

		// Constructor.
		public Tag( string _name , TagFunc _func )
		{
			m_name	= _name;
			m_hash	= m_name.GetHashCode();
			m_crc	= ~CRC.CRC32( m_name );
			m_func	= _func;
		}
	}

	// Line code.
	static readonly string[] m_line_code = { "\r\n" , "\n" , "\r" };
	/// <summary>
	/// Several separators in a row count as one, because every split on them drops empty entries.
	/// </summary>
	static readonly char[] m_spacer = { ' ' , '\t' , ',' , ';' };

	// Work list for parse.
	static List<string> m_work_list = new List<string>();

	// Calculate align addresss.
	static int CalcAlign( int _val , int _alg )
	{
		// Rounds _val up to a multiple of 2 to the power _alg. With _alg 2 the mask is 3, so 13
		// becomes 16; with _alg 4 the mask is 15, so 17 becomes 32.
		int mask = ( 1 << _alg ) - 1;
		return ( _val + mask ) & ~mask;
	}

	// Convert to byte[] to string.
	static string BytesToString( byte[] _bytes , int _idx )
	{
		int index = _idx;
		// Scans to the first zero byte or the end of the array, so strings in the text block are
		// read as zero-terminated UTF-8.
		while( index < _bytes.Length && _bytes[index] != 0 ) { ++index; }
		return Encoding.UTF8.GetString( _bytes , _idx , index - _idx );
	}

	// Header of text to binary converted file.
	struct TagParamBinHeader
	{
		public int	m_record_count;				// Number of records.
		public int	m_text_data_file_offset;	// File offset of text data.
		public int	m_text_data_total_size;		// Total size of text data.
		public int	m_text_data_node_count;		// Number of text nodes.
	}

	// Record of text to binary converted file.
	struct TagParamBinRecode
	{
		public struct Header
		{
			public uint		m_tag_id;			// Tag id as CRC32.
			public byte		m_param_count;		// Parameter count.
		}

		public struct ParamType
		{
			public const int	TypeString	= 0;
			public const int	TypeInt		= 1;
			public const int	TypeFloat	= 2;

			/// <summary>
			/// Each byte packs four 2-bit type ids, with the lowest bits holding the first one.
			/// </summary>
			public byte[]	m_type_id;

			public int GetTypeId( int _idx )
			{
				if( m_type_id == null ){ return -1; }
				int byte_idx = _idx / 4;
				int slot = _idx % 4;
				if( byte_idx >= m_type_id.Length ){ return -1; }
				// For parameter 5, byte 1 is read and shifted right by 2, which gives bits 2 and
				// 3. A missing array or an index past the bytes returns -1.
				return ( m_type_id[byte_idx] >> ( slot * 2 ) ) & 0x03;
			}
		}

		[System.Runtime.InteropServices.StructLayout( System.Runtime.InteropServices.LayoutKind.Explicit )]
		public struct ParamValue
		{
			/// <summary>
			/// The three fields share the same 4 bytes, so the raw uint read from the file is read
			/// back as an int or a float according to the parameter's type id.
			/// </summary>
			[System.Runtime.InteropServices.FieldOffset(0)]
			public int		m_int_val;
			[System.Runtime.InteropServices.FieldOffset(0)]
			public uint		m_uint_val;
			[System.Runtime.InteropServices.FieldOffset(0)]
			public float	m_flt_val;
		}

		public Header		m_header;			// Header.
		public ParamType	m_param_types;		// Parameter type and string.
		public ParamValue[]	m_param_values;		// Parameter value and output offset address.
	}

	// Text of binary converted file.
	struct TagParamBinText
	{
		public byte[]	m_char;
	}

	// Header of debug file.
	struct TagParamBinDebug
	{
		public struct Header
		{
			public int	m_total_size;
			public int	m_node_count;
			public int	m_text_offset;
			public int	m_total_text_size;
		}
		public struct Node
		{
			public uint		m_tag_id_crc;
			public int		m_text_offset;
		}
		public struct Text
		{
			public byte[]	m_char;
		}
		public Header	m_header;
		public Node[]	m_node;
		public Text		m_text;
	}

	// Parse binary script data.
	// Returns the offset after the parsed data.
	static int ParseText2Bin( byte[] _bytes , int _idx , out TagParamBinHeader _header , out TagParamBinRecode[] _recodes , out TagParamBinText _text )
	{
		int idx = _idx;

		//------------------------------
		// Parse header.
		//------------------------------
		TagParamBinHeader header = new TagParamBinHeader();
		// All fields are little-endian. The four header ints take 16 bytes, and the records start
		// at the next 16-byte boundary.
		header.m_record_count = BitConverterEx.ToInt32( _bytes , idx , BitConverterEx.Endian.LITTLE ); idx += 4;
		header.m_text_data_file_offset = BitConverterEx.ToInt32( _bytes , idx , BitConverterEx.Endian.LITTLE ); idx += 4;
		header.m_text_data_total_size = BitConverterEx.ToInt32( _bytes , idx , BitConverterEx.Endian.LITTLE ); idx += 4;
		header.m_text_data_node_count = BitConverterEx.ToInt32( _bytes , idx , BitConverterEx.Endian.LITTLE ); idx += 4;
		idx = CalcAlign( idx , 4 );

		//------------------------------
		// Parse record.
		//------------------------------
		TagParamBinRecode[] recodes = new TagParamBinRecode[header.m_record_count];
		for( int i=0 ; i<header.m_record_count ; ++i )
		{
			TagParamBinRecode	recode = new TagParamBinRecode();
			recode.m_header.m_tag_id = BitConverterEx.ToUInt32( _bytes , idx , BitConverterEx.Endian.LITTLE ); idx += 4;
			recode.m_header.m_param_count = _bytes[idx]; idx += 1;
			// One type byte covers four parameters, rounded up: 5 parameters need 2 bytes, and 0
			// parameters need none.
			int type_bytes = recode.m_header.m_param_count != 0 ? (int)Math.Ceiling( recode.m_header.m_param_count / 4.0 ) : 0;
			recode.m_param_types.m_type_id = new byte[type_bytes];
			Array.Copy( _bytes , idx , recode.m_param_types.m_type_id , 0 , type_bytes ); idx += type_bytes;
			// Take a record that starts aligned and has 5 parameters. The 4-byte id, 1 count byte
			// and 2 type bytes end at 7, which is padded here to 8; the five values then end at
			// 28.
			idx = CalcAlign( idx , 2 ); // Align 4 bytes.
			recode.m_param_values = new TagParamBinRecode.ParamValue[recode.m_header.m_param_count];
			for( int j=0 ; j<recode.m_header.m_param_count ; ++j )
			{
				recode.m_param_values[j].m_uint_val = BitConverterEx.ToUInt32( _bytes , idx , BitConverterEx.Endian.LITTLE ); idx += 4;
			}
			idx = CalcAlign( idx , 2 ); // Align 4 bytes.
			recodes[i] = recode;
		}
		idx = CalcAlign( idx , 4 ); // Align 16 bytes.

		//------------------------------
		// Parse text.
		//------------------------------
		TagParamBinText	text = new TagParamBinText();
		// The text block follows the records, and each string parameter holds a byte offset into
		// it.
		text.m_char = new byte[header.m_text_data_total_size];
		Array.Copy( _bytes , idx , text.m_char , 0 , text.m_char.Length ); idx += header.m_text_data_total_size;
		idx = CalcAlign( idx , 4 ); // Align 16 bytes.

		_header   = header;
		_recodes  = recodes;
		_text     = text;

		// The returned offset lies past the padded text block.
		return idx;
	}

	// Parse binary debug data.
	// Returns the offset after the parsed data.
	static int ParseText2BinDebug( byte[] _bytes , int _idx , out TagParamBinDebug _debug )
	{
		int idx = _idx;
		TagParamBinDebug	debug = new TagParamBinDebug();

		//------------------------------
		// Parse header.
		//------------------------------
		debug.m_header.m_total_size = BitConverterEx.ToInt32( _bytes , idx , BitConverterEx.Endian.LITTLE ); idx += 4;
		debug.m_header.m_node_count = BitConverterEx.ToInt32( _bytes , idx , BitConverterEx.Endian.LITTLE ); idx += 4;
		debug.m_header.m_text_offset = BitConverterEx.ToInt32( _bytes , idx , BitConverterEx.Endian.LITTLE ); idx += 4;
		debug.m_header.m_total_text_size = BitConverterEx.ToInt32( _bytes , idx , BitConverterEx.Endian.LITTLE ); idx += 4;
		// Each node is 8 bytes: a CRC tag id and an offset into the text. Unlike ParseText2Bin, no
		// alignment follows the four header ints.
		debug.m_node = new TagParamBinDebug.Node[debug.m_header.m_node_count];
		for( int i=0 ; i<debug.m_header.m_node_count ; ++i )
		{
			debug.m_node[i].m_tag_id_crc = BitConverterEx.ToUInt32( _bytes , idx , BitConverterEx.Endian.LITTLE ); idx += 4;
			debug.m_node[i].m_text_offset = BitConverterEx.ToInt32( _bytes , idx , BitConverterEx.Endian.LITTLE ); idx += 4;
		}
		idx = CalcAlign( idx , 4 ); // Align 16 bytes.

		//------------------------------
		// Parse text.
		//------------------------------
		debug.m_text = new TagParamBinDebug.Text();
		debug.m_text.m_char = new byte[debug.m_header.m_total_text_size];
		// No padding is added after the text, so the returned offset ends exactly after its last
		// byte.
		Array.Copy( _bytes , idx , debug.m_text.m_char , 0 , debug.m_text.m_char.Length ); idx += debug.m_header.m_total_text_size;

		_debug  = debug;

		return idx;
	}

	// Convert record to array of script argument.
	static ScriptArg[] RecodeToScriptArgs( ref TagParamBinRecode _recode , ref TagParamBinText _text )
	{
		ScriptArg[] ret = new ScriptArg[_recode.m_header.m_param_count];
		if( ret == null ){ return null; }
		for( int i=0 ; i<_recode.m_header.m_param_count ; ++i )
		{
			ScriptArg script_arg = null;
			// Any other type id, such as 3 or the -1 returned for a missing type byte, leaves this
			// argument null.
			switch( _recode.m_param_types.GetTypeId(i) )
			{
			case TagParamBinRecode.ParamType.TypeString:
				// The all-ones value marks an empty string in place of an offset into the text
				// block.
				if( _recode.m_param_values[i].m_uint_val == 0xFFFFFFFF )
				{
					// It is empty.
					script_arg = new ScriptArg( string.Empty );
				}
				else
				{
					script_arg = new ScriptArg( BytesToString( _text.m_char , _recode.m_param_values[i].m_int_val ) );
				}
				break;
			case TagParamBinRecode.ParamType.TypeInt:
				script_arg = new ScriptArg( _recode.m_param_values[i].m_int_val );
				break;
			case TagParamBinRecode.ParamType.TypeFloat:
				script_arg = new ScriptArg( _recode.m_param_values[i].m_flt_val );
				break;
			}
			ret[i] = script_arg;
		}
		return ret;
	}

	// Parse binary data with table and param.
	public static bool Parse( byte[] _data , object _param , Tag[] _tag_table )
	{
		// Returns false only for null input. Tag errors are logged and do not stop the run, so a
		// true result does not mean every record ran.
		if( _data == null || _tag_table == null ){ return false; }

		// Convert array to hasmap.
		Hashtable crc32_tag_table = new Hashtable();
		foreach( Tag v in _tag_table )
		{
			// Hashtable.Add throws when a key is already present, so two tags whose names give the
			// same CRC cannot share one table.
			crc32_tag_table.Add( v.m_crc , v );
		}
		

		// Load binary data.
		int load_size = 0;
		TagParamBinHeader	header;
		TagParamBinRecode[]	recode;
		TagParamBinText		text;
		{
			// The binary data must begin with the header at offset 0.
			load_size = ParseText2Bin( _data , load_size , out header , out recode , out text );
		}

		for( int i=0 ; i<recode.Length ; ++i )
		{
			Tag tag = (Tag)crc32_tag_table[recode[i].m_header.m_tag_id];
			if( tag == null )
			{
				// Complementing the id again gives CRC.CRC32 of the unknown name, which can be
				// compared with the checksum of a known name.
				UnityEngine.Debug.LogError( "Tag Error >> " + ~recode[i].m_header.m_tag_id );
			}
			else
			{
				ScriptArg[] script_args = RecodeToScriptArgs( ref recode[i] , ref text );
				if( tag.m_func( _param , script_args ) != Result.Success )
				{
					UnityEngine.Debug.LogError( "Tag Error >> " + tag.m_name );
				}
			}
		}

		return true;
	}

	/////////////////////////////////////////////////////////////////////////////////////////////
	// パース.
	/////////////////////////////////////////////////////////////////////////////////////////////

	// Parse script text with table and param.
	// The _tag_table is the list that is be able to use.
	// The _param i a parameter as a argument of _tag_table function.
	public static bool Parse( string _str , object _param , Tag[] _tag_table )
	{
		// Unlike the binary overload, a failing tag function stops the run and returns false,
		// while an unknown tag is only logged and skipped.
		if( _str == null || _tag_table == null ){ return false; }
		Hashtable hash_table = new Hashtable();
		foreach( Tag v in _tag_table )
		{
			// Keys are string.GetHashCode values, so Add throws if two tag names give the same
			// hash.
			hash_table.Add( v.m_hash , v );
		}

		// "\r\n" comes first in the list so that a Windows line break splits once; blank lines are
		// dropped.
		string[] lines = _str.Split( m_line_code , StringSplitOptions.RemoveEmptyEntries );
		foreach( string v in lines )
		{
			// 1行から文字列を取り出したものを、空白・カンマなどで区切りました（_argsの要素）.
			string[] args_str = LineToArgsString( v );
			if( args_str == null ){ continue; }
			// A line that is empty once its comment is removed yields no arguments and is skipped.
			if( args_str.Length == 0 ){ continue; }

			// Skip top element because of tag name.
			string[] sub_args_str = new string[args_str.Length-1];
			// The first element is the tag name and the rest are its arguments, so a line holding
			// only a name calls the tag with an empty array.
			Array.Copy( args_str , 1 , sub_args_str , 0 , args_str.Length-1 );

			// スクリプトの引数をConvert.
			ScriptArg[] sub_args = ArgsStringToArgs( sub_args_str );
			if( sub_args == null ){ continue; }

			// Execute tag.
			Tag tag = (Tag)hash_table[args_str[0].GetHashCode()];
			if( tag != null )
			{
				if( tag.m_func( _param , sub_args ) != Result.Success )
				{
					UnityEngine.Debug.LogError( "Tag Error >> " + tag.m_name );
					return false;
				}
			}
			else
			{
				UnityEngine.Debug.LogError( "Unknown Tag >> " + args_str[0] );
			}
		}

		return true;
	}

	// Convert line to parameter array.
	static string[] LineToArgsString( string _line )
	{
		// The shared static list is cleared here and copied into a new array at the end, so the
		// returned array does not change on later calls.
		m_work_list.Clear();
		string work = RemoveComment( _line );
		int pos = 0;
		while( pos < work.Length )
		{
			int pos_quot = work.IndexOf( '\"' , pos );
			int pos_quot_e = work.IndexOf( '\"' , pos_quot + 1 );
			// Text before the next quote is split on the spacers. The quoted run, without its
			// quotes, then becomes one argument, even when it is empty or holds spacers. For move
			// 1,"a b" 2 this gives move, 1, a b and 2.
			if( pos_quot >= 0 && pos_quot >= pos )
			{
				string text = work.Substring( pos , ( pos_quot ) - pos );
				string[] strs = text.Split( m_spacer , StringSplitOptions.RemoveEmptyEntries );
				if( strs != null && strs.Length > 0 )
				{
					foreach( string v in strs )
					{
						m_work_list.Add( v );
					}
				}
				pos = pos_quot;
			}
			if( pos_quot >= 0 && pos_quot_e >= 0 )
			{
				string text = work.Substring( pos_quot+1 , ( pos_quot_e ) - pos_quot - 1 );
				m_work_list.Add( text );
				pos = pos_quot_e+1;
			}
			// With no quote pair left, the rest of the line is split on the spacers and the loop
			// ends; a last unpaired quote stays in its argument.
			if( pos_quot < 0 || pos_quot_e < 0 )
			{
				string text = work.Substring( pos );
				string[] strs = text.Split( m_spacer , StringSplitOptions.RemoveEmptyEntries );
				if( strs != null && strs.Length > 0 )
				{
					foreach( string v in strs )
					{
						m_work_list.Add( v );
					}
				}
				pos = work.Length;
			}
		}

		string[] ret = new string[m_work_list.Count];
		m_work_list.CopyTo( ret );
		return ret;
	}

	// Remove comment.
	static string RemoveComment( string _str )
	{
		string work = _str;
		// Quote positions are paired in order, the first with the second and the third with the
		// fourth; an odd last quote opens no pair.
		List<int> quot_list = new List<int>();
		for( int i=0 ; i<work.Length ; ++i )
		{
			i = work.IndexOf( '\"' , i );
			if( i < 0 ){ break; }
			quot_list.Add( i );
		}
		for( int i=0 ; i<work.Length ; i+=2 )
		{
			// A // inside a quote pair is kept and the search goes on; the first one outside a
			// pair cuts the line there. For say "a//b" // note the result is say "a//b" with a
			// trailing space.
			i = work.IndexOf( "//" , i );
			if( i < 0 ){ break; }
			bool outside_quotes = true;
			for( int j=0 ; j<quot_list.Count ; j+=2 )
			{
				int beg = quot_list[j];
				if( j+1 >= quot_list.Count ){ break; }
				int end = quot_list[j+1];
				if( i >= beg && i < end )
				{
					outside_quotes = false;
					break;
				}
			}
			if( outside_quotes )
			{
				work = work.Remove( i );
			}
		}

		return work;
	}

	// Convert string to arguments.
	static ScriptArg[] ArgsStringToArgs( string[] _args )
	{
		ScriptArg[] ret_script_args = new ScriptArg[_args.Length];
		for( int i=0 ; i<ret_script_args.Length ; ++i )
		{
			string value = _args[i];
			float flt_ret = 0.0f;
			int int_ret = 0;
			uint uint_ret = 0;
			// Quotes are stripped before this point, so a quoted "12" still becomes an int. Only
			// text that parses as no number stays a string.
			if( float.TryParse( value , out flt_ret ) )
			{
				// A value that parses as a float is a float if it contains a '.' or reads as no
				// int, as "1e5" does. "1.0" becomes a float and "3" becomes an int.
				if( _args[i].IndexOf( '.' ) >= 0 )
				{
					ret_script_args[i] = new ScriptArg( flt_ret );
				}
				else if( uint.TryParse( value , out uint_ret ) )
				{
					// Values above int.MaxValue that still fit a uint are cast to int, so
					// 4294967295 becomes -1.
					ret_script_args[i] = new ScriptArg( (int)uint_ret );
				}
				else if( int.TryParse( value , out int_ret ) )
				{
					// Negative whole numbers such as -3 fail the uint parse and are kept as an int
					// here.
					ret_script_args[i] = new ScriptArg( int_ret );
				}
				else
				{
					ret_script_args[i] = new ScriptArg( flt_ret );
				}
			}
			else if( uint.TryParse( value , out uint_ret ) )
			{
				ret_script_args[i] = new ScriptArg( (int)uint_ret );
			}
			else if( int.TryParse( value , out int_ret ) )
			{
				ret_script_args[i] = new ScriptArg( int_ret );
			}
			else
			{
				// Anything that parses as no number, such as abc, stays a string.
				ret_script_args[i] = new ScriptArg( value );
			}
		}
		return ret_script_args;
	}
}
