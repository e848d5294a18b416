/*
 * Commands for the LLM template editor that import and save the layouts, prompts and AI provider
 * of an LLM generation item. Import accepts either a saved LLM template file or a whole data flow
 * file. For a data flow file, the first LLM generation action is wrapped into a template named
 * after the file. The template's values are copied onto the item and the editor rebuilds its
 * metadata. Save first pushes the editor's layout onto the item, copies the item's values into a
 * new template document and writes it as XML to a file the user picks. Both commands keep the item
 * and editor passed to their constructors.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace Selmerel.WindowsControls
{
    public class LLMTemplateCommandImportTemplate : CommandBaseWPF
    {
        private DataflowItemDataLlmGeneration _ItemData;
        private LLMTemplateEditorControl _EditorControl;
        public LLMTemplateCommandImportTemplate(LLMTemplateEditorControl control, DataflowItemDataLlmGeneration itemData)
        {
            Name = "Load Existing LLM Template";
            Description = "Load Existing LLM Template";
            Descriptor = Commands.LLMLayoutTemplateCommandLoadTemplate;
            MenuImage = ToolbarImage = IconManager.GetImage(Images.LoadExistingLayout);
            _ItemData = itemData;
            _EditorControl = control;
        }

        public override bool Enabled => true;

        protected override void Perform()
        {
            var templatePathSelectionWindow = new FormTemplateSourceControlWpf();
            // Nothing happens if the dialog is cancelled or returns no path.
            if (templatePathSelectionWindow.ShowDialog() == true && templatePathSelectionWindow.FilePath != null)
            {
                LoadTemplate(templatePathSelectionWindow.FilePath);
                // Runs after LoadTemplate returns, so the editor is rebuilt from the values just
                // copied onto the item.
                _EditorControl.BuildMeta();
            }
        }

        private void LoadTemplate(FilePath filePath)
        {
            // Checks for a null path, an empty path and a missing file before reading; each case
            // shows an error message and leaves the item unchanged.
            if (filePath == null || string.IsNullOrEmpty(filePath.Path) || !FilePath.FileExists(filePath.Path))
            {
                InfoBoxWPF.ShowError("Please provide a valid file path");
                return;
            }

            var fileContent = XmlConverter.LoadXmlFromFile(filePath.Path);
            // The file type is decided by the first element's name alone. Any name other than the
            // two below throws InvalidOperationException, which is not caught in this class.
            var rootElementType = GetRootElementType(fileContent);

            var llmTemplate = rootElementType switch
            {
                "LLMGenerationDocument" => XmlConverter.XmlToClassObject<LLMGenerationDocument>(fileContent),
                "DataflowDocument" => ExtractLLMDocumentFromDataflow(fileContent, filePath.Path),
                _ => throw new InvalidOperationException("Invalid XML file format. Expected LLMGenerationDocument or DataflowDocument.")
            };

            SetTemplateProperties(llmTemplate);
        }

        private static string GetRootElementType(string xml)
        {
            // Skips the XML declaration, comments and whitespace and stops at the first element.
            // For a file whose first element is DataflowDocument the result is "DataflowDocument".
            // A file with no element returns an empty string, which LoadTemplate rejects.
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        return reader.Name;
                    }
                }
                return string.Empty;
            }
        }

        private static LLMGenerationDocument ExtractLLMDocumentFromDataflow(string xml, string filePath)
        {
            var dataflowDocument = XmlConverter.XmlToClassObject<DataflowDocument>(xml);
            // Only the first action with the LLMGenerate template is used. A null Actions list
            // gives null here, and so the same exception as when nothing matches.
            var llmAction = dataflowDocument.Actions?.FirstOrDefault(item => item.ActionTemplateName == "LLMGenerate");

            if (llmAction == null)
                throw new InvalidOperationException("No LLM generation action found in the XML file.");

            return new LLMGenerationDocument(new LlmGenerationTemplate((DataflowItemDataLlmGeneration)llmAction.ItemData)
            {
                Name = Path.GetFileNameWithoutExtension(filePath)
            });
        }

        /// <summary>
        /// Copies the input and output layouts, prompts and AI provider onto the item, replacing
        /// its current values.
        /// </summary>
        private void SetTemplateProperties(LLMGenerationDocument llmTemplate)
        {
            _ItemData.InputLayout = llmTemplate.LlmGenerationTemplate.InputLayout;
            _ItemData.OutputLayout = llmTemplate.LlmGenerationTemplate.OutputLayout;
            _ItemData.Prompts = llmTemplate.LlmGenerationTemplate.Prompts;
            _ItemData.AiProvider = llmTemplate.LlmGenerationTemplate.AiProvider;
        }
    }

    public class LLMTemplateCommandSaveTemplate : CommandBaseWPF
    {
        private DataflowItemDataLlmGeneration _ItemData;
        private LLMTemplateEditorControl _EditorControl;

        /// <summary>
        /// Restricts the save dialog to the template file type.
        /// </summary>
        FileType[] fileTypes = { FileType.Template };

        public LLMTemplateCommandSaveTemplate(LLMTemplateEditorControl control, DataflowItemDataLlmGeneration itemData)
        {
            Name = "Save LLM Template";
            Description = "Save LLM Template";
            Descriptor = Commands.LLMLayoutTemplateCommandSaveTemplate;
            MenuImage = ToolbarImage = IconManager.GetImage(Images.Save16BY16);
            _ItemData = itemData;
            _EditorControl = control;
        }


        public override bool Enabled => true;

        protected override void Perform()
        {
            try
            {
                var llmGenerationDocument = new LLMGenerationDocument();
                // The editor's layout is saved onto the item first, so the document filled before
                // the save dialog opens carries the latest edits.
                _EditorControl.SaveLayout();
                SetLLMGenerationDocument(llmGenerationDocument);
                var filepath = GetFilePathUIWPF.GetFilePath(null,fileTypes,FileUsage.Write, string.Empty, false);
                // An empty or null path ends the command without writing a file.
                if (string.IsNullOrEmpty(filepath)) return;
                SaveTemplate(llmGenerationDocument, filepath);
            }
            catch (Exception ex)
            {
                // Errors from saving the layout, filling the document or writing the file are
                // shown to the user instead of propagating.
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void SaveTemplate(LLMGenerationDocument lLMGenerationDocument, string filePath)
        {
            var persister = new LLMGenerationTemplateDocumentPersister();
            persister.SaveXmlToFile(lLMGenerationDocument, filePath);
        }

        private void SetLLMGenerationDocument(LLMGenerationDocument llmTemplate)
        {
            // Copies five values from the item into the new document's template, including
            // CardinalityType.
            llmTemplate.LlmGenerationTemplate.AiProvider = _ItemData.AiProvider;
            llmTemplate.LlmGenerationTemplate.InputLayout = _ItemData.InputLayout;
            llmTemplate.LlmGenerationTemplate.OutputLayout = _ItemData.OutputLayout;
            llmTemplate.LlmGenerationTemplate.Prompts = _ItemData.Prompts;
            llmTemplate.LlmGenerationTemplate.CardinalityType = _ItemData.CardinalityType;
        }
    }
}
