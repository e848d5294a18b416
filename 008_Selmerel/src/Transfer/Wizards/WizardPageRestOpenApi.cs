/*
 * Wizard page that hosts the REST client editor for an OpenAPI dataflow item and checks the
 * request settings before the wizard moves on. OnActionChanged lets the base page handle the
 * action and then gives the editor the designer context. CanMoveNext runs its checks in a fixed
 * order and stops at the first failure with a validation message. When all pass, it refreshes the
 * item's parameter list and leaves the final answer to the base page.
 */
using System;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// A wizard page for configuring a REST client
    /// </summary>
    [PageProperties(Title = "REST Client", Tooltip = "REST Client", ImageName = "")]
    public class WizardPageRestOpenApi : WizardPageFlowBase
	{
		/// <summary>
		/// The type of the control that will be shown on this page based on selected action
		/// </summary>
		protected override Type EditorControlType
		{
			get { return typeof(OpenApiClientEditor); }
		}

		
		/// <summary>
		/// Gets the Current Instance.
		/// </summary>
		private DataflowItemDataRestOpenApi CurrentInstance
		{
			get
			{
				return ItemData as DataflowItemDataRestOpenApi;
			}
		}

        /// <summary>
		/// Executed on selected action change
		/// </summary>
		protected override void OnActionChanged()
        {
            base.OnActionChanged();

            (editorControl as OpenApiClientEditor).SetDesignerContext(DesignerContext);
        }

        /// <summary>
        /// Determines if can move to next page
        /// </summary>
        public override bool CanMoveNext
		{
			get
			{
				// Any exception from a check or from UpdateParametersList is shown as an error and
				// blocks Next.
				try
				{
					if(string.IsNullOrEmpty(CurrentInstance.SharedConnectionName))
					{
						InfoBox.ShowValidation(Localization.Localizable.Messages.PleaseSelectASharedConnection.Text);
						return false;
					}

					if (string.IsNullOrEmpty(CurrentInstance.Resource))
					{
						InfoBox.ShowValidation(Localization.Localizable.Messages.ResourceMustBeSpecified.Text);
						return false;
					}

					// The resource is treated as a URL template, and Next is refused if any query
					// parameter in it has no value.
					if (new Url() { Template = CurrentInstance.Resource }.AnyQueryValuesMissing())
					{
						InfoBox.ShowValidation("Values should be defined for all the query parameters.");
						return false;
					}

					if (string.IsNullOrEmpty(CurrentInstance.ContentType))
					{
						InfoBox.ShowValidation(Localization.Localizable.Messages.ContentTypeMustBeSpecified.Text);
						return false;
					}

					// A changed resource path only shows a notice and never blocks. The editor's
					// MessageRaisedOnce flag limits the notice to one showing, and none appears
					// when no previous path is recorded.
					if ((editorControl as OpenApiClientEditor).PreviousResourcePath != CurrentInstance.Resource && 
						(editorControl as OpenApiClientEditor).PreviousResourcePath != null && !(editorControl as OpenApiClientEditor).MessageRaisedOnce)
					{
						(editorControl as OpenApiClientEditor).MessageRaisedOnce = true;
						InfoBox.ShowMessage(Localization.Localizable.Messages.ResourcePathHasBeenChanged.Text);
                    }

                    if (string.IsNullOrEmpty(CurrentInstance.BaseUrl))
                    {
                        InfoBox.ShowValidation(Localization.Localizable.Messages.BaseUrlIsEmpty.Text);
                        return false;
                    }

                    // Runs only after every check has passed, so parameters are rebuilt from an
                    // accepted resource and base URL.
                    CurrentInstance.UpdateParametersList(DesignerContext);
                }
				catch (Exception ex)
				{
					InfoBox.ShowError(this, ex);
					return false;
				}
				

				// Even when every check here passes, the base page can still refuse Next.
				return base.CanMoveNext;
			}
		}


    }
}
