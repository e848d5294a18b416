/*
 * Builds a flow wizard control from the caller's editor page types. It then appends, in order and
 * depending on the template, the regression options, configuration parameters and general options
 * pages.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.DataTransfer.Wizards;

namespace Selmerel.Transfer.Wizards.Wizard_Pages
{
    public class EditorControlOrchestratorWPF
    {
        public static WizardControlFlowBaseWPF Orchestrate(Type[] editorPages, IFlowActionTemplate template, bool addConfigParams = true)
        {
            WizardControlFlowBaseWPF result = new WizardControlFlowBaseWPF();
            foreach (var t in editorPages)
            {
                // Each type must implement the interface named by this localized string. The first
                // type that does not causes a throw, and the partly filled result is dropped.
                if (t.GetInterface(Localizable.Strings.IFlowActionEditorPage1) == null)
                {
                    throw new DataTransferUIException(string.Format(
                        Localizable.Messages.EditorPageP0IsNotOfTypeIFlowActionEditorPage.Text, t));
                }

                result.FlowEditorPageTypes.Add(t);
            }

            if (IsRegressionAvailable(template))
            {
                result.FlowEditorPageTypes.Add(typeof(WizardPageRegressionOptions));
            }

            // The parameters page needs all four conditions: the caller allows it, the item type
            // reports parameters, the template does not hide it, and the item type does not
            // implement IDoNotSupportParameters.
            if (addConfigParams &&
                HasParameters(template) && !template.HideConfigParamOptions && !typeof(IDoNotSupportParameters).IsAssignableFrom(template.ItemDataType))
                result.FlowEditorPageTypes.Add(typeof(WizardPageConfigParametersWPF));

            if (!template.HideGeneralOptions)
                result.FlowEditorPageTypes.Add(typeof(WizardPageGeneralOptionsWPF));

            return result;
        }

        /// <summary>
        /// Creates a throwaway instance through the item type's parameterless constructor and
        /// checks its parameter count. A null list gives a null count, and null &gt; 0 is false.
        /// </summary>
        private static  bool HasParameters(IFlowActionTemplate template)
        {
            if (typeof(ISupportsParameters2).IsAssignableFrom(template.ItemDataType))
            {
                if (Activator.CreateInstance(template.ItemDataType) is not ISupportsParameters2 dataflowItemData) return false;

                var count = dataflowItemData.GetParameters()?.Parameters?.Count;
                return count > 0;
            }

            return false;
        }

        /// <summary>
        /// Applies only to destination item types, excluding XML and JSON destinations, and only
        /// under a QA or experimental license package. Because IsSubclassOf is used,
        /// DataflowItemDataDestination itself does not qualify.
        /// </summary>
        private static bool IsRegressionAvailable(IFlowActionTemplate template) =>
            template.ItemDataType.IsSubclassOf(typeof(DataflowItemDataDestination)) &&

            //We are stopping regression at Xml and Json destinations.
            template.ItemDataType != typeof(DataflowItemDataDestinationXml) &&
            template.ItemDataType != typeof(DataflowItemDataDestinationJson) &&

            JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental;
    }
}
