/*
 * Shows, in a three-column list, every figure that has a TAG extended property, taken from the
 * active layout and from each block's entities. Reload stores the document and the archive
 * settings, then rebuilds the list. EditSelected uses those stored values, so Reload must run
 * before any edit. An edit writes the new tag onto the figure, saves through
 * VDrawUIHelper.SaveDoc, and then calls Reload so the list shows the new value.
 */
using System;
using System.Windows.Forms;
using DataShared;
using Utilities;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace VDrawHelper.Controls
{
    /// <summary>
    /// Lists the figures that carry a TAG property, in the layout and in every block; double-click
    /// or Edit Tag changes the selected figure's tag and saves the drawing like Add Tag.
    /// </summary>
    public class DrawTagListControl : UserControl
    {
        private readonly ListView _list;
        private readonly Button _btnEdit;

        /// <summary>
        /// Context kept from the last Reload for EditSelected. Until Reload passes a document, _doc
        /// is null, so SaveDoc returns false and shows err_save.
        /// </summary>
        private Form _owner;
        private LanguageEnum _language;
        private vdDocument _doc;
        private string _dbFilePath;
        private string _zipFileEntry;
        private string _dbZipCode;
        private string _tempFolder;

        public DrawTagListControl()
        {
            Width = 520;
            Height = 340;

            _list = new ListView();
            _list.Name = "lvTags";
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.MultiSelect = false;
            // Keeps the selected row highlighted while the Edit Tag button has focus.
            _list.HideSelection = false;
            _list.Dock = DockStyle.Fill;
            _list.Columns.Add(Texts.Get("col_kind"), 110);
            _list.Columns.Add(Texts.Get("col_layer"), 100);
            _list.Columns.Add(Texts.Get("col_tag"), 160);
            _list.DoubleClick += (sender, e) => EditSelected();

            _btnEdit = new Button();
            _btnEdit.Name = "btnEdit";
            _btnEdit.Text = Texts.Get("edit");
            _btnEdit.Dock = DockStyle.Bottom;
            _btnEdit.Click += (sender, e) => EditSelected();

            // The Fill list is added before the Bottom button. The button therefore claims its
            // strip first, and the list fills what remains.
            Controls.Add(_list);
            Controls.Add(_btnEdit);
        }

        public void Reload(Form owner, LanguageEnum language, vdDocument doc, string dbFilePath, string zipFileEntry, string dbZipCode, string tempFolder)
        {
            _owner = owner;
            _language = language;
            _doc = doc;
            _dbFilePath = dbFilePath;
            _zipFileEntry = zipFileEntry;
            _dbZipCode = dbZipCode;
            _tempFolder = tempFolder;

            // Clear matters because Reload also runs after every edit; BeginUpdate/EndUpdate stop
            // the list repainting while rows are added. A null doc still stores the context but
            // leaves the list empty.
            _list.BeginUpdate();
            _list.Items.Clear();
            if (doc != null)
            {
                if (doc.ActiveLayOut != null)
                {
                    foreach (vdFigure figure in doc.ActiveLayOut.Entities)
                    {
                        AddItem(figure);
                    }
                }
                // Each block's own entities are listed separately, so a tagged figure inside a
                // block appears once per block that holds it.
                foreach (vdBlock block in doc.Blocks)
                {
                    foreach (vdFigure figure in block.Entities)
                    {
                        AddItem(figure);
                    }
                }
            }
            _list.EndUpdate();
        }

        private void AddItem(vdFigure figure)
        {
            if (figure == null)
            {
                return;
            }
            // Figures without a TAG property are skipped, whatever their layer or kind.
            vdXProperty property = figure.XProperties.FindName(VDrawUIHelper.TagPropertyName);
            if (property == null)
            {
                return;
            }
            ListViewItem item = new ListViewItem(figure.GetType().Name);
            item.SubItems.Add(figure.Layer != null ? figure.Layer.Name : "");
            item.SubItems.Add(property.PropValue != null ? property.PropValue.ToString().Trim() : "");
            // The item keeps the figure itself, so EditSelected can change it directly. Sub-item 2
            // holds the trimmed tag, which becomes the dialog's starting text.
            item.Tag = figure;
            _list.Items.Add(item);
        }

        private void EditSelected()
        {
            // MultiSelect is off, so this fires only when nothing is selected. The "err_" prefix
            // gives the box an error icon.
            if (_list.SelectedItems.Count != 1)
            {
                MessageBoxUtil.GetDialogResult("err_noselect");
                return;
            }
            vdFigure figure = (vdFigure)_list.SelectedItems[0].Tag;
            string current = _list.SelectedItems[0].SubItems[2].Text;

            string tag;
            // On Cancel nothing is changed or saved.
            if (VDrawUIHelper.ShowDrawTagDialog(_language, current, out tag) == DialogResult.OK)
            {
                VDrawUIHelper.UpdateTag(figure, tag);
                // SaveDoc takes its arguments in the order path, code, entry, unlike Reload's
                // path, entry, code. The figure keeps its new tag even when saving fails; SaveDoc
                // itself shows err_save then.
                if (VDrawUIHelper.SaveDoc(_owner, _doc, _dbFilePath, _dbZipCode, _zipFileEntry, _tempFolder))
                {
                    MessageBoxUtil.GetDialogResult("success_save");
                }
                // Reload runs whether or not the save succeeded, so the list always shows the tag
                // now on the figure.
                Reload(_owner, _language, _doc, _dbFilePath, _zipFileEntry, _dbZipCode, _tempFolder);
            }
        }
    }
}
