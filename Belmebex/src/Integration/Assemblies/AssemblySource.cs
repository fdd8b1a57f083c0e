using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Belmebex.Base.Forms;
using Belmebex.Especs.Projects;
using Belmebex.Integration.Assemblies.Dalc;

namespace Belmebex.Integration.Assemblies
{
	/// <summary>
	/// Base for a provider of assemblies. Derived classes supply the id and the assemblies, and
	/// this class binds the id to an e-SPECS project and writes the assemblies to the database
	/// under it.
	/// </summary>
	public abstract class AssemblySource
	{
		/// <summary>
		/// By default a source supports all three parameter kinds and has no filter or progress
		/// form.
		/// </summary>
		public AssemblySource()
		{
			this.Filter = null;
			this.ProgressForm = null;
			this.SupportsAssemblyParameters = true;
			this.SupportsBpmAssemblyParameters = true;
			this.SupportsConstructionPhases = true;

		}

		/// <summary>
		/// Some sources might supply their own default company pill desktop tab, on
		/// first install.  This can be set in their source definition, or if they
		/// are built on an in-built source, they can update their own version to
		/// implement any desired behavior.
		/// </summary>
		/// <returns></returns>
		public virtual string GetDefaultCategoryPage()
		{
			return "Architecture";
		}

		#region Public Filter

		public AssemblyFilter Filter { get; set; }

		#endregion
		#region ProgressForm and ProgressBar

		/// <summary>
		/// Set when this source is automatically being imported on pill initialization.
		/// </summary>
		public WorkerForm ProgressForm { get; set; }
		#endregion

		#region Revit project handling

		/// <summary>
		/// Gets the project key for the given source.  For CAPS, this
		/// has nothing to do with CAPS or any other external program,
		/// so it does not need to be changed when a new project is
		/// set up.  For External sources, it will be the library
		/// key.
		/// </summary>
		/// <returns></returns>
		public virtual Project GetEspecsProject()
		{
			//Key is an attribute of the derived-class objects.

			string projectKey = GetId();
			// A source with no id has never been bound to a project, so there is nothing to look
			// up. ExportAssemblies then throws.
			if (string.IsNullOrEmpty(projectKey)) { return null; }

			return AssemblySourceDalc.GetEspecsProject(projectKey);
		}

		/// <summary>
		/// Set the e-SPECS project in the database for exporting.
		/// Used by pill and cmd initialization.
		/// </summary>
		/// <param name="proj"></param>
		public void SetEspecsProject(Project proj)
		{
			// On first binding a new GUID becomes the source id, so later GetId calls return it.
			// The id is set before the database write, so it stays set even if that write fails.
			// proj must not be null.
			string assemblySourceId = GetId();

			if (string.IsNullOrEmpty(assemblySourceId))
			{
				assemblySourceId = Guid.NewGuid().ToString();
				SetId(assemblySourceId);
			}
			AssemblySourceDalc.SetEspecsProject(assemblySourceId, proj.GetId());
		}

		#endregion
		#region Export assemblies

		/// <summary>
		/// Derived classes use GetAssemblies() to gather assemblies, but ExportAssemblies
		/// turns that source into a useable pill into storing them in a specific
		/// place.  
		/// There is overhead associate with the exporting of the XML into the 
		/// SQL database, so this will likely be done on ETL/"SyncToDB."
		/// </summary>
		public void ExportAssemblies()
		{
			// Steps run in this order: check the project, gather, clear, store. Clearing runs only
			// after GetAssemblies has returned a collection, so a null result or an exception from
			// the source leaves the earlier export in place.
			if (this.GetEspecsProject() == null)
			{
				throw new Exception("e-SPECS project not set.");
			}

			AssemblyCollection assemblies = GetAssemblies();
			if (assemblies == null)
			{
				throw new Exception("GetAssemblies() returned null.");
			}

			ClearExportedAssemblies();

			StoreAssemblies(assemblies);
		}

