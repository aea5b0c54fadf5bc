/*
 * Maps case-sensitive text keys to their English texts. Get falls back to the key itself, so an
 * unknown key or an already-translated caption passes through unchanged. Contains lets
 * ChangeLanguageForm replace only captions that are keys.
 */
using System.Collections.Generic;

namespace Utilities
{
    /// <summary>
    /// The program's user-visible texts by key. English only.
    /// </summary>
    public static class Texts
    {
        /// <summary>
        /// The err_ and success_ prefixes choose the icon and caption in MessageBoxUtil.
        /// </summary>
        private static readonly Dictionary<string, string> _texts = new Dictionary<string, string>()
        {
            { "success_save", "The file has been saved." },
            { "err_save", "The file could not be saved." },
            { "err_noselect", "Please select exactly one object." },
            { "caption_info", "Information" },
            { "caption_error", "Error" },
            { "caption_warning", "Warning" },
            { "caption_confirm", "Confirm" },
            { "confirm_close", "Do you want to close this window?" },
            { "save_title", "Save as" },
            { "tag_title", "Tag" },
            { "tag_label", "Tag:" },
            { "ok", "OK" },
            { "cancel", "Cancel" },
            { "edit", "Edit Tag" },
            { "col_kind", "Kind" },
            { "col_layer", "Layer" },
            { "col_tag", "Tag" },
        };

        public static bool Contains(string key)
        {
            // Matching is exact, so "OK" is not the key "ok". A caption that already holds its
            // text is left as it is.
            return key != null && _texts.ContainsKey(key);
        }

        /// <summary>The text for the key, or the key itself when there is none.</summary>
        public static string Get(string key)
        {
            string text;
            // A null key returns null. The check is needed because TryGetValue throws on null.
            return key != null && _texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
