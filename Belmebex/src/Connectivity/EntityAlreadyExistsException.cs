using System;

namespace Belmebex.Connectivity
{
	/// <summary>
	/// Thrown when a record cannot be created because one with the same name already exists.
	/// </summary>
	public class EntityAlreadyExistsException : Exception
	{
		/// <summary>
		/// The caller supplies the whole message.
		/// </summary>
		public EntityAlreadyExistsException( string message )
			: base( message )
		{
		}
	}
}
