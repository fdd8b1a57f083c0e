/*
 * Event data carrying one Section, set at construction and not settable from outside.
 */
using System;

namespace Belmebex.Especs
{
	public class SectionEventArgs : EventArgs
	{
		public SectionEventArgs( Section section)
		{
			Section = section;
		}

		public Section Section { get; private set; }
    }
}
