/*
 * Checks removal of characters and character references that XML forbids, chosen by XML version,
 * both in strings and in files rewritten in place.
 */
using System;
using System.IO;
using Belmebex.Utilities;
using Xunit;

namespace Belmebex.Tests
{
	public class XmlUtilitiesTests
	{
		[Fact]
		public void StripsIllegalCharacterReferencesAndRewritesOnlyChangedFiles()
		{
			string path = Path.GetTempFileName();
			try
			{
				// &#x1; is removed while &#x41; stays.
				File.WriteAllText( path, "<a>x&#x1;y&#x41;</a>" );
				XmlUtilities.StripIllegalXmlCharacters( path, "1.0" );
				Assert.Equal( "<a>xy&#x41;</a>", File.ReadAllText( path ) );

				// The file is already clean, so a second run must not rewrite it; an unchanged
				// write time shows that it was not rewritten.
				var stamp = new DateTime( 2001, 1, 1 );
				File.SetLastWriteTimeUtc( path, stamp );
				XmlUtilities.StripIllegalXmlCharacters( path, "1.0" );
				Assert.Equal( stamp, File.GetLastWriteTimeUtc( path ) );
			}
			finally
			{
				File.Delete( path );
			}
		}

		[Fact]
		public void VersionSelectsPatternAndUnknownVersionThrows()
		{
			Assert.Equal( "ab", XmlUtilities.StripIllegalXmlCharactersFromString( "a\u0001b", "none" ) );
			// Under 1.0, &#x80; is stripped but &#x8090; is kept, and 1.1 strips &#x80; too. An
			// unknown version throws the base Exception type, which Assert.Throws matches exactly.
			Assert.Equal( "ab", XmlUtilities.StripIllegalXmlCharactersFromString( "a&#x80;b", "1.0" ) );
			Assert.Equal( "a&#x8090;b", XmlUtilities.StripIllegalXmlCharactersFromString( "a&#x8090;b", "1.0" ) );
			Assert.Equal( "ab", XmlUtilities.StripIllegalXmlCharactersFromString( "a&#x80;b", "1.1" ) );
			Assert.Throws<Exception>( () => XmlUtilities.StripIllegalXmlCharactersFromString( "a", "2.0" ) );
		}
	}
}
