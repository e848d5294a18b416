using System.ComponentModel;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Toggles orthogonal link routing in the dataflow view and swaps the icon to match the current
	/// state.
	/// </summary>
	public class FlowCommandUseOrthogonalLinks : DataflowCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FlowCommandUseOrthogonalLinks"/> class.
        /// </summary>
        public FlowCommandUseOrthogonalLinks()
        {
            Descriptor = Localizable.Commands.FlowCommandUseOrthogonalLinks;

            // In the designer there is no view to query, so the icons are not set up.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                return;
            }

            SetProperties();
        }

        /// <summary>
        /// Gets a value indicating whether the command is currently enabled.
        /// </summary>
        public override bool Enabled => base.Enabled && DataflowView?.FlowDocument?.CanCreateMaps == true;

        /// <summary>
        /// Gets a value indicating whether the command is currently checked.
        /// </summary>
        public override bool Checked => DataflowView != null && DataflowView.UseOrthogonalLinks;

        /// <summary>
        /// Sets the command properties.
        /// </summary>
        private void SetProperties()
        {
            // The icon reflects the current state; the descriptor is the same in both branches.
            if (Checked)
            {
                var image = IconManager.GetImage(Localizable.Images.LinkStraight16);

                ToolbarImage = image;
                MenuImage = image;
                Descriptor = Localizable.Commands.FlowCommandUseOrthogonalLinks;
            }
            else
            {
                var image = IconManager.GetImage(Localizable.Images.Link16);

                ToolbarImage = image;
                MenuImage = image;
                Descriptor = Localizable.Commands.FlowCommandUseOrthogonalLinks;
            }
        }

        /// <summary>
        /// Performs the command.
        /// </summary>
        protected override void Perform()
        {
            DataflowView.UseOrthogonalLinks = !DataflowView.UseOrthogonalLinks;
            // Called after the toggle so the icon reflects the new state.
            SetProperties();
        }
    }
}
