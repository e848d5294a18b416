/*
 * Command that writes a JSON skeleton of the editor's layout to a file the user picks. Referenced
 * layouts become objects, child layouts become arrays holding one sample object, and fields become
 * empty strings. Any exception during the export is shown as a validation message.
 */
using System;
using System.IO;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Newtonsoft.Json.Linq;

namespace Selmerel.TransferFlowUI
{
    public class LayoutWizardExportLayoutToJson : LayoutWizardCommandBase
    {
        public LayoutWizardExportLayoutToJson()
        {
            Descriptor = Commands.ExportLayoutToJson;
            var image = IconManager.GetImage(Images.ExportJson);
            ToolbarImage = image;
            MenuImage = image;
        }

        protected override void Perform()
        {
            ExportLayoutToJson();
        }

        private void ExportLayoutToJson()
        {
            try
            {
                var filePath = GetFilePath();

                if (string.IsNullOrEmpty(filePath))
                {
                    return;
                }

                JObject jsonObject = new JObject();
                ConvertLayout(LayoutEditorControl.ItemData.Layout, jsonObject);

                // File.WriteAllText replaces an existing file; JObject.ToString writes indented
                // JSON.
                File.WriteAllText(filePath, jsonObject.ToString());
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowValidation(e.Message);
            }
        }

        /// <summary>
        /// Adds referenced layouts, then child layouts, then fields, and a later item with an
        /// already used name replaces the earlier key. A layout with field id, referenced address
        /// holding city, and child items holding sku gives
        /// {"address":{"city":""},"items":[{"sku":""}],"id":""}.
        /// </summary>
        private void ConvertLayout(BaseLayout layout, JObject jsonObject)
        {
            foreach (var referenceLayout in layout.Referenced)
            {
                JObject obj = new JObject();
                jsonObject[referenceLayout.Name] = obj;
                ConvertLayout(referenceLayout, obj);
            }

            foreach (var childLayout in layout.Children)
            {
                JObject obj = new JObject();
                jsonObject[childLayout.Name] = new JArray(obj);
                ConvertLayout(childLayout, obj);
            }

            foreach (var field in layout.Fields)
            {
                jsonObject[field.Name] = "";
            }
        }
        
        private string GetFilePath()
        {
            var dialogTitle = string.Format(Strings.LorlaviaFiles, Selmerel.Core.Common.GetProductName());
            var fileTypes = new[] { FileType.Json };
            const string recentKey = "RMJsonLayoutDestinationFile";

            return GetFileToRead(dialogTitle, fileTypes, recentKey);
        }
    }
}
