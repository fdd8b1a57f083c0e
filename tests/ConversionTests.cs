using System;
using System.Globalization;
using System.Threading;
using Belmebex.Especs;
using Belmebex.Utilities;
using Xunit;

namespace Belmebex.Tests
{
	public class ConversionTests
	{
		[Fact]
		public void NullAndDBNullGiveEmptyValues()
		{
			foreach ( object empty in new object[] { null, DBNull.Value } )
			{
				Assert.False( OurConvert.ToBoolean( empty ) );
				Assert.Equal( OurConvert.MinimumDateTime, OurConvert.ToDateTime( empty ) );
				Assert.Equal( Guid.Empty, OurConvert.ToGuid( empty ) );
				Assert.Equal( 0, OurConvert.ToInt( empty ) );
				Assert.Equal( 0L, OurConvert.ToLong( empty ) );
				Assert.Equal( "", OurConvert.ToString( empty ) );
				Assert.Equal( 0u, OurConvert.ToUInt( empty ) );
			}
			Assert.Equal( 0, OurConvert.ToInt( " " ) );
		}

		[Fact]
		public void ToBooleanReadsWordsNumbersAndNumericValues()
		{
			Assert.True( OurConvert.ToBoolean( "True" ) );
			Assert.True( OurConvert.ToBoolean( "-1" ) );
			Assert.False( OurConvert.ToBoolean( "0" ) );
			Assert.True( OurConvert.ToBoolean( (byte) 1 ) );
			Assert.False( OurConvert.ToBoolean( 0L ) );
		}

		[Fact]
		public void ToUIntKeepsTheBitPatternOfNegativeNumbers()
		{
			Assert.Equal( 0xFFFFFFFFu, OurConvert.ToUInt( -1 ) );
			Assert.Equal( 0x80000000u, OurConvert.ToUInt( "-2147483648" ) );
			Assert.Equal( uint.MaxValue, OurConvert.ToUInt( 4294967295L ) );
		}

		[Fact]
		public void ToGuidReadsBytesAndText()
		{
			Guid id = Guid.NewGuid();
			Assert.Equal( id, OurConvert.ToGuid( id.ToByteArray() ) );
			Assert.Equal( id, OurConvert.ToGuid( id.ToString().ToUpperInvariant() ) );
		}

		[Fact]
		public void ConversionsIgnoreTheCurrentCulture()
		{
			CultureInfo saved = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo( "de-DE" );
			try
			{
				Assert.Equal( "1.5", OurConvert.ToString( 1.5 ) );
				Assert.Equal( new DateTime( 2020, 5, 6, 7, 8, 9 ), OurConvert.ToDateTime( "05/06/2020 07:08:09" ) );
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = saved;
			}
		}

		[Fact]
		public void FixLineEndingsMakesEveryBreakCrLfOnce()
		{
			Assert.Equal( "a\r\nb\r\nc\r\nd\r\n\r\ne", StringUtilities.FixLineEndings( "a\r\nb\nc\rd\n\re" ) );
		}

		[Fact]
		public void MakeValidFileNameReplacesOnlyForbiddenCharacters()
		{
			Assert.Equal( "A_B_ C_é_____-_.x_", StringUtilities.MakeValidFileName( "A/B: C\té<>|?*-\".x\\" ) );
		}

		[Fact]
		public void SectionNumbersKeepOnlyAsciiDigits()
		{
			Assert.Equal( "0512001", StringUtilities.RemoveNonDigitCharacters( "05 12 00.1a\u0663" ) );
			Assert.Equal( "0512.00", StringUtilities.RemoveWhitespace( " 05\t12\u00a0.00\r\n" ) );
			Assert.Equal( 5, Division.GetDivisionIdFromSectionNumber( "05 12 00" ) );
		}
	}
}
