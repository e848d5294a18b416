/*
 * Base wizard page that hosts a single data flow editor control filling the page. The constructor
 * builds the editor from EditorControlType and wraps it in a stretching grid that becomes the page
 * content. Whenever the action changes, the page passes its designer context and current flow item
 * to that editor. Subclasses choose the editor type, may supply a different host grid, and inherit
 * the editor's power to block moving to the next page.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.BaseControls
{
    [PageProperties(ImageName = "MapPage", Title = "Editor Page Properties", Tooltip = "Editor Page Properties")]
    public abstract class WizardPageFlowBaseWPF : WizardPageBaseWPF
    {
        protected Control formsControl;
        private Grid RootGrid { get; set; }

        public override bool CanMoveNext
        {
            // An editor that does not implement ISupportFileItemData yields null, and null !=
            // false is true, so only an editor that reports false blocks the Next step.
            get => base.CanMoveNext && (editorControl as ISupportFileItemData)?.CanMoveNext != false;
        }

        public WizardPageFlowBaseWPF()
        {
            Initialize();
        }

        /// <summary>
        /// Cast on every read; a formsControl that does not implement IFlowItemDataEditorControl
        /// throws InvalidCastException.
        /// </summary>
        protected IFlowItemDataEditorControl editorControl => (IFlowItemDataEditorControl)formsControl;

        protected virtual Type EditorControlType => typeof(BaseDataFlowItemEditorControlWPF);

        protected override void OnActionChanged()
        {
            if (!(ItemData is IFlowItemData itemData))
                return;

            // Items that are not IFlowItemData are ignored above; the designer context is assigned
            // before Action, so it is already in place when the editor receives the new item.
            editorControl.DesignerContext = DesignerContext;
            editorControl.Action = itemData;
        }

        protected override async Task OnActionChangedAsync()
        {
            if (!(ItemData is IFlowItemData itemData))
                return;

            editorControl.DesignerContext = DesignerContext;
            editorControl.Action = itemData;
        }

        protected virtual Grid GetFlowGrid() => RootGrid;

        protected void Initialize()
        {
            // The editor must exist before the grid is looked up and sized. This runs from the
            // base constructor, so an overridden EditorControlType or GetFlowGrid is called before
            // the subclass constructor body.
            CreateEditorControl();
            InitializeRootGrid();

            var flowGrid = GetFlowGrid();

            this.formsControl.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.formsControl.VerticalAlignment = VerticalAlignment.Stretch;
            formsControl.Name = "WizardPageFlowBaseWPF";

            // A new RootGrid has no explicit size, so Width and Height stay NaN and the editor
            // remains auto-sized, stretching to fill the grid.
            this.formsControl.Width = flowGrid.Width;
            this.formsControl.Height = flowGrid.Height;
            formsControl.TabIndex = 0;
            GetFlowGrid().Children.Add(formsControl);
        }

        private void InitializeRootGrid()
        {
            RootGrid = new Grid
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Name = "RootGrid"
            };

            Content = RootGrid;
        }

        private void CreateEditorControl()
        {
            // Requires a public parameterless constructor on EditorControlType; the result is cast
            // to Control.
            var instance = Activator.CreateInstance(EditorControlType);
            formsControl = (Control)instance;
        }
    }
}
