/*
 * Checks the OpenAPI client page in a fixed order before the wizard moves forward. It needs a
 * shared connection, a resource that is present, well formed and has every query value filled, a
 * content type and a base URL. The first failing check shows its message and stops the move, while
 * a changed resource path only produces a one-time notice. Once everything passes, the parameter
 * list is rebuilt from the designer context and the inherited check decides. Any exception is
 * shown as an error and blocks the move.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;
using System;
using System.Windows;
using System.Windows.Media.TextFormatting;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// A subclass of WizardPageFlow for the RestClientEditor control
    /// </summary>
    [PageProperties(ImageName = "", Title = "API Client", Tooltip = "API Client")]
    public class WizardPageRestOpenApiWPF : WizardPageFlowBaseWPF
    {
        /// <summary>
        /// The cast is evaluated on each access, so it follows the current ItemData; item data of
        /// another type gives null.
        /// </summary>
        private DataflowItemDataRestOpenApi _itemData => ItemData as DataflowItemDataRestOpenApi;

        /// <summary>
        /// Gets the type of the editor control.
        /// </summary>
        /// <value>
        /// The type of the editor control.
        /// </value>
        protected override Type EditorControlType
        {
            get { return typeof(OpenApiClientEditorWPF); }
        }

        public override bool CanMoveNext
        {
            get
            {
                try
                {
                    if (string.IsNullOrEmpty(_itemData.SharedConnectionName))
                    {
                        InfoBoxWPF.ShowValidation(Messages.PleaseSelectASharedConnection.Text);
                        return false;
                    }

                    if (string.IsNullOrEmpty(_itemData.Resource))
                    {
                        InfoBoxWPF.ShowValidation(Messages.ResourceMustBeSpecified.Text);
                        return false;
                    }

                    if (RestApiHelper.InvalidResourcePath(_itemData.Resource))
                    {
                        InfoBoxWPF.ShowValidation(Messages.InvalidResourceUrl.Text);
                        return false;
                    }

                    // Builds a Url from the resource template only to check that each query
                    // parameter has a value.
                    if (new Url { Template = _itemData.Resource }.AnyQueryValuesMissing())
                    {
                        InfoBoxWPF.ShowValidation(Strings.ValueOfQueryParamsCannotBeNull);
                        return false;
                    }

                    if (string.IsNullOrEmpty(_itemData.InputContentType))
                    {
                        InfoBoxWPF.ShowValidation(Messages.ContentTypeMustBeSpecified.Text);
                        return false;
                    }

                    // This is informational only. It is shown when a recorded previous resource
                    // path differs from the current one, then MessageRaisedOnce, set here,
                    // suppresses later repeats. It does not block the move.
                    if (((editorControl as OpenApiClientEditorWPF).PreviousResourcePath != _itemData.Resource) 
                        && ((editorControl as OpenApiClientEditorWPF).PreviousResourcePath != null)
                        && !((editorControl as OpenApiClientEditorWPF).MessageRaisedOnce))
                    {
                        (editorControl as OpenApiClientEditorWPF).MessageRaisedOnce = true;
                        InfoBoxWPF.ShowMessage(Messages.ResourcePathHasBeenChanged.Text);
                    }

                    if (string.IsNullOrEmpty(_itemData.BaseUrl))
                    {
                        InfoBoxWPF.ShowValidation(Messages.BaseUrlIsEmpty.Text);
                        return false;
                    }

                    // Runs only after every check above passes, so the parameter list is never
                    // rebuilt from an incomplete setup; the base check still follows.
                    _itemData.UpdateParametersList(DesignerContext);

                }
                catch (Exception ex)
                {
                    InfoBoxWPF.ShowError(this, ex);
                    return false;
                }

                return base.CanMoveNext;
            }
        }

        /// <summary>
        /// Passes the page's DesignerContext to the editor again after the base class has handled
        /// the action change.
        /// </summary>
        protected override void OnActionChanged()
        {
            base.OnActionChanged();
            (editorControl as OpenApiClientEditorWPF).SetDesignerContext(DesignerContext, false);
        }
    }
}
