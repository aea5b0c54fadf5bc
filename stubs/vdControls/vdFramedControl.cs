// Stand-in for the third-party CAD library (framed control): a panel holding the drawing control and a
// command line object. It is not the vendor's control: there is no property grid, command line window,
// layout tabs, status bar, menu or tool bar; the layout switches do nothing and the designer properties
// are only kept.
using System.Windows.Forms;
using VectorDraw.Professional.Control;

namespace vdControls
{
    public class vdFramedControl : UserControl
    {
        public enum LayoutStyle
        {
            PropertyGrid,
            CommandLine,
            LayoutTab,
            StatusBar,
            Menu,
            ToolBar,
        }

        private readonly VectorDrawBaseControl _baseControl;
        private readonly vdCommandLine _commandLine;

        public vdFramedControl()
        {
            _baseControl = new VectorDrawBaseControl();
            _baseControl.Dock = DockStyle.Fill;
            Controls.Add(_baseControl);
            _commandLine = new vdCommandLine(_baseControl);
        }

        public VectorDrawBaseControl BaseControl
        {
            get { return _baseControl; }
        }

        public vdCommandLine CommandLine
        {
            get { return _commandLine; }
        }

        public bool DisplayPolarCoord { get; set; }
        public uint HistoryLines { get; set; }
        public uint PropertyGridWidth { get; set; }

        /// <summary>Does nothing: the stand-in has none of these panels.</summary>
        public void SetLayoutStyle(LayoutStyle style, bool visible)
        {
        }
    }
}
