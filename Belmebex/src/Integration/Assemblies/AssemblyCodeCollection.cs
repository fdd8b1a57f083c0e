using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Belmebex.Integration.Assemblies
{
	/// <summary>
	/// The assembly (UniFormat-style) codes, keyed by code, so enumeration follows the codes in
	/// ascending order and a parent code always comes before the codes under it. Adding a code
	/// that is already in the collection throws.
	/// </summary>
	public class AssemblyCodeCollection : IEnumerable<AssemblyCode>
	{
		private SortedList<string, AssemblyCode> assemblyCodes = new SortedList<string, AssemblyCode>(StringComparer.Ordinal);

		/// <summary>
		/// Adds an assembly code.
		/// </summary>
		/// <param name="code">The assembly code to add</param>
		public void Add(AssemblyCode code)
		{
			assemblyCodes.Add(code.Code, code);
		}

		/// <summary>
		/// Determines whether the collection holds the given code.
		/// </summary>
		/// <param name="code">The code, e.g. "B2010"</param>
		public bool ContainsAssemblyCode(string code)
		{
			return assemblyCodes.ContainsKey(code);
		}

		public IEnumerator<AssemblyCode> GetEnumerator()
		{
			return assemblyCodes.Values.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Fills the tree view with one "Assembly Codes" root node holding a "(None)" node and the
		/// codes, each under its parent code. Each code node shows "code - description" and holds
		/// its AssemblyCode as Tag. The node of the selected code, if any, becomes the selected
		/// node.
		/// </summary>
		/// <param name="tree">The tree view to fill; its nodes are not cleared first</param>
		/// <param name="selected">The code to select, or an empty string</param>
		public void PopulateTreeView(TreeView tree, string selected)
		{
			TreeNode root = tree.Nodes.Add("Assembly Codes");
			root.Nodes.Add("(None)");

			Dictionary<string, TreeNode> nodesByCode = new Dictionary<string, TreeNode>();
			foreach (AssemblyCode code in this)
			{
				TreeNode parentNode;
				AssemblyCode parent;
				if (!TryGetParentAssemblyCode(code, out parent) || !nodesByCode.TryGetValue(parent.Code, out parentNode))
				{
					parentNode = root;
				}

				TreeNode node = parentNode.Nodes.Add(code.ToString());
				node.Tag = code;
				nodesByCode.Add(code.Code, node);

				if (code.Code == selected)
				{
					tree.SelectedNode = node;
				}
			}
		}

		/// <summary>
		/// Retrieves an assembly code by its code.
		/// </summary>
		/// <param name="code">The code</param>
		/// <param name="assemblyCode">The assembly code found, or null</param>
		/// <returns>True if the code is found, otherwise false</returns>
		public bool TryGetAssemblyCode(string code, out AssemblyCode assemblyCode)
		{
			return assemblyCodes.TryGetValue(code, out assemblyCode);
		}

		/// <summary>
		/// Retrieves the first assembly code, in code order, with the given description. Case is
		/// ignored, since binding values are compared in upper case.
		/// </summary>
		/// <param name="description">The description</param>
		/// <param name="assemblyCode">The assembly code found, or null</param>
		/// <returns>True if a code has the description, otherwise false</returns>
		public bool TryGetAssemblyCodeByDescription(string description, out AssemblyCode assemblyCode)
		{
			foreach (AssemblyCode code in this)
			{
				if (string.Equals(code.Description, description, StringComparison.OrdinalIgnoreCase))
				{
					assemblyCode = code;
					return true;
				}
			}

			assemblyCode = null;
			return false;
		}

		/// <summary>
		/// Retrieves the parent of an assembly code: the longest code one level lower with which
		/// the code starts, e.g. "B20" for "B2010".
		/// </summary>
		/// <param name="code">The assembly code</param>
		/// <param name="parent">The parent found, or null</param>
		/// <returns>True if the code has a parent in the collection, otherwise false</returns>
		public bool TryGetParentAssemblyCode(AssemblyCode code, out AssemblyCode parent)
		{
			parent = null;
			for (int length = code.Code.Length - 1; length > 0 && parent == null; length--)
			{
				AssemblyCode candidate;
				if (assemblyCodes.TryGetValue(code.Code.Substring(0, length), out candidate) && candidate.Level == code.Level - 1)
				{
					parent = candidate;
				}
			}

			return parent != null;
		}
	}
}
