/*
 * Holds Assembly objects in a list and adds lookup and update-flag helpers. Add merges duplicates:
 * an assembly equal to one already held raises that item's Count instead of being stored again.
 * GetAssembliesNeedingUpdate returns the same instances this collection holds, so ResetUpdateFlags
 * on either collection clears the flags seen by both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Belmebex.Integration.Assemblies
{
	public class AssemblyCollection : ICollection<Assembly>
	{
		private List<Assembly> assemblies;

		#region Constructors

		public AssemblyCollection()
		{
			this.assemblies = new List<Assembly>();
		}

		#endregion

		#region ICollection<Assembly> Members

		/// <summary>
		/// Matching uses the list's default equality for Assembly. The Count incremented here is
		/// the assembly's own counter, not the collection's.
		/// </summary>
		public void Add(Assembly assembly)
		{
			int ndx = this.IndexOf(assembly);
			if (ndx == -1)
			{
				this.assemblies.Add(assembly);
			}
			else
			{
				this[ndx].Count++;
			}
		}
		public void Clear()
		{
			this.assemblies.Clear();
		}
		public bool Contains(Assembly item)
		{
			return this.assemblies.Contains(item);
		}
		public bool ContainsAssembly(Assembly assembly)
		{
			return this.assemblies.Contains(assembly);
		}
		public void CopyTo(Assembly[] array, int arrayIndex)
		{
			this.assemblies.CopyTo(array, arrayIndex);
		}
		public int Count
		{
			get 
			{
				return this.assemblies.Count; 
			}
		}
		/// <summary>
		/// An assembly is included if it, or any of its parameters, is flagged. The break stops
		/// after the first flagged parameter, so each assembly is added once.
		/// </summary>
		public AssemblyCollection GetAssembliesNeedingUpdate()
		{
			AssemblyCollection ret = new AssemblyCollection();

			foreach (Assembly assm in this)
			{
				if (assm.NeedUpdateCadType)
				{
					ret.Add(assm);
				}
				else 
				{
					foreach (AssemblyParameter param in assm.Parameters)
					{
						if (param.NeedUpdateCadType)
						{
							ret.Add(assm);
							break;
						}
					}
				}
			}
			return ret;
		}
		public int IndexOf(Assembly assembly)
		{
			return this.assemblies.IndexOf(assembly);
		}
		public bool IsReadOnly
		{
			get 
			{
				return false; 
			}
		}
		public bool Remove(Assembly assembly)
		{
			return this.assemblies.Remove(assembly);
		}
		public void ResetUpdateFlags()
		{
			foreach (Assembly assm in this)
			{
				assm.NeedUpdateCadType = false;
				foreach (AssemblyParameter param in assm.Parameters)
				{
					param.NeedUpdateCadType = false;
				}
			}
		}
		public void Sort()
		{
			assemblies.Sort();
		}
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			sb.AppendLine(string.Format("{0} Assemblies:", this.Count));
			foreach (Assembly assm in this)
			{
				sb.AppendLine(assm.ToString());
			}

			return sb.ToString();
		}
		/// <summary>
		/// Returns the first assembly whose category, family and type names all match exactly, with
		/// case counting; assemblyOut stays null when none matches.
		/// </summary>
		public bool TryGetAssembly(string categoryName, string familyName, string typeName, out Assembly assemblyOut)
		{
			assemblyOut = null;

			foreach (Assembly assm in assemblies)
			{
				if (assm.Category == categoryName
					&& assm.Family == familyName
					&& assm.TypeName == typeName)
				{
					assemblyOut = assm;
					return true;
				}
			}

			return false;
		}

		#endregion

		#region IEnumerable<Assembly> Members

		IEnumerator<Assembly> IEnumerable<Assembly>.GetEnumerator()
		{
			return this.assemblies.GetEnumerator();
		}

		public IEnumerator GetEnumerator()
		{
			return this.assemblies.GetEnumerator();
		}

		#endregion

		#region Indexers

		/// <summary>
		/// The setter replaces an item directly and skips the duplicate merging that Add does.
		/// </summary>
		public Assembly this[int index]
		{
			get
			{
				return this.assemblies[index];
			}
			set
			{
				this.assemblies[index] = value;
			}
		}

		#endregion
	}
}
