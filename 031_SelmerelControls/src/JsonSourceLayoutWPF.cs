/*
 * Generates the layout of a JSON source item, either from sample text or from the item's file. The
 * item's _MetaNeedsRebuild flag is shared state: the option handler sets it to true before
 * building. Both builders return early when it is false and reset it in their finally blocks.
 * PageFileJsonSourceControlWPF also sets the flag when a new file path is chosen, and
 * ActionChanged picks that up to rebuild from the file. Both builders keep the old reader options,
 * build a fresh JsonLayout, and fall back to the current Layout on error. They then assign
 * OutputLayout and redraw the tree.
 */
using Selmerel.Core;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.WindowsControls;
using System;
using System.Windows.Controls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Selmerel.Localization;

namespace Selmerel.Controls
{
    public class JsonSourceLayoutWPF : JsonLayoutEditorBaseWPF
    {
        /// <summary>
        /// ActionChanged sets this from Action, which gives null when Action is not a JSON source.
        /// InitializeOutputLayout also sets it.
        /// </summary>
        private DataflowItemDataSourceJson JsonSourceItemData;

        public void ActionChanged()
        {
            JsonSourceItemData = Action as DataflowItemDataSourceJson;
            // The field is already updated at this point, even when Action has no layout and the
            // method stops here.
            if (!(Action is IHasLayout itemData)) return;

            itemData = InitializeOutputLayout(itemData, JsonSourceItemData);
            SetItemData(itemData);

            // A pending flag, for example after a new file path was chosen, triggers a rebuild
            // from the file when the editor is activated.
            if (JsonSourceItemData != null && JsonSourceItemData._MetaNeedsRebuild)
            {
                GenerateLayoutFromFile();
            }
        }

        protected override Task LayoutBuilderControl_OnLayoutGenerateOptionSelected(LayoutGenerateOption layoutGenerateOption)
        {
            try
            {
                ((JsonReaderOptions)JsonSourceItemData.Layout.ReaderOptions).LayoutGenerateOption = layoutGenerateOption;
                switch (layoutGenerateOption)
                {
                    case LayoutGenerateOption.InputSampleText:
                    {
                            // Without the flag set, GenerateLayoutFromText would return before
                            // building.
                            JsonSourceItemData._MetaNeedsRebuild = true;
                            var layout = (JsonLayout)JsonSourceItemData.Layout;
                        GenerateUsingSample(layout);
                        // GenerateUsingSample skips GenerateLayoutFromText when the sample is
                        // empty. Clearing the flag here keeps it from staying set in that case.
                        JsonSourceItemData._MetaNeedsRebuild = false;
                        break;
                    }
                    case LayoutGenerateOption.FilePath:
                        {
                            // GenerateLayoutFromFile clears the flag again in its finally block.
                            JsonSourceItemData._MetaNeedsRebuild = true;
                            GenerateLayoutFromFile();
                            break;
                        }
                    default:
                        InfoBoxWPF.ShowError(this, Localizable.Strings.NoImplementationGiven);
                        break;
                }
            }
            catch (Exception e)
            {
                // This also catches the reader-options cast above and a null JsonSourceItemData.
                InfoBoxWPF.ShowError(e);
            }

            return Task.CompletedTask;
        }

        protected override void GenerateLayoutFromText(string text)
        {
            var layout = (JsonLayout)JsonSourceItemData.Layout;
            // Returning from inside the try still runs the finally block. When no rebuild is
            // needed, the current layout is therefore still assigned as OutputLayout and the tree
            // is redrawn.
            try
            {
                // If jsonsource still using existing layout projects no need to update again
                if (!JsonSourceItemData._MetaNeedsRebuild)
                    return;

                //Preserve Reader options i.e. JSON start path
                var oldReaderOptions = layout.ReaderOptions;

                layout = new JsonLayout();
                layout.BuildMetaObjectFromText(text);
                //Preserve Reader options i.e. JSON start path
                layout.ReaderOptions = oldReaderOptions;

            }
            catch (Exception e)
            {
                // The local may already hold a partly built new layout, so it is reset to the
                // item's current Layout.
                layout = (JsonLayout)JsonSourceItemData.Layout;
                InfoBoxWPF.ShowError(this, e);
            }
            finally
            {
                JsonSourceItemData.OutputLayout = layout;
                GenerateLayout();
                // Cleared on every path, so the next call builds again only after something sets
                // the flag.
                JsonSourceItemData._MetaNeedsRebuild = false;
            }
        }

        private void GenerateLayoutFromFile()
        {
            var layout = (JsonLayout)JsonSourceItemData.Layout;
            try
            {
                // If jsonsource using existing layout projects no need to update again
                if (!JsonSourceItemData._MetaNeedsRebuild)
                    return;

                //Preserve Reader options i.e. JSON start path
                var oldReaderOptions = layout.ReaderOptions;

                layout = new JsonLayout();
                // The path comes from the item's FilePath property, not from the reader options
                // kept above.
                layout.BuildMetaObjectFromFile(JsonSourceItemData?.FilePath);
                //Preserve Reader options i.e. JSON start path
                layout.ReaderOptions = oldReaderOptions;
            }
            catch (JsonException e)
            {
                // A JSON parse failure is handled in the same way as any other error.
                layout = (JsonLayout)JsonSourceItemData.Layout;
                InfoBoxWPF.ShowError(this, e);
            }
            catch (Exception e)
            {
                layout = (JsonLayout)JsonSourceItemData.Layout;
                InfoBoxWPF.ShowError(this, e);
            }
            finally
            {
                JsonSourceItemData.OutputLayout = layout;
                GenerateLayout();
                JsonSourceItemData._MetaNeedsRebuild = false;
            }
        }

        /// <summary>
        /// This mirrors the parser editor's InitializeOutputLayout, but it is private, because
        /// ActionChanged is the only caller.
        /// </summary>
        private IHasLayout InitializeOutputLayout(IHasLayout itemData, DataflowItemDataSourceJson itemDataSourceJson)
        {
            if (null != itemDataSourceJson)
            {
                JsonSourceItemData = itemDataSourceJson;
                SetLayoutProperties();
                LayoutBuilderControl.IsOutputLayout = true;
            }

            return itemData;
        }
    }
}
