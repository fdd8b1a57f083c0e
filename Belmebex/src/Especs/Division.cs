using Belmebex.Utilities;

namespace Belmebex.Especs
{
	/// <summary>
	/// A MasterFormat division, e.g. division 5 "METALS". The division of a section is given by
	/// the first two digits of its number.
	/// </summary>
	public class Division : IDivision
	{
		#region Constructor
		public Division(int id, string title, MasterFormat masterFormat)
		{
			Id = id;
			Title = title;
			MasterFormat = masterFormat;
		}
		#endregion

		#region Properties
		public int Id { get; set; }

		public string Title { get; set; }

		public virtual MasterFormat MasterFormat { get; set; }
		#endregion

		#region Public Methods
		/// <summary>
		/// Gets the division id from a section number: its first two digits, so "05 12 00" and
		/// "05120" both give 5.
		/// </summary>
		public static int GetDivisionIdFromSectionNumber(string sectionNumber)
		{
			string digits = StringUtilities.RemoveNonDigitCharacters(sectionNumber);
			return int.Parse(digits.Substring(0, 2));
		}

		/// <summary>
		/// Gets the division number as shown to the user: the id in two digits, e.g. "05".
		/// </summary>
		public string GetNumber()
		{
			return Id.ToString("D2");
		}

		public virtual MasterFormat GetMasterFormat()
		{
			return MasterFormat;
		}

		/// <summary>
		/// Divisions are equal when their ids are equal.
		/// </summary>
		public bool Equals(Division other)
		{
			return other != null && Id == other.Id;
		}

		/// <summary>
		/// The title identifies the division in trees; sections name their division by it.
		/// </summary>
		public string GetID()
		{
			return Title;
		}

		/// <summary>
		/// A plain division has no parent.
		/// </summary>
		public virtual string GetParentID()
		{
			return string.Empty;
		}

		public override string ToString()
		{
			return Title;
		}
		#endregion
	}
}
