/*
 * Loads a keynote text file into memory as a KeynoteTextFileLines tree when it is built, lets
 * callers replace keynotes in that tree through SetKeynotes, and writes the tree's lines back over
 * the file on Dispose. Changes made before Dispose stay in memory, and an instance not opened for
 * editing never writes.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Belmebex.Especs;

namespace Belmebex.Integration.Keynotes
{
	public class KeynoteTextFile : IKeynoteTextFile, IDisposable
	{
		#region Fields
		private KeynoteTextFileLines lines;
		/// <summary>
		/// Decides both whether a missing file is tolerated on read and whether Dispose writes the
		/// file.
		/// </summary>
		private bool openForEditing;
		#endregion

		#region Properties
		public string Path { get; private set; }
		#endregion

		#region Constructors
		protected KeynoteTextFile(string path, bool openForEditing, SectionNumberSpacing spacing)
		{
			Path = path;
			this.openForEditing = openForEditing;

			string[] lines = ReadLinesFromFile();
			this.lines = new KeynoteTextFileLines(lines, spacing);
		}
		#endregion

		#region Public API
		public static KeynoteTextFile Open(string path, bool openForEditing, SectionNumberSpacing spacing)
		{
			return new KeynoteTextFile(path, openForEditing, spacing);
		}

		public void Dispose()
		{
			if (openForEditing)
				WriteFile();
		}

		public void SetKeynotes(KeynoteSet keynotes)
		{
			lines.SetKeynotes(keynotes);
		}

		public void SetKeynotes(KeynoteSet keynotes, IEnumerable<long> sectionIds)
		{
			lines.SetKeynotes(keynotes, sectionIds);
		}

		public void SetKeynotes(KeynoteSet keynotes, long sectionId)
		{
			lines.SetKeynotes(keynotes, sectionId);
		}
		#endregion

		#region Internal Members
		internal bool ContainsKey(string key)
		{
			return lines.Tree.ContainsKey(key);
		}
		#endregion

		#region Protected Members
		protected virtual void WriteFile()
		{
			File.WriteAllLines(Path, lines.Lines);
		}
		#endregion

		#region Private Methods
		private string[] ReadLinesFromFile()
        {
			// When editing, a missing file starts as an empty tree and is created on Dispose; when
			// not editing, File.ReadAllLines throws for a missing path.
			if (openForEditing && !File.Exists(Path))
				return new string[0];
			return File.ReadAllLines(Path);
		}
		#endregion
	}
}
