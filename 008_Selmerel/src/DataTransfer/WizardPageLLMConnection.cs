/*
 * Wizard page that hosts the LLM connection editor and decides whether the wizard may leave it.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;

namespace Selmerel.DataTransfer
{
    [PageProperties(Title = "LLM Connection", ImageName = "MapPage", Tooltip = "LLM Connection")]

    public class WizardPageLLMConnection : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(LLMConnectionEditorControl);
        protected LLMConnectionEditorControl llmConnectionEditor => editorControl as LLMConnectionEditorControl;

        public override bool CanMoveNext
        {
            get
            {
                // Reading this property has side effects: unless the API connection is named
                // "OpenAi", it looks up the shared REST connection by that name, stores it in
                // LLMConnectInfo and validates it, and on failure it marks the editor and shows
                // the validation message.
                if (ItemData is DataflowItemDataSharedLLMConnection dataflowItemDataSharedLLMConnection)
                {
                    if (dataflowItemDataSharedLLMConnection.ApiConnection == "OpenAi")
                    {
                        return true;
                    }

                    dataflowItemDataSharedLLMConnection.LLMConnectInfo.RestApiConnectInfo =
                        JaldaLinContext.Client.ProjectController.GetApiSharedConnection(dataflowItemDataSharedLLMConnection.ApiConnection);

                    // Validate returns a success flag and a message, and the flag becomes the
                    // property's result.
                    var (result, message) = dataflowItemDataSharedLLMConnection.LLMConnectInfo.Validate();

                    if (!result)
                    {
                        llmConnectionEditor.ApplyValidation();

                        InfoBoxWPF.ShowValidation(message);
                    }

                    return result;
                }

                // Item data of any other type keeps the wizard on this page.
                return false;
            }
        }
    }
}
