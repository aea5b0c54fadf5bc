// Stand-in for the third-party CAD library (command line): passes a posted command to the drawing
// control. No window, history or typed input; only "zw" (zoom window) and "pan" are known.
using VectorDraw.Professional.Control;

namespace vdControls
{
    public class vdCommandLine
    {
        private readonly VectorDrawBaseControl _control;

        internal vdCommandLine(VectorDrawBaseControl control)
        {
            _control = control;
        }

        /// <summary>Starts the command; the control's next clicks give its points.</summary>
        public void PostExecuteCommand(string command)
        {
            _control.StartCommand(command);
        }
    }
}
