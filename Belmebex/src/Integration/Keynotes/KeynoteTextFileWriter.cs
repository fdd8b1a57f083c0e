using System;
using System.Collections.Generic;

using Belmebex.Especs;

namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// Writes the selected keynotes of a project keynote set to the project's keynote text file,
	/// either all of them or only some sections. A failed write raises KeynoteFileWriteError and is
	/// tried again as long as a handler sets Retry.
	/// </summary>
	public class KeynoteTextFileWriter
	{
		/// <summary>
		/// Raised when the keynote file cannot be written.
		/// </summary>
		public event EventHandler<KeynoteFileWriteErrorEventArgs> KeynoteFileWriteError;

		/// <summary>
		/// Raised after WriteAllKeynotes has written the whole file.
		/// </summary>
		public event EventHandler WriteAllKeynotesCompleted;

		/// <summary>
		/// The path of the keynote text file.
		/// </summary>
		public string KeynoteFileName { get; set; }

		/// <summary>
		/// The keynote set whose keynotes are written.
		/// </summary>
		public ProjectKeynoteSet Keynotes { get; set; }

		/// <summary>
		/// The spacing of the section numbers in the keynote keys.
		/// </summary>
		public SectionNumberSpacing SectionNumberSpacing { get; set; }

		/// <summary>
		/// Rewrites the whole file from the keynote set, dropping whatever it held before.
		/// </summary>
		public void WriteAllKeynotes()
		{
			if (Write(file => file.SetKeynotes(Keynotes)))
			{
				OnWriteAllKeynotesCompleted(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Replaces the lines of the given sections and keeps the rest of the file.
		/// </summary>
		/// <param name="sectionIds">The section IDs; -2 stands for the annotations.</param>
		public void WriteSectionKeynotes(IEnumerable<long> sectionIds)
		{
			Write(file => file.SetKeynotes(Keynotes, sectionIds));
		}

		/// <summary>
		/// Replaces the lines of one section and keeps the rest of the file.
		/// </summary>
		/// <param name="sectionId">The section ID; -2 stands for the annotations.</param>
		public void WriteSectionKeynotes(long sectionId)
		{
			Write(file => file.SetKeynotes(Keynotes, sectionId));
		}

		protected virtual void OnKeynoteFileWriteError(KeynoteFileWriteErrorEventArgs e)
		{
			KeynoteFileWriteError?.Invoke(this, e);
		}

		protected virtual void OnWriteAllKeynotesCompleted(EventArgs e)
		{
			WriteAllKeynotesCompleted?.Invoke(this, e);
		}

		/// <summary>
		/// Opens the file for editing, lets the action change its lines and saves it on dispose.
		/// Returns false when the write failed and no handler asked for another try.
		/// </summary>
		private bool Write(Action<KeynoteTextFile> setKeynotes)
		{
			while (true)
			{
				try
				{
					using (KeynoteTextFile file = KeynoteTextFile.Open(KeynoteFileName, true, SectionNumberSpacing))
					{
						setKeynotes(file);
					}

					return true;
				}
				catch (Exception ex)
				{
					KeynoteFileWriteErrorEventArgs args = new KeynoteFileWriteErrorEventArgs(ex, KeynoteFileName);
					OnKeynoteFileWriteError(args);
					if (!args.Retry)
					{
						return false;
					}
				}
			}
		}
	}
}
