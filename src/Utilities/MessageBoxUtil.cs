using System.Windows.Forms;

namespace Utilities
{
    /// <summary>
    /// Message boxes for the program's message keys.
    /// </summary>
    public static class MessageBoxUtil
    {
        /// <summary>
        /// Shows the text for the key (the key itself when unknown) and returns the answer. The
        /// caption defaults by the key's prefix: "err_" error, "success_" information, otherwise
        /// warning.
        /// </summary>
        public static DialogResult GetDialogResult(string key, string caption = null)
        {
            MessageBoxIcon icon = MessageBoxIcon.Warning;
            string captionKey = "caption_warning";
            if (key != null && key.StartsWith("err_"))
            {
                icon = MessageBoxIcon.Error;
                captionKey = "caption_error";
            }
            else if (key != null && key.StartsWith("success_"))
            {
                icon = MessageBoxIcon.Information;
                captionKey = "caption_info";
            }
            return MessageBox.Show(Texts.Get(key), caption ?? Texts.Get(captionKey), MessageBoxButtons.OK, icon);
        }
    }
}
