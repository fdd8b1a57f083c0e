namespace Belmebex.Base
{
	/// <summary>
	/// An object that can be opted in or out.
	/// </summary>
	public interface IOptable
	{
		#region Properties

		/// <summary>
		/// Specifies whether this section has been opted in or opted out.  If
		/// assembling a document then, this object will affect the generation of
		/// the document accordingly.
		/// </summary>
		Opted Opted
		{
			get;
		}

		/// <summary>
		/// Specifies, if this node has been opted out, whether this node or one of its ancestors
		/// is responsible.
		/// </summary>
		string WhoOptedOut
		{
			get;
		}

		#endregion Properties


		#region Methods

		/// <summary>
		/// True opts in, false opts out.
		/// </summary>
		void Opt(bool optIn);
		#endregion Methods
	}
}
