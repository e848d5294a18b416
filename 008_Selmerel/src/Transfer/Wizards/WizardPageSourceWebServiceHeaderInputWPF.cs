/*
 * Runs the headers page, which refreshes its headers input control's layout whenever the user
 * leaves it forward or back, but only after the inherited navigation check allows the move.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "TreeLayoutPage", Title = "Headers", Tooltip = "Custom Headers Properties")]
    public class WizardPageSourceWebServiceHeaderInputWPF : WizardPageFlowBaseWPF
    {
        /// <summary>
        /// Gets the type of the editor control.
        /// </summary>
        /// <value>
        /// The type of the editor control.
        /// </value>
        protected override Type EditorControlType
        {
            get { return typeof(LegacyRestClientHeadersInputWPF); }
        }

        /// <summary>
        /// The cast is evaluated on each access; it gives null if the editor control is of another
        /// type.
        /// </summary>
        private LegacyRestClientHeadersInputWPF _LegacyRestClientHeadersInputWPFControl => editorControl as LegacyRestClientHeadersInputWPF;

        public override bool CanMoveNext
        {
            get
            {
                if (!base.CanMoveNext)
                {
                    return false;
                }

                // The refresh runs only on an allowed move; a blocked move leaves the layout
                // unchanged.
                _LegacyRestClientHeadersInputWPFControl.RefreshLayout();

                return true;
            }
        }

        public override bool CanMoveBack
        {
            get
            {
                if (!base.CanMoveBack)
                {
                    return false;
                }

                // The same refresh runs on the backward path.
                _LegacyRestClientHeadersInputWPFControl.RefreshLayout();

                return true;
            }
        }
    }
}
