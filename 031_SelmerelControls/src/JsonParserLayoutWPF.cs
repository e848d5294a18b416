/*
 * Generates the layout of a JSON parser item from sample text. The chosen option is written into
 * the item's JsonReaderOptions, and only the sample option is carried out. GenerateLayoutFromText
 * test-parses the text on a throwaway JsonLayout and then rebuilds the item's existing layout in
 * place. It also sets IsMultipleRecords from the result. ActionChanged is the entry point: it
 * stores the parser item and then binds it to the builder control.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.Threading.Tasks;

namespace Selmerel.Controls
{
    public class JsonParserLayoutWPF : JsonLayoutEditorBaseWPF
    {
        /// <summary>
        /// This is set only by InitializeOutputLayout with a non-null item; until then the handler
        /// below fails and shows an error.
        /// </summary>
        DataflowItemDataJsonParser JsonParserItemData;

        protected override Task LayoutBuilderControl_OnLayoutGenerateOptionSelected(LayoutGenerateOption layoutGenerateOption)
        {
            // Casting failures and errors from the sample flow are shown in an error box rather
            // than propagated.
            try
            {
                ((JsonReaderOptions)JsonParserItemData.Layout.ReaderOptions).LayoutGenerateOption = layoutGenerateOption;

                // The option is recorded in the reader options before this check, so an
                // unsupported option stays recorded as well.
                if (layoutGenerateOption == LayoutGenerateOption.InputSampleText)
                {
                    var layout = (JsonLayout)JsonParserItemData.Layout;
                    GenerateUsingSample(layout);
                }
                else
                {
                    InfoBoxWPF.ShowError(this, Localizable.Strings.NoImplementationGiven);
                }
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }

            return Task.CompletedTask;
        }

        protected override void GenerateLayoutFromText(string text)
        {
            var layout = (JsonLayout)JsonParserItemData.Layout;
            try
            {
                // A sample that fails to parse throws here, before the layout is cleared.
                new JsonLayout().BuildMetaObjectFromText(text);
                // The same layout object is cleared and refilled rather than replaced, so anything
                // else holding it sees the new fields. Clearing first keeps old fields from mixing
                // with the new ones.
                layout.ClearJsonLayout();
                layout.BuildMetaObjectFromText(text);
                // IsMultipleRecords follows IsCollection of the rebuilt layout.
                JsonParserItemData.IsMultipleRecords = layout.IsCollection;
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(this, e);
            }
            finally
            {
                // Runs even when parsing failed; a sample that fails to parse leaves the layout as
                // it was, and the tree shows it.
                JsonParserItemData.Layout = layout;
                GenerateLayout();
            }
        }


        /// <summary>
        /// Returns itemData unchanged, so ActionChanged can pass it straight to SetItemData.
        /// </summary>
        public IHasLayout InitializeOutputLayout(IHasLayout itemData, DataflowItemDataJsonParser itemDataParserJson)
        {
            if (null != itemDataParserJson)
            {
                JsonParserItemData = itemDataParserJson;
                SetLayoutProperties();
                LayoutBuilderControl.IsOutputLayout = true;
            }

            return itemData;
        }
        public void ActionChanged(DataflowItemDataJsonParser JsonParserItemData)
        {
            // The parameter shadows the field of the same name; the field is assigned inside
            // InitializeOutputLayout.
            if (!(JsonParserItemData is IHasLayout itemData))
                return;

            itemData = InitializeOutputLayout(itemData, JsonParserItemData);
            SetItemData(itemData);
        }

    }
}
