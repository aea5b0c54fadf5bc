/*
 * Wraps a docked VectorDraw framed control, exposing its frame and its current active document,
 * and opens a file into that document only when the path exists; a missing path does nothing.
 */
using System.Windows.Forms;
using vdControls;
using VectorDraw.Professional.vdObjects;

namespace VDrawHelper
{
    public partial class VDComp : System.Windows.Forms.UserControl
    {
        public VDComp()
        {
            InitializeComponent();
        }
        public vdDocument vdDoc
        {
            get { return this.vdFramedControl1.BaseControl.ActiveDocument; }
        }
        public void OpenVDML(string stFilePath)
        {
            if (System.IO.File.Exists(stFilePath))
            {
                vdDoc.Open(stFilePath);
            }
        }
        public vdFramedControl GetVDFrame()
        {
            return this.vdFramedControl1;
        }
    }
}
