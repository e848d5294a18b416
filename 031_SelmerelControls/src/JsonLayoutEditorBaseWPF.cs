/*
 * Shared base for the JSON layout editors. The constructor routes the layout builder's
 * generate-option event to a virtual handler, which the subclasses override. GenerateUsingSample
 * lets the user edit sample JSON and then calls the virtual GenerateLayoutFromText, which each
 * subclass implements. The subclasses end with GenerateLayout, which loads the current Action into
 * LayoutBuilderControl and expands the whole tree.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Wizards;
using System.Collections.Generic;
using Selmerel.WindowsControls;
using System.Threading.Tasks;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Controls
{
    public class JsonLayoutEditorBaseWPF : RestLayoutBaseEditorWPF
    {
        /// <summary>
        /// Because this is true, SetItemData shows both the tree and its visibility command.
        /// </summary>
        protected override bool ShowTree => true;

        public JsonLayoutEditorBaseWPF()
        {
            InitializeComponent();
            LayoutBuilderControl.OnLayoutGenerateOptionSelected += LayoutBuilderControl_OnLayoutGenerateOptionSelected;
        }

        /// <summary>
        /// The default handler ignores the option; subclasses decide which options they support.
        /// </summary>
        protected virtual Task LayoutBuilderControl_OnLayoutGenerateOptionSelected(LayoutGenerateOption layoutGenerateOption)
        {
            return Task.CompletedTask;
        }

        protected void GenerateUsingSample(JsonLayout layout)
        {
            // The current JsonText seeds the sample editor, and GenerateText returns the text the
            // user left in it.
            var sampleJson = layout?.JsonText;
            var editor = new RestResponseContentTextWPF(sampleJson, null);
            sampleJson = editor.GenerateText();

            // The edited text is saved on the layout before the empty check, so an empty result
            // also overwrites the stored sample.
            layout.JsonText = sampleJson;

            // With an empty or null result, no layout is rebuilt.
            if (string.IsNullOrEmpty(sampleJson)) return;
            GenerateLayoutFromText(sampleJson);
        }

        protected virtual void GenerateLayoutFromText(string text)
        {
        }

        protected void GenerateLayout()
        {
            // Only an Action that is a DataflowItemDataWithLayout is pushed to the control;
            // otherwise the tree is left as it is.
            if (!(Action is DataflowItemDataWithLayout item))
                return;

            SetItemDataToLayoutBuilderControl(item);
        }

        public List<ISelmerelBarCommandLink> GetJsonPageCommands()
        {
            // This is a new list, so callers can change it without touching the control's own
            // command collection. It stays empty when the control or its commands are null.
            var commands = new List<ISelmerelBarCommandLink>();

            if (LayoutBuilderControl != null && LayoutBuilderControl.Commands != null)
            {
                commands.AddRange(LayoutBuilderControl.Commands);
            }

            return commands;
        }

        protected void SetItemDataToLayoutBuilderControl(IHasLayout iHasLayout)
        {
            LayoutBuilderControl.ItemData = iHasLayout;
            // The tree is expanded after ItemData is assigned, so the expansion covers the newly
            // loaded layout.
            LayoutBuilderControl.ExpandEntireLayoutTree();
        }

        protected void SetItemData(IHasLayout itemData)
        {
            LayoutBuilderControl.ShowTreeVisibilityCommand = ShowTree;
            LayoutBuilderControl.TreeVisible = ShowTree;
            // Unlike SetItemDataToLayoutBuilderControl, this binds the data without expanding the
            // tree.
            LayoutBuilderControl.ItemData = itemData;
        }

        /// <summary>
        /// Localize strings on this page
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // Runs after the base localization and sets the output-layout tree heading.
            LayoutBuilderControl.TreeHeading = Localizable.Strings.TreeHeadingOutPutLayout;
        }
    }
}
