/*
 * Reuses the entity-name and field-selection form for splitting a satellite. It collapses the
 * control's middle panel and sets its own title.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class FormSplitSatelliteWpf : FormEntityNameAndSelectFieldsWpf
    {
        public FormSplitSatelliteWpf() : base()
        {
            addElementToDenormFormControl.panelMid.Visibility = System.Windows.Visibility.Collapsed;

        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            Title                = Strings.SplitSatellite;
        }
    }
}
