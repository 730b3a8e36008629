using System.Text;

/// <summary>
/// CRC-32 of tag names (IEEE polynomial, reflected, initial value and final xor 0xFFFFFFFF), so
/// CRC32("123456789") is 0xCBF43926.
/// </summary>
public class CRC
{
	// Reflected polynomial.
	private const uint	POLYNOMIAL = 0xEDB88320;

	// One entry per byte value.
	private static readonly uint[]	m_table = CreateTable();

	// Create table.
	private static uint[] CreateTable()
	{
		uint[] table = new uint[256];
		for( uint i=0 ; i<256 ; ++i )
		{
			uint crc = i;
			for( int j=0 ; j<8 ; ++j )
			{
				crc = ( crc & 1 ) != 0 ? ( crc >> 1 ) ^ POLYNOMIAL : crc >> 1;
			}
			table[i] = crc;
		}
		return table;
	}

	/// <summary>
	/// CRC-32 of the UTF-8 bytes of the string.
	/// </summary>
	public static uint CRC32( string _str )
	{
		uint crc = 0xFFFFFFFF;
		foreach( byte v in Encoding.UTF8.GetBytes( _str ) )
		{
			crc = m_table[( crc ^ v ) & 0xFF] ^ ( crc >> 8 );
		}
		return crc ^ 0xFFFFFFFF;
	}
}
