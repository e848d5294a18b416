/*
 * Wizard page that hosts the LLM template editor. It adds toolbar commands to import and save a
 * template, and it saves the editor's layout before letting the wizard move on.
 */
using System;
using System.Collections.Generic;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;

namespace Selmerel.DataTransfer
{
    [PageProperties(Title = "LLM Template", ImageName = "MapPage", Tooltip = "LLM Template")]
    public class WizardPageLLMTemplate : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(LLMTemplateEditorControl);
        protected LLMTemplateEditorControl templateControl => editorControl as LLMTemplateEditorControl;

        /// <summary>
        /// Both commands get the editor control and the item data; the hard casts throw
        /// InvalidCastException if ItemData is not a DataflowItemDataLlmGeneration.
        /// </summary>
        public override List<ISelmerelBarCommandLink> GetPageCommands()
        {
            return new List<ISelmerelBarCommandLink>
            {
                CreateCommandLink(
                    new LLMTemplateCommandImportTemplate((LLMTemplateEditorControl)editorControl,
                        (DataflowItemDataLlmGeneration)ItemData)),
                CreateCommandLink(new LLMTemplateCommandSaveTemplate((LLMTemplateEditorControl)editorControl,
                    (DataflowItemDataLlmGeneration)ItemData))
            };
        }

        public override bool CanMoveNext
        {
            get
            {
                // Each read saves the layout; any exception from the save is swallowed and keeps
                // the wizard on this page.
                try
                {
                    templateControl.SaveLayout();
                }
                catch (Exception)
                {
                    return false;
                }
                
                return true;
            }
            
        }

        /// <summary>
        /// Turns a command into a toolbar link through ToolBarBuilderBase.MakeLink.
        /// </summary>
        protected ISelmerelBarCommandLink CreateCommandLink(ICommand command)
        {
            return ToolBarBuilderBase.MakeLink(command);
        }
    }
}
