/*
 * Gives access to the program's assembly codes: reading and writing go through AssemblyCodesDalc,
 * and a separate reader builds a collection from a tab-separated text file.
 */
using System;
using System.IO;
using Belmebex.Integration.Assemblies.Dalc;

namespace Belmebex.Integration.Assemblies
{
	public static class AssemblyCodes
	{
		public static AssemblyCodeCollection GetAssemblyCodes()
		{
			return AssemblyCodesDalc.GetAssemblyCodes();
		}
		/// <summary>
		/// Each non-blank line holds code, description, level and an optional sort order, split on
		/// tabs. Lines with fewer than three fields, a non-integer level, a non-empty non-integer
		/// sort order, or an already-read code are skipped, so the first occurrence of a code wins.
		/// Example: "X1\tWalls\t2" gives level 2 and sort order -1.
		/// </summary>
		public static AssemblyCodeCollection ReadAssemblyCodesFromFile(string path)
		{
			AssemblyCodeCollection assemblyCodes = new AssemblyCodeCollection();

			string[] lines = File.ReadAllLines(path);

			foreach (string line in lines)
			{
				if (!string.IsNullOrWhiteSpace(line))
				{
					// Empty fields are kept so that later values stay in their own positions.
					string[] tokens = line.Split(AssemblyCodeFileValueSeparator, StringSplitOptions.None);

					if (tokens.Length >= 3)
					{
						string code = tokens[0];
						if (!assemblyCodes.ContainsAssemblyCode(code))
						{
							string description = tokens[1];

							int level;
							if (Int32.TryParse(tokens[2], out level))
							{
								int sortOrder = -1;
								if (tokens.Length > 3 && tokens[3].Length > 0)
								{	// Optional arg
									if (!Int32.TryParse(tokens[3], out sortOrder))
									{
										// Failed
										continue;
									}
								}

								AssemblyCode assemblyCode = new AssemblyCode(code, description, level, sortOrder);
								assemblyCodes.Add(assemblyCode);
							}
						}
					}
				}
			}

			return assemblyCodes;
		}
		public static void SetAssemblyCodes(AssemblyCodeCollection assemblyCodes)
		{
			AssemblyCodesDalc.SetAssemblyCodes(assemblyCodes);
		}

		static readonly char[] AssemblyCodeFileValueSeparator = { '\t' };
	}
}
