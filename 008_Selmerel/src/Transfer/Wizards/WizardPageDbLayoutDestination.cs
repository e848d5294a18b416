/*
 * Shows the destination table's fields in DestinationDatabaseFieldsEditor and rebuilds them when
 * needed. If the destination has no fields, OnSettingChanged flags a layout build. BuildLayout
 * then passes the destination's LayoutBuildingOptions, plus this page's default mode, to
 * LayoutBuilder, keeps the writer options the user already chose, and puts the new layout into
 * Setting.Destination.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(Title = "Destination Fields", Tooltip = "Review destination table layout. You can refresh layout by clicking on the refresh icon.", ImageName = "LayoutPage")]
    public class WizardPageDbLayoutDestination : WizardPageDbLayout, IDestinationLayoutPage
    {
        private IContainer components;

        public WizardPageDbLayoutDestination()
        {
            InitializeComponent();
            FieldsEditor = new DestinationDatabaseFieldsEditor();
        }

        /// <summary>
        /// Names the custom property under which this page's grid layout is kept, separate from the
        /// source page's.
        /// </summary>
        protected override string LayoutCustomPropertyName => "GridLayoutDBDestination";
        /// <summary>
        /// Copied into the layout-building options on every build, so it only takes effect the next
        /// time BuildLayout runs.
        /// </summary>
        public LayoutBuildingDefaultMode LayoutBuildingDefaultMode { get; set; }


        protected override void OnSettingChanged()
        {
            ((DestinationDatabaseFieldsEditor)FieldsEditor).Setting = Setting;
            FieldsEditor.CurrentInstance = Setting.Destination;
            // The flag is set before base.OnSettingChanged runs, so the base sees that the fields
            // must be built.
            if (Setting.Destination.Fields.Count == 0)
            {
                IsLayoutBuildNeeded = true;
            }

            base.OnSettingChanged();
        }

        protected override void BuildLayout(DesignerContext context)
        {
            base.BuildLayout(context);
            var destination = (DbLayout) Setting.Destination;
            // The writer options are captured before the destination is replaced, because the
            // freshly built layout would otherwise lose the table, strategy and truncate choices.
            var existingWriterOptions = destination.WriterOptions;
            var layoutBuilder = new LayoutBuilder();

            Setting.Destination.LayoutBuildingOptions.Setting = Setting;
            Setting.Destination.LayoutBuildingOptions.LayoutBuildingDefaultMode = LayoutBuildingDefaultMode;
            destination = (DbLayout)layoutBuilder.BuildLayout(Setting.Destination.LayoutBuildingOptions, context);
            destination.LayoutBuildingOptions = Setting.Destination.LayoutBuildingOptions;
            // The writer options are rebuilt from the old ones but tied to the new layout object.
            destination.WriterOptions = new DbWriterOptions(existingWriterOptions, destination);
            Setting.Destination = destination;
        }

        /// <summary>
        /// Adds nothing to the base rebuild.
        /// </summary>
        public override void RebuildLayout()
        {
            base.RebuildLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
