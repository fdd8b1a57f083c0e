using System;

namespace Belmebex.Base
{
	/// <summary>
	/// Carries a value with an event; Data can only be set through the constructor.
	/// </summary>
	public class EventArgs<T> : EventArgs
	{
		public EventArgs(T data)
		{
			Data = data;
		}

		/// <summary>
		/// The value the event is about.
		/// </summary>
		public T Data { get; private set; }
	}
}
