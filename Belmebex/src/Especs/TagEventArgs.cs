/*
 * Event data carrying one Tag, which only this assembly can replace.
 */
using System;

namespace Belmebex.Especs
{
	public class TagEventArgs : EventArgs
	{
		public TagEventArgs(Tag tag)
		{
			this.Tag = tag;
		}

		public Tag Tag { get; internal set; }
	}
}
