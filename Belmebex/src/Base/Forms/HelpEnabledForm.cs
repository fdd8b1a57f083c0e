using System.IO;
using System.Windows.Forms;

namespace Belmebex.Base.Forms
{
	/// <summary>
	/// A form that opens its help file, at its topic, when the user asks for help (F1).
	/// </summary>
	public class HelpEnabledForm : PersistentForm
	{
		/// <summary>
		/// Gets or sets the path of the help file (.chm). Without it, help requests go to the
		/// form's HelpRequested handlers as usual.
		/// </summary>
		public string HelpFilePath { get; set; }

		/// <summary>
		/// Gets or sets the topic opened in the help file, e.g. "Setting_an_Assembly_Code" (the
		/// page "Setting_an_Assembly_Code.htm"). Without it, the table of contents opens.
		/// </summary>
		public string HelpTopicName { get; set; }

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);

			if (hevent.Handled || string.IsNullOrEmpty(HelpFilePath))
			{
				return;
			}

			if (string.IsNullOrEmpty(HelpTopicName))
			{
				Help.ShowHelp(this, HelpFilePath, HelpNavigator.TableOfContents);
			}
			else
			{
				var topic = Path.HasExtension(HelpTopicName) ? HelpTopicName : HelpTopicName + ".htm";
				Help.ShowHelp(this, HelpFilePath, HelpNavigator.Topic, topic);
			}

			hevent.Handled = true;
		}
	}
}
