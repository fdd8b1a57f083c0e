using System;
using System.Windows.Forms;

namespace Belmebex.ErrorHandling
{
	/// <summary>
	/// Shows errors, messages and questions to the user in message boxes that carry
	/// <see cref="DialogCaption"/> as their title.
	/// </summary>
	public static class ErrorReporter
	{
		static ErrorReporter()
		{
			DialogCaption = "Specifications";
		}

		/// <summary>
		/// Title of every message box shown; "Specifications" until a caller sets it.
		/// </summary>
		public static string DialogCaption { get; set; }

		/// <summary>
		/// Asks a Yes/No question; defaultButton (Yes or No) is the button that Enter presses.
		/// Returns DialogResult.Yes or DialogResult.No.
		/// </summary>
		public static DialogResult AskYesNoQuestion( string question, DialogResult defaultButton )
		{
			MessageBoxDefaultButton button = defaultButton == DialogResult.No ? MessageBoxDefaultButton.Button2 : MessageBoxDefaultButton.Button1;

			return MessageBox.Show( question, DialogCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, button );
		}

		/// <summary>
		/// Shows the exception's message as an error.
		/// </summary>
		public static void ReportError( Exception ex )
		{
			ReportError( ex.Message );
		}

		/// <summary>
		/// Shows the message as an error.
		/// </summary>
		public static void ReportError( string message )
		{
			MessageBox.Show( message, DialogCaption, MessageBoxButtons.OK, MessageBoxIcon.Error );
		}

		/// <summary>
		/// Shows an information message.
		/// </summary>
		public static void ShowMessage( string message )
		{
			ShowMessage( message, MessageBoxIcon.Information );
		}

		/// <summary>
		/// Shows a message with the given icon.
		/// </summary>
		public static void ShowMessage( string message, MessageBoxIcon icon )
		{
			MessageBox.Show( message, DialogCaption, MessageBoxButtons.OK, icon );
		}

		/// <summary>
		/// Shows the message and the exception's message below it, with the whole exception
		/// (type and stack trace) instead when showDetails is true, and offers Retry and Cancel.
		/// Returns DialogResult.Retry or DialogResult.Cancel.
		/// </summary>
		public static DialogResult ShowRetryCancelMessage( string message, Exception ex, bool showDetails )
		{
			string text = message + Environment.NewLine + Environment.NewLine + ( showDetails ? ex.ToString() : ex.Message );

			return MessageBox.Show( text, DialogCaption, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning );
		}
	}
}
