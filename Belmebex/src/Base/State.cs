using System;

namespace Belmebex.Base
{
	/// <summary>
	/// A state or province of a country; CountryCode is the code of the Country it belongs to.
	/// </summary>
	public class State
	{
		/* Constructors */
		public State(String name, String code, String countryCode)
		{
			Name = name;
			Code = code;
			CountryCode = countryCode;
		}

		/* Properties */
		public String Code { get; private set; }
		public String CountryCode { get; private set; }
		public String Name { get; private set; }

		/* Functions */
		public override String ToString()
		{
			return Name;
		}
	}
}
