using System.Windows.Forms;
using DataShared;
using Utilities;

namespace InterfaceHelper
{
    /// <summary>
    /// Applies the program's texts to dialogs.
    /// </summary>
    public static class InterfaceHelper
    {
        /// <summary>
        /// The save dialogs set their English titles and filters themselves; only a missing title
        /// is filled in.
        /// </summary>
        public static void ChangeLanguageFileDialog(FileDialog dialog)
        {
            if (string.IsNullOrEmpty(dialog.Title))
            {
                dialog.Title = Texts.Get("save_title");
            }
        }
    }
}

namespace InterfaceShared
{
    public static class Interface
    {
        /// <summary>
        /// Replaces every caption of the form and its controls that is a text key by the text for
        /// it (text boxes hold user data and are left alone). With English as the only language
        /// the language changes nothing further.
        /// </summary>
        public static void ChangeLanguageForm(Form form, LanguageEnum language)
        {
            Apply(form);
        }

        private static void Apply(Control control)
        {
            if (!(control is TextBoxBase) && Texts.Contains(control.Text))
            {
                control.Text = Texts.Get(control.Text);
            }
            foreach (Control child in control.Controls)
            {
                Apply(child);
            }
        }
    }
}
