/// <summary>
/// Reads 32-bit values from bytes in a given byte order, whatever the machine's own order is.
/// </summary>
public class BitConverterEx
{
	// Byte order.
	public enum Endian
	{
		LITTLE,
		BIG,
	}

	/// <summary>
	/// The four bytes from _index; LITTLE puts the lowest byte first, BIG the highest.
	/// </summary>
	public static uint ToUInt32( byte[] _bytes , int _index , Endian _endian )
	{
		if( _endian == Endian.LITTLE )
		{
			return (uint)( _bytes[_index] | ( _bytes[_index+1] << 8 ) | ( _bytes[_index+2] << 16 ) | ( _bytes[_index+3] << 24 ) );
		}
		return (uint)( ( _bytes[_index] << 24 ) | ( _bytes[_index+1] << 16 ) | ( _bytes[_index+2] << 8 ) | _bytes[_index+3] );
	}

	/// <summary>
	/// Same bytes as ToUInt32, read as a signed value.
	/// </summary>
	public static int ToInt32( byte[] _bytes , int _index , Endian _endian )
	{
		return (int)ToUInt32( _bytes , _index , _endian );
	}
}
