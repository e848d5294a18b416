/*
 * Carries an item's text and index for an event, both fixed when the object is constructed.
 */
using System;

namespace Selmerel.WindowsControls
{
    public class NewOptionEventArgs : EventArgs
    {
        /// <summary>
        /// These defaults are always overwritten by the only constructor.
        /// </summary>
        private readonly int _ItemIndex = -1;
        private readonly string _ItemText = "";

        public NewOptionEventArgs(string itemtext, int itemindex)
        {
            _ItemText = itemtext;
            _ItemIndex = itemindex;
        }

        public string ItemText => _ItemText;

        public int ItemIndex => _ItemIndex;
    }
}
