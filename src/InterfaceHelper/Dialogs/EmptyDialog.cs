/*
 * Base form that asks Yes/No before closing while showFormClosing is true. Answering No cancels
 * the close.
 */
using System.Windows.Forms;
using Utilities;

namespace InterfaceHelper.Dialogs
{
    /// <summary>
    /// An empty host form. While showFormClosing is true, closing asks for confirmation.
    /// </summary>
    public class EmptyDialog : Form
    {
        /// <summary>
        /// Set to false to let the form close without the question.
        /// </summary>
        public bool showFormClosing = true;

        public EmptyDialog()
        {
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // No question is asked when the close is already cancelled.
            if (showFormClosing && !e.Cancel)
            {
                DialogResult answer = MessageBox.Show(this, Texts.Get("confirm_close"), Texts.Get("caption_confirm"),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (answer == DialogResult.No)
                {
                    e.Cancel = true;
                }
            }
            // The base call raises FormClosing, so its handlers see the user's answer in e.Cancel.
            base.OnFormClosing(e);
        }
    }
}
