namespace Belmebex.Base
{
	using System;

	/// <summary>
	/// Defines an object whose opted value is determined by its own setting
	/// as well as by setting of its parent(s).
	/// </summary>
	public interface IHierarchyOptable : IOptable
	{
		/// <summary>
		/// Sets the opt in/out state of this object and of its descendants.
		/// </summary>
		/// <param name="optIn">True indicates "opt-in" else "opt-out".</param>
		/// <param name="enforceHierarchy">If True, all ancestors and all descendants will have their
		/// opt value set to match this object's value.</param>
		/// <param name="includeDescendants">If True, all of this item's descendants will be set to the
		/// same value.  This assumes that "enforceHierarchy" is False.
		/// If "enforceHierarchy" is True, this parameter is ignored.</param>
		/// <param name="descendantPredicate">If specified, only the object's descendants that pass
		/// this predicate function will have their Opt parameter set.</param>
		void OptHierarchical(bool optIn, bool enforceHierarchy, bool includeDescendants,
			Func<IHierarchyOptable, bool> descendantPredicate = null);
	}
}
