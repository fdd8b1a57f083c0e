using System.ComponentModel;
using System.Windows.Forms;

namespace Belmebex.Especs
{
    public class BaseDocumentListBox : ListBox
    {
        private System.ComponentModel.IContainer components;

        public BaseDocumentListBox()
            : base()
        {
            InitializeComponent();
        }

        #region Properties

        public BaseDocument SelectedBaseDocument
        {
            get { return this.SelectedItem as BaseDocument; }
            set { this.SelectedItem = value; }
        }

        #endregion Properties

        public void Populate()
        {
            this.Items.Clear();

            foreach (BaseDocument baseDoc in BaseDocuments.GetBaseDocuments())
            {
                this.Items.Add(baseDoc);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion Component Designer generated code
    }
}
