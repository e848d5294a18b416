using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Checkable command that shows or hides action messages in the dataflow view, available only
	/// when licensed.
	/// </summary>
	public class FlowCommandDiagramShowMessages : DataflowCommandBase, ILicensedCommand
    {
        private bool? _IsLicensed;
        /// <summary>
        /// The license lookup runs once per instance and is cached; a license change after the
        /// first query is not picked up by this command.
        /// </summary>
        private bool IsLicensed => _IsLicensed ??= JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed(this);

        /// <summary>
        /// Initializes a new instance of the <see cref="FlowCommandDiagramShowMessages"/> class.
        /// </summary>
        public FlowCommandDiagramShowMessages()
        {
            Descriptor = Localizable.Commands.FlowCommandDiagramShowMessages;

            var image = IconManager.GetImage(Localizable.Images.DataQualityMode16);
            ToolbarImage = image;
            MenuImage = image;
            IsCheckable = true;
        }

        /// <summary>
        /// Gets a value indicating whether the command is currently checked.
        /// </summary>
        public override bool Checked => Enabled && DataflowView.ShowActionMessages;

        /// <summary>
        /// Gets a value indicating whether the command is currently enabled.
        /// </summary>
        public override bool Enabled => base.Enabled && IsLicensed && DataflowView.FlowDocument?.CanCreateMaps == true;

        /// <summary>
        /// Gets the identifier for the command that is to be
        /// used as part of the repository key for licensing in a multiple
        /// licensing structure
        /// </summary>
        public string LicenseCode => "CommandDataQualityMode";

        /// <summary>
        /// Performs this command.
        /// </summary>
        protected override void Perform()
        {
            // Toggles a view-level setting, not a document property, so it is not stored with the
            // flow.
            DataflowView.ShowActionMessages = !DataflowView.ShowActionMessages;
        }
    }
}
