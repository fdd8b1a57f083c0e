/*
 * Keeps one shared KeynotesForm, built from a document or a project plus a parent window handle.
 * Callers read IsInitialized or Form, and Form is null until a construction succeeds.
 */
using System;
using System.Windows.Forms;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Belmebex.ErrorHandling;
using Belmebex.Utilities;
using Belmebex.Base;

namespace Belmebex.Integration.Keynotes
{
	/// <summary>
	/// Holds at most one KeynotesForm for the whole process. When one already exists, later
	/// InitializeForm calls do nothing, even when given a different document or project.
	/// </summary>
	public static class KeynotesFormSingleton
	{
        #region Static Fields

        /// <summary>
        /// Null until a constructor call succeeds. Both overloads write only this field.
        /// </summary>
        private static KeynotesForm keynotesForm;

		#endregion

		#region Methods

		public static void InitializeForm(BaseDocument baseDoc, IntPtr parentWindowHandle)
		{
            if (IsInitialized == true)
            {
                return;
            }
            
            try
            {
                keynotesForm = new KeynotesForm(baseDoc, parentWindowHandle);
            }
            catch (Exception ex)
            {
                // If construction fails, the field stays null, so IsInitialized stays false and a
                // later call can retry. The error is reported instead of being thrown to the
                // caller.
                keynotesForm = null;
                ErrorReporter.ReportError(ex);
            }
		}

		/// <summary>
		/// Whichever overload succeeds first fixes the form for both.
		/// </summary>
		public static void InitializeForm(Project project, IntPtr parentWindowHandle)
		{
			if (IsInitialized == true)
			{
				return;
			}
            
            try
            {
				keynotesForm = new KeynotesForm(project, parentWindowHandle);
            }
            catch (Exception ex)
            {
                keynotesForm = null;
                ErrorReporter.ReportError(ex);
            }
		}

		#endregion

        #region Properties

        public static bool IsInitialized { get { return (keynotesForm != null); } }

        public static KeynotesForm Form { get { return keynotesForm; } }

		#endregion
	}
}
