/*
 * Wizard page for the source side of a delimited transfer. It works like the destination page but
 * reads and writes Setting.Source. For flat layouts it shows an editable fields grid and flags a
 * build when the source has no fields. Tree layouts get the tree editor when the action changes. A
 * build uses the layout spec when one is set; otherwise it scans the source file with a delimited
 * layout builder, which is kept in _Builder so the base page can report progress and request a
 * stop.
 */
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Infragistics.Win.UltraWinGrid;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Selmerel.DataModel;
using Selmerel.Persistence;
using Selmerel.Transfer.UiSupport;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(Title = "Source Fields", ImageName = "LayoutPage", Tooltip = "Review source file layout. You can refresh layout by clicking on the refresh icon.")]
    public class WizardPageDelimitedLayoutSource  : WizardPageDelimitedLayout , ISourceLayoutPage
	{
        private System.ComponentModel.IContainer components = null;
        private Selmerel.BaseControls.IDE.LayoutEditorControl treeView;

        public WizardPageDelimitedLayoutSource()
		{
            InitializeComponent();
            FieldsEditor = new SourceDelimitedFieldsEditor();
            // Unlike the destination grid, the source grid is editable.
            FieldsEditor.ReadOnly = false;
		}

        protected override string LayoutCustomPropertyName
        {
            get { return "GridLayoutDelimitedSource"; }
        }

        public override bool CanRefresh
        {
            // Refresh is offered only when the source file is not hierarchical.
            get { return !Setting.Source.IsHierarchicalFile; }
        }

        protected override void OnSettingChanged()
        {
            // The base handler is reached only through SetupFlatLayout, so a tree layout skips it
            // here.
            if (!((DelimitedLayout)Setting.Source).IsTreeLayout)
            {
                SetupFlatLayout();
            }
        }

        protected override void OnActionChanged()
        {
            base.OnActionChanged();

            var hasLayout = (IHasLayout) ItemData;
            if (hasLayout.Layout.IsTreeLayout)
            {
                SetupTreeLayout(treeView, hasLayout);
            }
        }

        private void SetupFlatLayout()
        {
            FieldsEditor.Visible = true;

            base.OnSettingChanged();
            FieldsEditor.CurrentInstance = Setting.Source;

            if (Setting.Source.Fields.Count == 0 &&
                !Setting.Source.SuppressLayoutBuilding)
            {
                IsLayoutBuildNeeded = true;
            }

            base.OnSettingChanged();
            treeView.Visible = false;
        }

        protected override void BuildLayout(DesignerContext context)
        {
            base.BuildLayout(context);

            // A spec, when present, takes priority and the file scan below is skipped entirely.
            if (Setting.Source.LayoutSpecInfo != null)
            {
                CreateLayoutUsingLayoutSpecInfo(Setting.Source.LayoutSpecInfo, context);
                return;
            }

            SettingBuildingMessage = GetScanFileMessage(Setting.Source.ShortDescriptionSource);

            var layout = (DelimitedLayout)Setting.Source;
            var options = layout.ReaderOptions;

            // Limits the scan to the page's configured number of records for detecting data types.
            options.NumberOfRecordsToReadForLayoutBuilding = NumberOfRecordsToScanForDataTypes;
            // Stored in the shared field rather than a local, so the base page's progress count
            // and stop request can reach the running builder.
            _Builder = new DelimitedLayoutBuilder(layout.ReaderOptions.FilePathResolved.UncPath, options);

            layout = (DelimitedLayout)_Builder.Build(context);
            Setting.Source = layout;

            // The reader options are put back on the newly built layout, so the new source keeps
            // the path and scan settings that were used to build it.
            Setting.Source.ReaderOptions = options;
        }

        protected override void CreateLayoutUsingLayoutSpecInfo(LayoutSpecInfo specInfo, DesignerContext context)
        {
            try
            {
                // If building from the spec throws a TransferException, the error is shown and
                // Setting.Source keeps its old layout.
                var options = ((DelimitedLayout) Setting.Source).ReaderOptions;

                var builder = new DelimitedLayoutBuilderFromSpec(specInfo);
                var delimitedLayout = (DelimitedLayout) builder.Build(context);
                delimitedLayout.ReaderOptions = options;

                Setting.Source = delimitedLayout;
            }
            catch (TransferException ex)
            {
                InfoBox.ShowError(ex);
            }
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
            // WizardPageDelimitedLayoutSource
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
