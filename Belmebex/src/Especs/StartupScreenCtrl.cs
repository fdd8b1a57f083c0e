/*
 * Shows a start page with up to five recent-project buttons and a browser pane for version
 * information. The browser pane appears only after a request to HomeURL succeeds. The host sets
 * the Project fields and calls LoadProjectList, then sets HomeURL and VersionUrl and calls
 * updateDocument. A project button click sends openprojectmessageid to mainwndhandle, passing the
 * button's zero-based index as wparam. When a page finishes loading, its title is read as an
 * integer and BPMImageID is set to that number plus one.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Belmebex.Especs
{
    public partial class StartupScreenCtrl : UserControl
    {
        /// <summary>
        /// updateDocument turns an empty value into "0"; after a page load, a title of "41" makes
        /// it "42".
        /// </summary>
        public string BPMImageID = "";
        public string HomeURL = "";
        /// <summary>
        /// Window handle and message id used by every project button's SendMessage call; both start
        /// at 0.
        /// </summary>
        public int mainwndhandle = 0;
        public int openprojectmessageid = 0;

        /// <summary>
        /// Copy of BPMImageID taken before the reachability check and written back on either
        /// failure path.
        /// </summary>
        String BPMID_Internal;

        /// <summary>
        /// A non-empty name becomes the label of the matching button and makes that button visible.
        /// </summary>
        public string Project1 = "";
        public string Project2 = "";
        public string Project3 = "";
        public string Project4 = "";
        public string Project5 = "";

        public string VersionUrl = "";

        [DllImport("user32", CharSet = CharSet.Auto)]
        private static extern int SendMessage(int hwnd, int msg, int wparam, int lparam);

        public StartupScreenCtrl()
        {
            InitializeComponent();

            this.SuspendLayout();

            webBrowserVersions.Visible = false;

            button_Project1.Visible    = false;
            button_Project2.Visible    = false;
            button_Project3.Visible    = false;
            button_Project4.Visible    = false;
            button_Project5.Visible    = false;

            // The Project fields are all still empty here, so no button is shown until the host
            // sets them and calls LoadProjectList again.
            LoadProjectList();

            this.ResumeLayout();
        }

        public void LoadProjectList()
        {
            // A button is only ever shown here, never hidden, so clearing a name later leaves its
            // old button visible.
            if(Project1 != "")
            {
                button_Project1.Text     = Project1;
                button_Project1.Visible  = true;
            }

            if(Project2 != "")
            {
                button_Project2.Text     = Project2;
                button_Project2.Visible  = true;
            }

            if(Project3 != "")
            {
                button_Project3.Text     = Project3;
                button_Project3.Visible  = true;
            }

            if(Project4 != "")
            {
                button_Project4.Text     = Project4;
                button_Project4.Visible  = true;
            }

            if(Project5 != "")
            {
                button_Project5.Text     = Project5;
                button_Project5.Visible  = true;
            }
        }

        public void updateDocument()
        {
            this.SuspendLayout();

            if(BPMImageID == "")
            {
                BPMImageID = "0";
            }

            BPMID_Internal = BPMImageID;
            
            // The request only tests whether HomeURL answers; the response is closed without being
            // read.
            try
            {
                HttpWebRequest  req  = (HttpWebRequest)WebRequest.Create(HomeURL);
                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                resp.Close();
            }
            catch(WebException)
            {
                BPMImageID                     = BPMID_Internal;
                // On a WebException the maintenance text and picture are shown and the browser
                // stays hidden.
                textBoxVersionsAltText.Visible = true;
                pictureBoxUnderMaintenance.Visible = true;
                this.ResumeLayout();
                return;
            }
            catch(PingException)
            {
                // This path restores the value but shows neither the maintenance text nor the
                // browser.
                BPMImageID = BPMID_Internal;
                this.ResumeLayout();
                return;
            }

            textBoxVersionsAltText.Visible     = false;
            pictureBoxUnderMaintenance.Visible = false;
            // new Uri throws if VersionUrl is empty or relative, because only WebException and
            // PingException are caught above.
            webBrowserVersions.Url             = new Uri(VersionUrl);
            webBrowserVersions.Visible         = true;

            this.ResumeLayout();
        }

        private void button_Project1_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            // SendMessage blocks until the target window has handled the message, so the wait
            // cursor stays on during that work; wparam 0 through 4 identifies buttons 1 through 5.
            SendMessage(mainwndhandle, openprojectmessageid, 0, 0);
            this.Cursor = Cursors.Default;
        }

        private void button_Project2_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            SendMessage(mainwndhandle, openprojectmessageid, 1, 0);
            this.Cursor = Cursors.Default;
        }

        private void button_Project3_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            SendMessage(mainwndhandle, openprojectmessageid, 2, 0);
            this.Cursor = Cursors.Default;
        }

        private void button_Project4_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            SendMessage(mainwndhandle, openprojectmessageid, 3, 0);
            this.Cursor = Cursors.Default;
        }

        private void button_Project5_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            SendMessage(mainwndhandle, openprojectmessageid, 4, 0);
            this.Cursor = Cursors.Default;
        }

        private void panelMain_Paint(object sender, PaintEventArgs e)
        {

        }

        private void webBrowserVersions_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // An empty title leaves BPMImageID unchanged. A non-numeric title makes Convert throw,
            // and the catch resets the value to "0".
            if(webBrowserVersions.DocumentTitle != "")
            {
                String BPMChangeVersion = webBrowserVersions.DocumentTitle;
                try
                {
                    BPMImageID = Convert.ToString(Convert.ToInt32(BPMChangeVersion) + 1);
                }
                catch(SystemException)
                {
                    BPMImageID = "0";
                }
            }
        }
    }
}
