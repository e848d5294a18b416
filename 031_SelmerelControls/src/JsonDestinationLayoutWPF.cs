/*
 * Lets the user generate the output layout of a JSON destination item. The layout builder's option
 * event arrives at the override below. The sample option goes through the base
 * GenerateUsingSample, which calls back into GenerateLayoutFromText. The file-path option feeds a
 * fixed default sample into that same method. Each successful build replaces OutputLayout and
 * redraws the tree through GenerateLayout. InitializeOutputLayout has to run before any option is
 * chosen, because the handlers read _JsonDestItemData.
 */
using Selmerel.Core;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.WindowsControls;
using System;
using System.Windows.Controls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.Threading.Tasks;
using Selmerel.Localization;

namespace Selmerel.Controls
{
    public class JsonDestinationLayoutWPF : JsonLayoutEditorBaseWPF
    {
        /// <summary>
        /// This stays null until InitializeOutputLayout gets a non-null destination, and every
        /// handler below dereferences it.
        /// </summary>
        private DataflowItemDataDestinationJson _JsonDestItemData;

        protected override Task LayoutBuilderControl_OnLayoutGenerateOptionSelected(
            LayoutGenerateOption layoutGenerateOption)
        {
            switch (layoutGenerateOption)
            {
                // GenerateUsingSample stores the edited sample in layout.JsonText. It rebuilds
                // through GenerateLayoutFromText only when that text is not empty.
                case LayoutGenerateOption.InputSampleText:
                    var layout = (JsonLayout)_JsonDestItemData.Layout;
                    GenerateUsingSample(layout);
                    break;
                // No file is read for this option. GenerateDefaultLayout builds from a constant
                // sample string.
                case LayoutGenerateOption.FilePath:
                    GenerateDefaultLayout();
                    break;
                default:
                    InfoBoxWPF.ShowError(this, Localizable.Strings.NoImplementationGiven);
                    break;
            }

            // All the work is synchronous, so an already completed task satisfies the async
            // signature.
            return Task.CompletedTask;
        }

        protected override void GenerateLayoutFromText(string text)
        {
            var layout = (JsonLayout)_JsonDestItemData.Layout;

            //Preserve Reader options i.e. JSON start path
            var oldReaderOptions = layout.ReaderOptions;

            try
            {
                // The build goes into a fresh object, so a parse failure leaves the current layout
                // untouched for the finally block.
                var newLayout = new JsonLayout();
                newLayout.BuildMetaObjectFromText(text);
                //Preserve Reader options i.e. JSON start path
                newLayout.ReaderOptions = oldReaderOptions;
                layout = newLayout;
            }
            catch (Exception e)
            {
                // If building fails, the finally block assigns the previous layout and refreshes
                // the tree.
                InfoBoxWPF.ShowError(this, e);
            }
            finally
            {
                // Runs on success and failure alike, so the output layout and the tree always show
                // the last successfully built layout.
                _JsonDestItemData.OutputLayout = layout;
                GenerateLayout();
            }
        }

        private void GenerateDefaultLayout()
        {
            // The builder control is made visible before the tree is filled, so the generated
            // layout is shown.
            LayoutBuilderControl.Visible = true;
            GenerateLayoutFromText(Selmerel.DataTransfer.REST.RestConstants.STR_DefaultErrorLayoutSample);
        }

        public void Clean()
        {
            // This detaches the handler that the JsonLayoutEditorBaseWPF constructor attached.
            LayoutBuilderControl.OnLayoutGenerateOptionSelected -= LayoutBuilderControl_OnLayoutGenerateOptionSelected;
        }

        public void InitializeOutputLayout(IHasLayout itemData, DataflowItemDataDestinationJson itemDataDestinationJson)
        {
            // A null destination skips the setup, but SetItemData still binds itemData. This
            // editor sets IsOutputLayout to false, while the parser and source editors set it to
            // true.
            if (null != itemDataDestinationJson)
            {
                _JsonDestItemData = itemDataDestinationJson;
                SetLayoutProperties();
                LayoutBuilderControl.IsOutputLayout = false;
            }

            SetItemData(itemData);
        }
    }
}
