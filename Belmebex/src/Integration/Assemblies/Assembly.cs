using System;

using Belmebex.Utilities;
using Belmebex.Especs.Projects;
using Belmebex.Connectivity.Servers;
using Belmebex.Connectivity;

namespace Belmebex.Integration.Assemblies
{
	/// <summary>
	/// Class to manage the state and relationships between an assembly's codes
	/// and its cad type name.
	/// </summary>
	public class Assembly : IBindable, IComparable<Assembly>, IEquatable<Assembly>
	{
		/// <summary>
		/// Separator inside parameter binding codes. GetNameFromBindingCode splits on its last
		/// occurrence, so a parameter name that itself contains "::" comes back cut short.
		/// </summary>
		public static readonly string Delimeter = "::";

		/// <summary>
		/// An assembly built this way has empty text fields, one instance and no keynote lookup
		/// key.
		/// </summary>
		public Assembly() : this(string.Empty, string.Empty,
									string.Empty, string.Empty, string.Empty, 1, string.Empty) { }

		public Assembly(string code, string description) : this(code, description,
									string.Empty, string.Empty, string.Empty, 1, string.Empty) { }

		public Assembly(string code, string description,
									string type, string family, string category) : this(code, description,
									type, family, category, 1, string.Empty) { }

		public Assembly(string code, string description,
									string type, string family, string category, int instances) : this(code, description,
									type, family, category, instances, string.Empty) { }

		public Assembly(string code, string description,
									string type, string family, string category, int instances, string keynote)
		{

			// Cad type names are a combination of product family names and type names
			// Some products can be assembly-parameter driven, so that the 
			// type name is determined at place time, rather than at export time.
			// Products can also have parameter combinations which are names unique.

			this.Code = code;
			this.Description = description;
			this.TypeName = type;
			this.Family = family;
			this.Category = category;
			// -1 means no category id is known. It is the same value GetCategoryId returns for an
			// unknown name, and the value SetAssemblyCodes writes out as an empty CodeClass.
			this.CategoryId = -1;
			this.Count = instances;
			this.cadTypeNeedsUpdate = false;
			this.TypeId = string.Empty;
			this.BuildingProductManufacturer = string.Empty;
			// The collection keeps a reference to this assembly. Parameter binding codes read
			// Code, Category and BuildingProductManufacturer when called, so changing them later
			// changes every parameter's binding code.
			this.parameters = new AssemblyParameterCollection(this);

			this.usesBpmParameters = false;

			// The keynote may or may not contain the actual keynote object properties
			// (e.g. text would not be set). We usually need to do a lookup before
			// displaying, and may do this in cases where we don't actually need it.
			// So we set the keynote to a temporary key which indicates a need to
			// look up the keynote elements later -- and prevent unnecessary lookups
			// when they can be avoided.

			// It could also be a keynote text string if no actual keynote is found.
			this.KeynoteLookupKey = keynote;
		}

		public string BuildingProductManufacturer
		{
			get { return buildingProductManufacturer; }
			// Null becomes empty but the value is not trimmed, unlike Code, Category and the other
			// name fields.
			set { this.buildingProductManufacturer = value == null ? string.Empty : value; }
		}

		public string Category
		{
			get { return category; }
			// Trimming keeps ToString, CompareTo and Equals from telling " Doors" and "Doors"
			// apart.
			set { this.category = value == null ? string.Empty : value.Trim(); }
		}

		public int CategoryId
		{
			get { return this.catId; }
			set { this.catId = value; }
		}

		public string Code
		{
			get { return this.code; }
			set { this.code = value == null ? string.Empty : value.Trim(); }
		}

		public string Description
		{
			get { return this.description; }
			set { this.description = value == null ? string.Empty : value.Trim(); }
		}

		public string Family
		{
			get { return family; }
			set { this.family = value == null ? string.Empty : value.Trim(); }
		}

		public Keynotes.Keynote Keynote
		{
			get { return this.keynote; }
			set { this.keynote = value; }
		}

		public string KeynoteKey
		{
			get
			{
				// This is empty until a Keynote object is assigned. It does not fall back to
				// KeynoteLookupKey.
				if (this.keynote != null) return this.keynote.Key;
				return string.Empty;
			}
		}

		public string KeynoteLookupKey
		{
			get;
			set;
		}

		public bool NeedUpdateCadType
		{
			get { return this.cadTypeNeedsUpdate; }
			set { this.cadTypeNeedsUpdate = value; }
		}

		public AssemblyParameterCollection Parameters
		{
			get { return this.parameters; }
		}

		public string TypeId
		{
			get { return this.typeId; }
			set { this.typeId = value == null ? string.Empty : value; }
		}

		public string TypeName
		{
			get { return this.type; }
			set { this.type = value == null ? string.Empty : value.Trim(); }
		}

		public bool UsesBpmParameters
		{
			get { return this.usesBpmParameters; }
			set { this.usesBpmParameters = value; }
		}

		#region IComparable<Assembly> Members

		/// <summary>
		/// Ordering is case-insensitive by category, then family, type, code and description, as
		/// joined by ToString. other must not be null.
		/// </summary>
		public int CompareTo(Assembly other)
		{
			return this.ToString().ToUpper().CompareTo(other.ToString().ToUpper());
		}

		#endregion

		#region IEquatable<Assembly> Members

		/// <summary>
		/// Two assemblies are equal when all five fields in ToString match ignoring case. Count,
		/// keynote, ids and parameters are not compared. other must not be null.
		/// </summary>
		public bool Equals(Assembly other)
		{
			return this.ToString().ToUpper().Equals(other.ToString().ToUpper());
		}

		#endregion

		#region IBindable Members

		/// <summary>
		/// Only the description is bound, so assemblies with the same description in any case bind
		/// to the same value.
		/// </summary>
		public string GetBindingValue()
		{
			return this.Description.ToUpper();
		}

		public override string ToString()
		{
			// Example: category "Doors", family "Single", type "36x84", code "A1", description
			// "Door" gives "DOORS|SINGLE|36X84|A1|DOOR".
			return (Category + "|" + Family + "|" + TypeName + "|" + Code + "|" + Description).ToUpper();
		}

		#endregion

		#region Private Data

		private string buildingProductManufacturer;
		private bool cadTypeNeedsUpdate;
		private string category;
		private int catId;
		private string code;
		private string description;
		private string family;
		private Keynotes.Keynote keynote;
		private AssemblyParameterCollection parameters;
		public int Count;
		private string type;
		private string typeId;
		private bool usesBpmParameters;

		#endregion
	}
}
