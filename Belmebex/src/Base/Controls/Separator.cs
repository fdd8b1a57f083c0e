using System.Windows.Forms;

namespace Belmebex.Base.Controls
{
    /// <summary>A control that displays a horizontal line.</summary>
    public partial class Separator : UserControl
    {
        /// <summary>Initializes a new instance of Separator.</summary>
        public Separator()
        {
            // All layout lives in the designer part. This class adds no behaviour.
            InitializeComponent();
        }
    }
}
