/*
 * Command that builds the editor's layout from sample JSON typed into the sample-text dialog.
 * Blank or cancelled input does nothing. Otherwise JsonTextMetaBuilder turns the text into a meta
 * record named after the current layout. That record either goes to the item data's own import
 * method or replaces the layout.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public class LayoutWizardBuildFromJson : LayoutWizardCommandBase
    {
        public LayoutWizardBuildFromJson()
        {
            Descriptor = Commands.JsonVisualizerCommandImport;
            var image = IconManager.GetImage(Images.LoadLayoutFromJson);
            ToolbarImage = image;
            MenuImage = image;
        }

        protected override void Perform()
        {
            var text = LayoutTextBuilder.GenerateText(RestFormatType.Json, true);

            if (!string.IsNullOrWhiteSpace(text))
            {
                Build(text);
            }
        }

        private void Build(string input)
        {
            try
            {
                var data = LayoutEditorControl.ItemData;

                string layoutName = data.Layout?.Name;

                var metaRecord = new JsonTextMetaBuilder(input, layoutName, true).Build();

                // Item data that imports layouts itself receives the record even when it holds no
                // referenced or child layouts.
                if (data is ICanImportLayoutFromJson importer)
                {
                    importer.UpdateLayout(metaRecord);
                }
                else
                {
                    // if no fields after deserialization we assume something
                    // wrong with json input, so don't set deserialized input as destination
                    if (metaRecord.Referenced.Count == 0 && metaRecord.Children.Count == 0)
                    {
                        return;
                    }
                    data.Layout = new RecordLayout(metaRecord);
                }

                // Reached only after a change; the empty-record return above skips the refresh.
                LayoutEditorControl.RefreshItemDataLayout();
            }
            catch (TransferException e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
    }
}
