// Stand-in for SQL Server for this project's tests and example: the TDS data types it reads and
// writes (only those SqlClient sends for the library's parameters and bulk copy, and those it answers with).
using System;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
	/// <summary>
	/// One TYPE_INFO of [MS-TDS]: reads and writes the type and its values.
	/// </summary>
	internal class TdsType
	{
		public const byte Guid = 0x24, IntN = 0x26, BitN = 0x68, DecimalN = 0x6A, NumericN = 0x6C, FloatN = 0x6D,
			DateTimeN = 0x6F, DateN = 0x28, DateTime2N = 0x2A, VarBinary = 0xA5, VarChar = 0xA7, Binary = 0xAD,
			Char = 0xAF, NVarChar = 0xE7, NChar = 0xEF, Text = 0x23, NText = 0x63, Image = 0x22;

		/// <summary>SQL_Latin1_General_CP1_CI_AS.</summary>
		public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

		private static readonly DateTime Base1900 = new DateTime( 1900, 1, 1 );

		public byte Id;
		public int Length;
		public byte Precision, Scale;
		public byte[] Coll;

		public TdsType( byte id, int length, byte precision = 0, byte scale = 0 )
		{
			Id = id;
			Length = length;
			Precision = precision;
			Scale = scale;
			if ( IsChar )
				Coll = Collation;
		}

		private bool IsChar { get { return Id == VarChar || Id == Char || Id == NVarChar || Id == NChar || Id == Text || Id == NText; } }

		/// <summary>text, ntext and image, which SqlClient sends for long sp_executesql statements.</summary>
		private bool IsLongLen { get { return Id == Text || Id == NText || Id == Image; } }

		private bool IsShortLen { get { return Id >= 0xA0; } }

		private bool IsPlp { get { return IsShortLen && Length == 0xFFFF; } }

		/// <summary>
		/// The type that answers a column of the given .NET type, as MySql.Data returns it; small
		/// makes a 64-bit integer column an int.
		/// </summary>
		public static TdsType ForColumn( Type type, string mysqlTypeName, bool small, int scale )
		{
			if ( type == typeof( bool ) || mysqlTypeName == "BIT" )
				return new TdsType( BitN, 1 );
			if ( type == typeof( int ) || type == typeof( short ) || type == typeof( sbyte ) || type == typeof( byte ) || type == typeof( ushort ) )
				return new TdsType( IntN, 4 );
			if ( type == typeof( long ) || type == typeof( uint ) || type == typeof( ulong ) )
				return new TdsType( IntN, small ? 4 : 8 );
			if ( type == typeof( float ) )
				return new TdsType( FloatN, 4 );
			if ( type == typeof( double ) )
				return new TdsType( FloatN, 8 );
			if ( type == typeof( decimal ) )
				return new TdsType( DecimalN, 17, 38, (byte) Math.Min( Math.Max( scale, 0 ), 38 ) );
			if ( type == typeof( DateTime ) )
				return new TdsType( DateTimeN, 8 );
			if ( type == typeof( System.Guid ) )
				return new TdsType( Guid, 16 );
			if ( type == typeof( byte[] ) )
				return new TdsType( VarBinary, 0xFFFF );
			return new TdsType( NVarChar, 0xFFFF );
		}

		public static TdsType Read( BinaryReader r )
		{
			byte id = r.ReadByte();
			var t = new TdsType( id, 0 );
			switch ( id )
			{
				case DateN:
					return t;
				case DateTime2N:
					t.Scale = r.ReadByte();
					return t;
				case DecimalN:
				case NumericN:
					t.Length = r.ReadByte();
					t.Precision = r.ReadByte();
					t.Scale = r.ReadByte();
					return t;
			}
			if ( t.IsLongLen )
			{
				t.Length = r.ReadInt32();
				if ( t.IsChar )
					t.Coll = r.ReadBytes( 5 );
			}
			else if ( t.IsShortLen )
			{
				t.Length = r.ReadUInt16();
				if ( t.IsChar )
					t.Coll = r.ReadBytes( 5 );
			}
			else
				t.Length = r.ReadByte();
			return t;
		}

		public void Write( BinaryWriter w )
		{
			w.Write( Id );
			if ( Id == DecimalN || Id == NumericN )
			{
				w.Write( (byte) Length );
				w.Write( Precision );
				w.Write( Scale );
			}
			else if ( IsShortLen )
			{
				w.Write( (ushort) Length );
				if ( IsChar )
					w.Write( Coll );
			}
			else
				w.Write( (byte) Length );
		}

		/// <summary>Reads one value; NULL becomes DBNull.</summary>
		public object ReadValue( BinaryReader r )
		{
			if ( IsPlp )
			{
				ulong total = r.ReadUInt64();
				if ( total == ulong.MaxValue )
					return DBNull.Value;
				var data = new MemoryStream();
				for ( uint chunk = r.ReadUInt32(); chunk != 0; chunk = r.ReadUInt32() )
					data.Write( r.ReadBytes( (int) chunk ), 0, (int) chunk );
				return Decode( data.ToArray() );
			}
			int len = IsLongLen ? r.ReadInt32() : IsShortLen ? r.ReadUInt16() : r.ReadByte();
			if ( ( IsLongLen && len == -1 ) || ( IsShortLen && len == 0xFFFF ) || ( !IsShortLen && !IsLongLen && len == 0 ) )
				return DBNull.Value;
			byte[] b = r.ReadBytes( len );
			switch ( Id )
			{
				case IntN:
					return len == 1 ? b[0] : len == 2 ? BitConverter.ToInt16( b, 0 ) : len == 4 ? BitConverter.ToInt32( b, 0 ) : (object) BitConverter.ToInt64( b, 0 );
				case BitN:
					return b[0] != 0;
				case FloatN:
					return len == 4 ? BitConverter.ToSingle( b, 0 ) : (object) BitConverter.ToDouble( b, 0 );
				case Guid:
					return new Guid( b );
				case DateTimeN:
					if ( len == 4 )
						return Base1900.AddDays( BitConverter.ToUInt16( b, 0 ) ).AddMinutes( BitConverter.ToUInt16( b, 2 ) );
					return Base1900.AddDays( BitConverter.ToInt32( b, 0 ) ).AddMilliseconds( Math.Round( BitConverter.ToUInt32( b, 4 ) / 0.3 ) );
				case DateN:
					return DateTime.MinValue.AddDays( b[0] | b[1] << 8 | b[2] << 16 );
				case DateTime2N:
					long ticks = 0;
					for ( int i = len - 4; i >= 0; i-- )
						ticks = ticks << 8 | b[i];
					for ( int i = Scale; i < 7; i++ )
						ticks *= 10;
					return DateTime.MinValue.AddDays( b[len - 3] | b[len - 2] << 8 | b[len - 1] << 16 ).AddTicks( ticks );
				case DecimalN:
				case NumericN:
					var value = new decimal( BitConverter.ToInt32( b, 1 ), len > 5 ? BitConverter.ToInt32( b, 5 ) : 0, len > 9 ? BitConverter.ToInt32( b, 9 ) : 0, b[0] == 0, Scale );
					return value;
			}
			return Decode( b );
		}

		private object Decode( byte[] b )
		{
			if ( Id == NVarChar || Id == NChar || Id == NText )
				return Encoding.Unicode.GetString( b );
			// Char, varchar and text bytes are decoded as code page 1252 whatever collation Read
			// stored in Coll, and Encode writes them the same way, whereas SQL Server uses the
			// code page of the collation that the type carries.
			if ( Id == VarChar || Id == Char || Id == Text )
				return Encoding.GetEncoding( 1252 ).GetString( b );
			return b;
		}

		/// <summary>Writes one value of this type; null or DBNull writes NULL.</summary>
		public void WriteValue( BinaryWriter w, object v )
		{
			bool isNull = v == null || v is DBNull;
			if ( IsPlp || IsShortLen )
			{
				byte[] data = isNull ? null : Encode( v );
				if ( IsPlp )
				{
					if ( data == null )
						w.Write( ulong.MaxValue );
					else
					{
						w.Write( (ulong) data.Length );
						if ( data.Length > 0 )
						{
							w.Write( (uint) data.Length );
							w.Write( data );
						}
						w.Write( 0u );
					}
					return;
				}
				if ( data == null )
					w.Write( (ushort) 0xFFFF );
				else
				{
					int n = Math.Min( data.Length, Length );
					w.Write( (ushort) n );
					w.Write( data, 0, n );
				}
				return;
			}
			if ( isNull )
			{
				w.Write( (byte) 0 );
				return;
			}
			switch ( Id )
			{
				case IntN:
					long l = Convert.ToInt64( v );
					w.Write( (byte) Length );
					if ( Length == 1 ) w.Write( (byte) l );
					else if ( Length == 2 ) w.Write( (short) l );
					else if ( Length == 4 ) w.Write( unchecked( (int) l ) );
					else w.Write( l );
					break;
				case BitN:
					w.Write( (byte) 1 );
					w.Write( (byte) ( Convert.ToBoolean( v ) ? 1 : 0 ) );
					break;
				case FloatN:
					w.Write( (byte) Length );
					if ( Length == 4 ) w.Write( Convert.ToSingle( v ) );
					else w.Write( Convert.ToDouble( v ) );
					break;
				case Guid:
					w.Write( (byte) 16 );
					w.Write( ( v is Guid ? (Guid) v : new Guid( v.ToString() ) ).ToByteArray() );
					break;
				case DateTimeN:
					var d = Convert.ToDateTime( v );
					int days = ( d.Date - Base1900 ).Days;
					long parts = (long) Math.Round( d.TimeOfDay.Ticks / 10000m * 0.3m );
					if ( parts >= 25920000 )
					{
						days++;
						parts = 0;
					}
					w.Write( (byte) 8 );
					w.Write( days );
					w.Write( (uint) parts );
					break;
				case DecimalN:
				case NumericN:
					decimal m = Convert.ToDecimal( v );
					for ( int i = 0; i < Scale; i++ )
						m *= 10;
					int[] bits = decimal.GetBits( decimal.Truncate( m ) );
					w.Write( (byte) 17 );
					w.Write( (byte) ( m < 0 ? 0 : 1 ) );
					w.Write( bits[0] );
					w.Write( bits[1] );
					w.Write( bits[2] );
					w.Write( 0 );
					break;
				default:
					// Date, datetime2, text, ntext and image values end here with
					// NotSupportedException, whereas SQL Server sends values of all of these
					// types.
					throw new NotSupportedException( "TDS type 0x" + Id.ToString( "X2" ) );
			}
		}

		private byte[] Encode( object v )
		{
			if ( v is byte[] )
				return (byte[]) v;
			string s = v is DateTime ? ( (DateTime) v ).ToString( "yyyy-MM-dd HH:mm:ss" ) : Convert.ToString( v, System.Globalization.CultureInfo.InvariantCulture );
			if ( Id == NVarChar || Id == NChar )
				return Encoding.Unicode.GetBytes( s );
			return Encoding.GetEncoding( 1252 ).GetBytes( s );
		}
	}
}
