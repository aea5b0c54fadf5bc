// Stand-in for the third-party tool strip (Syncfusion.Windows.Forms.Tools.ToolStripEx), written
// from its callers. It is a plain ToolStrip: the caption image and caption visibility are only
// stored; no caption is drawn and none of the vendor's styling or office-style features exist.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class ToolStripEx : ToolStrip
    {
        public Image Image { get; set; }

        public bool ShowCaption { get; set; }
    }
}