		#endregion
		#region StoreAssemblies

		/// <summary>
		/// Store all of the assemblies for this source in the DB, so the triple familiy/type/assemblyId
		/// mappings can be loaded into memory.
		/// </summary>
		/// <param name="assemblies"></param>
		private void StoreAssemblies(AssemblyCollection assemblies)
		{
			// With no id nothing is stored and no error is raised. An override of GetEspecsProject
			// could let ExportAssemblies get here without an id.
			string assemblySourceId = GetId();

			if (!string.IsNullOrEmpty(assemblySourceId))
			{
				AssemblySourceDalc.StoreAssemblies(assemblies, assemblySourceId, this.ProgressForm);
			}
		}
		#endregion
		#region Clear Exported Assemblies
		/// <summary>
		/// Derived sources need to export certain metadata in order to be reconstituted
		/// when read from the stored source.
		/// </summary>
		public void ClearExportedAssemblies()
		{
			// This removes only the stored assemblies. ClearAllData also removes the source-level
			// metadata.
			string assemblySourceId = GetId();
			if (!string.IsNullOrEmpty(assemblySourceId))
			{
				AssemblySourceDalc.ClearAssemblies(assemblySourceId);
			}
		}

		/// <summary>
		/// Clears all extra metadata at the source
		/// level.  This will make it appear as 
		/// though nothing had been
		/// exported yet.
		/// </summary>
		public void ClearAllData()
		{
			string assemblySourceId = GetId();

			if (!string.IsNullOrEmpty(assemblySourceId))
			{
				AssemblySourceDalc.ClearAllData(assemblySourceId);
			}
		}
		#endregion

		#region Assemblies and Materials

		/// <summary>
		/// Supplies a collection of assemblies to be mapped to the proper categories in the pill.
		/// </summary>
		/// <returns></returns>
		public abstract AssemblyCollection GetAssemblies();

		/// <summary>
		/// Supplies a collection of materials to be loaded into the pill for the material variables.
		/// </summary>
		/// <returns></returns>
		public abstract AssemblyCollection GetMaterialAssemblies();

		/// <summary>
		/// Given a material assembly from the GetMaterialAssemblies() method, return a List of
		/// values to insert at the appropriate place in the material name.
		/// </summary>
		/// <param name="assembly"></param>
		/// <returns></returns>
		public abstract List<string> GetMaterialFromAssembly(Assembly assembly);

		/// <summary>
		/// Show the source (i.e. the entity in the source itself which
		/// matches the assembly in the cad libraries)
		/// </summary>
		/// <param name="assembly"></param>
		public abstract void ShowAssembly(Assembly assembly);

		/// <summary>
		/// Supplies a unique key for an assembly source feature.
		/// For components, this should suffice to be the
		/// component tab id.
		/// </summary>
		/// <returns></returns>
		public abstract String GetId();

		/// <summary>
		/// Set the id of an AssemblySource.  E.g. for
		/// a new installation, a tabId (furthermore, the
		/// key for an installation) does not exist
		/// yet, so we want to set it as an attribute of
		/// the class, rather than look it up in the
		/// DB.
		/// </summary>
		/// <param name="uniqueId"></param>
		public abstract void SetId(String uniqueId);

		/// <summary>
		/// Allow the derived sources control of whether or not they
		/// care to let the cad system have full pill control over
		/// the parameters.  In the case of IMSpecs, for instance,
		/// the cad file must remain out of the loop.
		/// </summary>
		public bool SupportsAssemblyParameters { get; set; }

		/// <summary>
		/// Allow the derived sources control of whether or not they use the BPM fields.
		/// In the case of IMSpecs, either one or the other must be used but not both
		/// </summary>
		public virtual bool SupportsBpmAssemblyParameters { get; set; }

		/// <summary>
		/// Allow the derived sources control of whether or not they use the Construction 
		/// Phases fields.
		/// </summary>
		public virtual bool SupportsConstructionPhases { get; set; }

		#endregion
	}

}
