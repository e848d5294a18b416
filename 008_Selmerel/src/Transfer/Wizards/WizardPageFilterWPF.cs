/*
 * Declares the wizard page for filter transformation properties; once the page loads, it tells its
 * filter editor to set the visibility of the push-down option.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using System.Windows;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Filter Transformation Properties", Tooltip = "Filter Transformation Properties")]
    public class WizardPageFilterWPF : WizardPageFlowBaseWPF
    {
        public WizardPageFilterWPF()
        {
            // WPF can raise Loaded again when the page is added back to the visual tree, so the
            // visibility update runs each time that happens.
            Loaded += (_, _) => OnLoad(EventArgs.Empty);
        }

        protected override Type EditorControlType => typeof(FilterControlWPF);

        protected FilterControlWPF filterEditorControl;

        protected void OnLoad(EventArgs e)
        {
            var filterControl = editorControl as FilterControlWPF;
            filterControl.SetShowPushDownVisibility();
        }
    }
}
