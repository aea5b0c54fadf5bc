using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DataShared;
using Utilities;
using Utilities.Diagnostic;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace VDrawHelper
{
    /// <summary>
    /// The tag dialog and saving a drawing back into the database archive.
    /// </summary>
    public static class VDrawUIHelper
    {
        public const string TagPropertyName = "TAG";

        /// <summary>
        /// Asks for a tag, starting from currentTag (may be null). Returns OK or Cancel; tag is
        /// the entered text (trimmed), or currentTag when cancelled.
        /// </summary>
        public static DialogResult ShowDrawTagDialog(LanguageEnum language, string currentTag, out string tag)
        {
            using (Form form = new Form())
            {
                form.Text = Texts.Get("tag_title");
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.ClientSize = new Size(320, 90);

                Label label = new Label() { Text = Texts.Get("tag_label"), Location = new Point(10, 15), AutoSize = true };
                TextBox textBox = new TextBox() { Name = "txtTag", Location = new Point(60, 12), Width = 250 };
                Button ok = new Button() { Text = Texts.Get("ok"), DialogResult = DialogResult.OK, Location = new Point(150, 52), Width = 75 };
                Button cancel = new Button() { Text = Texts.Get("cancel"), DialogResult = DialogResult.Cancel, Location = new Point(235, 52), Width = 75 };
                form.Controls.AddRange(new Control[] { label, textBox, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                InterfaceShared.Interface.ChangeLanguageForm(form, language);
                textBox.Text = currentTag ?? "";

                DialogResult result = form.ShowDialog();
                tag = result == DialogResult.OK ? textBox.Text.Trim() : currentTag;
                return result;
            }
        }

        /// <summary>Sets the figure's TAG property, adding it when missing.</summary>
        public static void UpdateTag(vdFigure figure, string tag)
        {
            vdXProperty property = figure.XProperties.FindName(TagPropertyName);
            if (property == null)
            {
                property = figure.XProperties.Add(TagPropertyName);
            }
            property.PropValue = tag ?? "";
        }

        /// <summary>
        /// Saves the drawing as .vdml into entry zipFileEntry of the password-protected archive
        /// dbFilePath (made when missing). The drawing is first written to a temporary file in
        /// tempFolder (the system temporary folder when null), which is deleted afterwards.
        /// Shows err_save and returns false on failure.
        /// </summary>
        public static bool SaveDoc(Form owner, vdDocument doc, string dbFilePath, string dbZipCode, string zipFileEntry, string tempFolder)
        {
            string tempFile = null;
            Cursor cursor = owner != null ? owner.Cursor : null;
            bool saved = false;
            try
            {
                if (owner != null)
                {
                    owner.Cursor = Cursors.WaitCursor;
                }
                if (doc != null && !string.IsNullOrEmpty(dbFilePath) && !string.IsNullOrEmpty(zipFileEntry))
                {
                    string folder = string.IsNullOrEmpty(tempFolder) ? Path.GetTempPath() : tempFolder;
                    Directory.CreateDirectory(folder);
                    tempFile = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".vdml");
                    if (doc.SaveAs(tempFile) && File.Exists(tempFile))
                    {
                        Helper.ZipHelper.UpdateFile(dbFilePath, zipFileEntry, tempFile, dbZipCode);
                        saved = true;
                    }
                }
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
            finally
            {
                if (tempFile != null && File.Exists(tempFile))
                {
                    File.Delete(tempFile);
                }
                if (owner != null)
                {
                    owner.Cursor = cursor;
                }
            }

            if (!saved)
            {
                MessageBoxUtil.GetDialogResult("err_save");
            }
            return saved;
        }
    }
}
