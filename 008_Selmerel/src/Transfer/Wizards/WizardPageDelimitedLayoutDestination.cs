/*
 * Wizard page for the destination side of a delimited transfer. For a flat layout it shows the
 * fields grid, and for a tree layout it shows a tree editor. A flat layout is rebuilt either by a
 * layout builder driven by the setting's building options or from a layout spec. Both paths keep
 * the old layout's writer options and replace Setting.Destination with the new layout. Assigning a
 * sample file path clears the fields and triggers a rebuild.
 */
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Infragistics.Win.UltraWinGrid;
using System.ComponentModel;
using Selmerel.DataModel;
using Selmerel.Persistence;
using QuaneniaSoftware.UIStudio.Bar;
using System.Windows.Forms;
using Selmerel.WindowsControls;
using Selmerel.Transfer.UiSupport;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(Title = "Destination Fields", ImageName = "LayoutPage", Tooltip = "Review destination file layout. You can refresh layout by clicking on the refresh icon; you can also change the order of the fields by clicking on the up and down arrows.")]
    public class WizardPageDelimitedLayoutDestination : WizardPageDelimitedLayout, IDestinationLayoutPage
    {
        private string _SampleFilePath;
        private System.ComponentModel.IContainer components = null;
        private Selmerel.BaseControls.IDE.LayoutEditorControl treeView;

        public WizardPageDelimitedLayoutDestination()
        {
            InitializeComponent();
            FieldsEditor = new DestinationDelimitedFieldsEditor();
        }

        protected override string LayoutCustomPropertyName
        {
            get { return "GridLayoutDelimitedDestination"; }
        }

        /// <summary>
        /// The current destination fields are discarded before the rebuild, so it starts from an
        /// empty field list.
        /// </summary>
        public string SampleFilePath
        {
            set
            {
                _SampleFilePath = value;
                Setting.Destination.Fields.Clear();
                RebuildLayout();
            }
            get { return _SampleFilePath; }
        }

        /// <summary>
        /// Copied into the destination's layout building options in BuildLayout before each build.
        /// </summary>
        public LayoutBuildingDefaultMode LayoutBuildingDefaultMode { get; set; }

        protected override void OnSettingChanged()
        {
            // Only flat layouts get the grid set up here; the base handler runs afterwards in both
            // cases.
            if (!((DelimitedLayout)Setting.Destination).IsTreeLayout)
            {
                SetupFlatLayout();
            }

            base.OnSettingChanged();
        }

        protected override void OnActionChanged()
        {
            base.OnActionChanged();

            // ItemData is cast directly, so here it must implement IHasLayout; a tree layout then
            // gets the tree editor.
            var hasLayout = (IHasLayout)ItemData;
            if (hasLayout.Layout.IsTreeLayout)
            {
                SetupTreeLayout(treeView, hasLayout);
            }
        }

        public override bool CanRefresh
        {
            get
            {
                // Uses ItemData's layout when it has one, otherwise the destination layout; tree
                // layouts can never be refreshed.
                var layout = ((ItemData is IHasLayout) ? ((IHasLayout)ItemData).Layout : Setting.Destination);

                if (layout.IsTreeLayout)
                {
                    return false;
                }

                return base.CanRefresh;
            }
        }

        private void SetupFlatLayout()
        {
            FieldsEditor.Visible = true;

            base.OnSettingChanged();
            FieldsEditor.CurrentInstance = Setting.Destination;

            // An empty field list marks the layout for building, unless the destination suppresses
            // layout building.
            if (Setting.Destination.Fields.Count == 0 &&
                !Setting.Destination.SuppressLayoutBuilding)
            {
                IsLayoutBuildNeeded = true;
            }

            base.OnSettingChanged();
            treeView.Visible = false;
        }

        protected override void BuildLayout(DesignerContext context)
        {
            base.BuildLayout(context);

            // Writer options are captured before the destination is replaced, so the new layout
            // carries the same writer options as the one it replaces.
            var writerOptions = ((DelimitedLayout)Setting.Destination).WriterOptions;

            var binder = new LayoutBuilder();
            // The building options receive the current setting and default mode before the builder
            // reads them.
            Setting.Destination.LayoutBuildingOptions.Setting = Setting;
            Setting.Destination.LayoutBuildingOptions.LayoutBuildingDefaultMode = LayoutBuildingDefaultMode;
            var layout = (DelimitedLayout)binder.BuildLayout(Setting.Destination.LayoutBuildingOptions, context);
            layout.WriterOptions = writerOptions;
            // The hierarchical flag is also carried over from the old destination.
            layout.IsHierarchicalFile = Setting.Destination.IsHierarchicalFile;
            Setting.Destination = layout;
        }

        protected override void CreateLayoutUsingLayoutSpecInfo(LayoutSpecInfo layoutSpecInfo, DesignerContext context)
        {
            try
            {
                // Writer options are kept the same way as in BuildLayout. If building from the
                // spec throws a TransferException, the error is shown and Setting.Destination is
                // left unchanged.
                var writerOptions = ((DelimitedLayout)Setting.Destination).WriterOptions;


                var builder = new DelimitedLayoutBuilderFromSpec(layoutSpecInfo);
                var delimitedLayout = (DelimitedLayout)builder.Build(context);
                delimitedLayout.WriterOptions = writerOptions;

                Setting.Destination = delimitedLayout;
            }
            catch (TransferException ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        protected override void AddLayoutBuilderCommands(BarCommandLinkCollection links)
        {
            base.AddLayoutBuilderCommands(links);
            links.Add(CreateLayoutCommand(typeof(BuildDelimitedDestinationFromSampleFile)));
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
            this.treeView = new Selmerel.BaseControls.IDE.LayoutEditorControl();
            this.SuspendLayout();
            // 
            // _PanelBuilder
            // 
            this._PanelBuilder.Location = new System.Drawing.Point(3, 122);
            // 
            // layoutContainer
            // 
            this.layoutContainer.Size = new System.Drawing.Size(686, 484);
            // 
            // treeView
            // 
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.BackColor = System.Drawing.SystemColors.Window;
            this.treeView.Location = new System.Drawing.Point(0, 0);
            this.treeView.Name = "treeView";
            this.treeView.Size = new System.Drawing.Size(260, 484);
            this.treeView.TabIndex = 9;
            this.treeView.Visible = false;
            // 
            // WizardPageDelimitedLayoutDestination
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeView);
            this.Name = "WizardPageDelimitedLayoutSource";
            this.Size = new System.Drawing.Size(686, 484);
            this.Controls.SetChildIndex(this.treeView, 0);
            this.Controls.SetChildIndex(this.layoutContainer, 0);
            this.Controls.SetChildIndex(this._PanelBuilder, 0);
            this.ResumeLayout(false);
        }
    }
}
