/*
 * Holds a key and its binding set, fetches the key's bound sections once and caches them, and
 * gives the key upper-cased as its binding value.
 */
using System;

using Belmebex.Connectivity;
using Belmebex.Especs;
using Belmebex.ErrorHandling;
using Belmebex.Utilities;

namespace Belmebex.Integration.Bindings
{
	public class BindingKey : IBindable
	{
		#region Fields

		private string key;
		private BindingSet bindingSet;
		private SectionCollection boundSections;

		#endregion

		#region Constructor

		public BindingKey(string value, BindingSet set)
		{
			this.key = value;
			this.bindingSet = set;
		}

		#endregion

		#region Properties

		public string Key
		{
			get { return this.key; }
		}

		public BindingSet BindingSet
		{
			get { return this.bindingSet; }
		}

		#endregion

		#region Methods

		public SectionCollection GetBoundSections()
		{
			// Queried only on the first call; a null result leaves the field null, so the query
			// runs again next time.
			if (this.boundSections == null)
			{
				this.boundSections = Dalc.BindingKeyDalc.GetBoundSections(this);
			}
			return this.boundSections;
		}

		public override string ToString()
		{
			return GetBindingValue();
		}

		public string GetBindingValue()
		{
			// Upper-cases with the current culture, e.g. "ab1" gives "AB1"; a null key throws.
			return this.Key.ToUpper();
		}

		#endregion
	}
}
