using System.Globalization;

/// <summary>
/// One argument of a script tag. It holds a string, an int or a float, and each value property
/// converts from the kind it holds, so an id read as the int 100 still gives "100" as a string.
/// </summary>
public class ScriptArg
{
	// Kind of the held value.
	private enum Kind
	{
		String,
		Int,
		Float,
	}

	private Kind	m_kind;
	private string	m_string = string.Empty;
	private int		m_int;
	private float	m_float;

	// Constructor.
	public ScriptArg( string _value )
	{
		m_kind		= Kind.String;
		m_string	= _value;
	}

	// Constructor.
	public ScriptArg( int _value )
	{
		m_kind	= Kind.Int;
		m_int	= _value;
	}

	// Constructor.
	public ScriptArg( float _value )
	{
		m_kind	= Kind.Float;
		m_float	= _value;
	}

	/// <summary>
	/// Numbers are written in the invariant culture, 100 as "100" and 1.5f as "1.5".
	/// </summary>
	public string StringValue
	{
		get
		{
			switch( m_kind )
			{
			case Kind.Int:		return m_int.ToString( CultureInfo.InvariantCulture );
			case Kind.Float:	return m_float.ToString( CultureInfo.InvariantCulture );
			}
			return m_string;
		}
	}

	/// <summary>
	/// A float is truncated toward zero; a string that is no int gives 0.
	/// </summary>
	public int IntValue
	{
		get
		{
			switch( m_kind )
			{
			case Kind.Int:		return m_int;
			case Kind.Float:	return (int)m_float;
			}
			int ret = 0;
			int.TryParse( m_string , NumberStyles.Integer , CultureInfo.InvariantCulture , out ret );
			return ret;
		}
	}

	/// <summary>
	/// An int converts as is, so "10" read as an int gives 10f; a string that is no number gives 0.
	/// </summary>
	public float FloatValue
	{
		get
		{
			switch( m_kind )
			{
			case Kind.Int:		return m_int;
			case Kind.Float:	return m_float;
			}
			float ret = 0.0f;
			float.TryParse( m_string , NumberStyles.Float , CultureInfo.InvariantCulture , out ret );
			return ret;
		}
	}

	/// <summary>
	/// A number is true when it is not zero, so flags written as 0/1 read as false/true. A string is
	/// true for "true" in any case.
	/// </summary>
	public bool BoolValue
	{
		get
		{
			switch( m_kind )
			{
			case Kind.Int:		return m_int != 0;
			case Kind.Float:	return m_float != 0.0f;
			}
			bool ret = false;
			bool.TryParse( m_string , out ret );
			return ret;
		}
	}
}
