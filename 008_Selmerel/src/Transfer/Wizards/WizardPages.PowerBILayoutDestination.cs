/*
 * Destination fields page for Power BI. On a setting change the fields editor is pointed at the
 * destination and a build is flagged when it has no fields. BuildLayout runs the base build, then
 * passes the destination's LayoutBuildingOptions, filled with the setting and
 * LayoutBuildingDefaultMode, to a LayoutBuilder whose result replaces the destination. Building
 * from spec info uses PowerBILayoutBuilderFromSpec instead, and no layout builder commands are
 * offered.
 */
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "LayoutPage",
        Title = "Destination Fields",
        Tooltip = "Review destination file layout. You can refresh layout by clicking on the refresh icon; you can also change the order of the fields by clicking on the up and down arrows.")]
    public class WizardPagePowerBILayoutDestination : WizardPagePowerBILayout, IDestinationLayoutPage
    {
        private IContainer components;
        protected override string LayoutCustomPropertyName
        {
            get { return "GridLayoutPowerBIDestination"; }
        }

        /// <summary>
        /// Copied into the destination's LayoutBuildingOptions on every BuildLayout call, so it
        /// must be set before a build to take effect.
        /// </summary>
        public LayoutBuildingDefaultMode LayoutBuildingDefaultMode { get; set; }

        public WizardPagePowerBILayoutDestination()
        {
            InitializeComponent();
        }

        protected override void OnSettingChanged()
        {
            // The editor is pointed at the destination before base.OnSettingChanged runs; zero
            // destination fields flags a build, while more fields leave the flag as it was.
            FieldsEditor.CurrentInstance = Setting.Destination;

            if (Setting.Destination.Fields.Count == 0)
            {
                IsLayoutBuildNeeded = true;
            }

            base.OnSettingChanged();
        }

        protected override void BuildLayout(DesignerContext context)
        {
            base.BuildLayout(context);

            LayoutBuilder builder = new LayoutBuilder();

            Setting.Destination.LayoutBuildingOptions.Setting = Setting;
            Setting.Destination.LayoutBuildingOptions.LayoutBuildingDefaultMode = LayoutBuildingDefaultMode;

            RecordLayout layout = (RecordLayout)builder.BuildLayout(Setting.Destination.LayoutBuildingOptions, context);
            // The built layout replaces Setting.Destination outright.
            Setting.Destination = layout;
        }

        protected override void CreateLayoutUsingLayoutSpecInfo(LayoutSpecInfo layoutSpecInfo, DesignerContext context)
        {
            try
            {
                var layoutBuilder = new Transfer.UiSupport.PowerBILayoutBuilderFromSpec(layoutSpecInfo);
                var layout = (RecordLayout)layoutBuilder.Build(context);
                Setting.Destination = layout;
            }
            catch (TransferException exception)
            {
                // A TransferException is shown to the user and leaves Setting.Destination as it
                // was.
                InfoBox.ShowError(exception);
            }
        }

        /// <summary>
        /// Left empty so this page adds no layout builder commands to the links.
        /// </summary>
        protected override void AddLayoutBuilderCommands(QuaneniaSoftware.UIStudio.Bar.BarCommandLinkCollection links)
        {
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
