/*
 * Merge variant of the join/merge editor. It sets the control name and, after the base
 * localization runs, relabels the two sort check boxes with the shared join/merge input texts.
 */
using System.ComponentModel;
using System.Windows.Controls;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface;


namespace Selmerel.Controls
{
    public class MergeEditorControlWPF : JoinMergeBaseEditorControlWPF
    {
        public MergeEditorControlWPF() : base()
        {
            Name = "MergeEditorControl";
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            checkBoxSortLeft.Content = Localizable.Controls.JoinMergeBaseEditorControl_checkBoxSortInput1_Text;
            checkBoxSortRight.Content = Localizable.Controls.JoinMergeBaseEditorControl_checkBoxSortInput2_Text;
        }
    }
}
