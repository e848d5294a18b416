/*
 * Wizard page for the JSON destination file path. It refreshes the editor control after each item
 * change, and CanMoveNext passes only when the base checks pass and the item has a non-empty file
 * path.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "", Title = "Json Destination FilePath", Tooltip = "Json Destination FilePath")]
    public class WizardPageFileJsonDestinationWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType
        {
            get { return typeof (PageFileJsonDestinationControlWPF); }
        }

        private DataflowItemDataDestinationJson _CurrentItem
        {
            get { return ItemData as DataflowItemDataDestinationJson; }
        }

        protected override void OnActionChanged()
        {
            base.OnActionChanged();
            (editorControl as PageFileJsonDestinationControlWPF).Refresh();
        }

        public override bool CanMoveNext
        {
            get
            {
                if (!base.CanMoveNext)
                    return false;

                return IsLayoutOK();
            }
        }

        /// <summary>
        /// The item is viewed as DataflowItemDataDestinationFile; when ItemData is not that type,
        /// the null-conditional yields null and the layout counts as not OK.
        /// </summary>
        private bool IsLayoutOK()
        {
            return !string.IsNullOrEmpty((_CurrentItem as DataflowItemDataDestinationFile)?.FilePath);
        }
    }
}
