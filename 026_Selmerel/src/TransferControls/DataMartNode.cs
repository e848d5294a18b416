/*
 * Represents a data mart as a tree node: Name keeps the last accepted label, and Text is what the
 * tree displays. Before an edit, Text is reset from Name. After an edit, a cancelled or missing
 * label restores Text from Name, while an accepted label is copied into Name.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class DataMartNode : TreeNode
    {
        public bool Renamable { get; set; }


        public DataMartNode(string text) : base(text)
        {
            Name = text;
            Renamable = true;
            AssignImages();
        }

        public virtual void AssignImages()
        {
            ImageKey = SelectedImageKey = "Database16";
        }

        public virtual void HandleBeforeEdit(NodeLabelEditEventArgs e)
        {
            Text = Name;
        }

        public virtual void HandleAfterEdit(NodeLabelEditEventArgs e)
        {
            // WinForms passes a null Label when the user presses Escape or leaves the text
            // unchanged.
            if (e.CancelEdit || e.Label == null)
            {
                Text = Name;
                return;
            }
            try
            {
                Name = e.Label;
            }
            catch (TransferException ex)
            {
                InfoBox.ShowError(ex);
            }
        }
    }
}
