using System;

namespace Belmebex.Especs.Projects
{
	/// <summary>
	/// Describes the result of a checkout operations.
	/// </summary>
	public class SectionCheckoutResult
	{
		/// <summary>
		/// Constructs a new SectionCheckoutResult instance.
		/// </summary>
		public SectionCheckoutResult() :
			this(true, String.Empty, DateTime.MinValue)
		{
		}

		/// <summary>
		/// Constructs a new SectionCheckoutResult instance.
		/// </summary>
		/// <param name="success">whether checkout succeeded</param>
		/// <param name="alreadyCheckedOutToAuthor">who the section is already checked out to</param>
		/// <param name="alreadyCheckedOutAtTime">what time and date it was checked out</param>
		public SectionCheckoutResult(bool success, String alreadyCheckedOutToAuthor, DateTime alreadyCheckedOutAtTime)
		{
			// The default constructor yields success with an empty author and DateTime.MinValue,
			// which means the section was not held by anyone.
			this.Success = success;
			this.AlreadyCheckedOutToAuthor = alreadyCheckedOutToAuthor;
			// When success is false, the author and time describe the existing checkout that
			// blocked this one.
			this.AlreadyCheckedOutAtTime = alreadyCheckedOutAtTime;
		}

		/// <summary>
		/// Gets when the section is already checked out to at time.
		/// </summary>
		public DateTime AlreadyCheckedOutAtTime { get; private set; }

		/// <summary>
		/// Gets who the section is already checked out to.
		/// </summary>
		public String AlreadyCheckedOutToAuthor { get; private set; }

		/// <summary>
		/// Gets whether the checkout was successful.
		/// </summary>
		public Boolean Success { get; private set; }
	}
}
