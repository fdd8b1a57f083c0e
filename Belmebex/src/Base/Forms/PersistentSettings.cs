using System;
using System.IO;

namespace Belmebex.Base.Forms
{
	/// <summary>
	/// Keeps small per-user text values (window and grid layouts) between runs, one file per key
	/// under the user's application data folder.
	/// </summary>
	internal static class PersistentSettings
	{
		/// <summary>
		/// Gets the folder that holds the files.
		/// </summary>
		internal static string Folder
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Belmebex", "Layouts");
			}
		}

		/// <summary>
		/// Reads the value stored for the key, or null when there is none or it can't be read.
		/// </summary>
		internal static string Read(string key)
		{
			var path = GetPath(key);

			try
			{
				return File.Exists(path) ? File.ReadAllText(path) : null;
			}
			catch (IOException)
			{
				return null;
			}
			catch (UnauthorizedAccessException)
			{
				return null;
			}
		}

		/// <summary>
		/// Stores the value for the key. A layout that can't be written is not worth an error, so
		/// write failures are ignored.
		/// </summary>
		internal static void Write(string key, string value)
		{
			try
			{
				Directory.CreateDirectory(Folder);
				File.WriteAllText(GetPath(key), value);
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
		}

		private static string GetPath(string key)
		{
			foreach (var c in Path.GetInvalidFileNameChars())
			{
				key = key.Replace(c, '_');
			}

			return Path.Combine(Folder, key + ".txt");
		}
	}
}
