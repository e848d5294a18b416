/*
 * Hosts a layout editor for the response side of a REST OpenAPI dataflow item and keeps the item's
 * responses and output layout in step with it. When the action changes, OnActionChanged rebuilds
 * the output layout, wraps it in a RestOpenApiLayoutInfo and hands it to LayoutBuilderControl. It
 * wires the edit handlers only when the item is not read-only. The layout can be regenerated from
 * pasted sample text, through a dialog whose TextChanged event calls Build, or by running the
 * request; both paths rebuild OutputLayout and replace the control's ItemData. Tree edits flow
 * back through MetaModified into the first RestApiResponses entry.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.TransferControls;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Rest;
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// A REST API Layout Editor wizard page
    /// </summary>
    [PageProperties(Title = "Output Layout", Tooltip = "Output Layout", ImageName = "")]
    public class WizardPageRestApiOutputLayout : WizardPageRestLayoutBase
    {
        /// <summary>
        /// Set by OnActionChanged when ItemData is a REST OpenAPI item, and read by the generate,
        /// meta-modified and run-request handlers; it stays null until such an action change, and
        /// MetaModified does nothing while it is null.
        /// </summary>
        private DataflowItemDataRestOpenApi _restOpenApi;
        /// <summary>
        /// The sample-text dialog opened most recently; InputTextForm_TextChanged reads its
        /// LayoutSampleText, so it is assigned before the dialog is shown.
        /// </summary>
        private FormApiLayoutTextEditor _inputTextForm;

        /// <summary>
        /// Creates a new instance of WizardRestApiOutputLayout
        /// </summary>
        public WizardPageRestApiOutputLayout()
        {
            InitializeComponent();
            LayoutBuilderControl.TreeHeading = "Response Layout";
            // The control raises this when the user picks a way to generate the layout; the async
            // handler is detached again in Clean.
            LayoutBuilderControl.OnLayoutGenerateOptionSelected += layoutBuilderControl_OnLayoutGenerateOptionSelected;
            LayoutBuilderControl.ShowFieldErrors = false;
        }

        /// <inheritdoc />
        public override void Clean()
        {
            base.Clean();
            // These match the subscriptions in the constructor and OnActionChanged, so the control
            // no longer calls back into a cleaned page.
            LayoutBuilderControl.OnLayoutGenerateOptionSelected -= layoutBuilderControl_OnLayoutGenerateOptionSelected;
            // Removing a handler that was never added has no effect on a C# event, so all three
            // can be detached whichever mode the page was in.
            LayoutBuilderControl.PopupMenuRequested -= NoActionPopupMenuForGrid;
            LayoutBuilderControl.MetaModified -= LayoutBuilderControl_MetaModified;
            LayoutBuilderControl.PopupMenuRequested -= LayoutBuilderControl_PopupMenuRequested;
        }

        /// <summary>
        /// Executed on selected action change
        /// </summary>
        protected override void OnActionChanged()
        {
            // The item may be a plain IHasLayout or a REST OpenAPI item; in the OpenAPI case
            // hasLayout is replaced below by a wrapper around the output layout.
            var hasLayout = ItemData as IHasLayout;
            var dataflowItemDataRestOpenApi = ItemData as DataflowItemDataRestOpenApi;

            // Neither kind: the control keeps whatever it showed before.
            if (hasLayout == null && dataflowItemDataRestOpenApi == null)
                return;

            if (dataflowItemDataRestOpenApi != null)
            {
                _restOpenApi = dataflowItemDataRestOpenApi;
                    
                LayoutBuilderControl.IsReadOnlyMode = false;
                LayoutBuilderControl.SetFieldLengthType = true;
                LayoutBuilderControl.SkipSort = true;
                LayoutBuilderControl.IsOutputLayout = true;

                // Rebuilds OutputLayout from the item's current responses before it is wrapped
                // below.
                dataflowItemDataRestOpenApi.BuildOutputLayout();

                // Detaching first means repeated action changes never leave a handler attached
                // twice; the set attached next depends on the item's mode.
                LayoutBuilderControl.PopupMenuRequested -= NoActionPopupMenuForGrid;
                LayoutBuilderControl.PopupMenuRequested -= LayoutBuilderControl_PopupMenuRequested;
                LayoutBuilderControl.MetaModified -= LayoutBuilderControl_MetaModified;
                // Read-only items get no MetaModified handler, so tree edits are not written back
                // to the responses.
                if (dataflowItemDataRestOpenApi.IsReadOnlyMode)
                {
                    LayoutBuilderControl.PopupMenuRequested += NoActionPopupMenuForGrid;
                }
                else
                {
                    LayoutBuilderControl.MetaModified += LayoutBuilderControl_MetaModified;
                    LayoutBuilderControl.PopupMenuRequested += LayoutBuilderControl_PopupMenuRequested;
                }
                    
                // The wrapper gives the control an IHasLayout view of OutputLayout, carrying the
                // layout's own name.
                hasLayout = new RestOpenApiLayoutInfo
                {
                    Layout = dataflowItemDataRestOpenApi.OutputLayout,
                    Name = dataflowItemDataRestOpenApi.OutputLayout.Name
                };
            }

            LayoutBuilderControl.ShowTreeVisibilityCommand = hasLayout.SupportsTreeLayout;
            LayoutBuilderControl.ShowTreeVisibilityCommand = true;
            // The tree pane is shown only when the layout supports a tree.
            LayoutBuilderControl.TreeVisible = hasLayout.SupportsTreeLayout;
            LayoutBuilderControl.ItemData = hasLayout;
        }

        /// <summary>
        /// Parses the stored sample response text with the meta builder chosen for the item's
        /// ResponseFormat. It then sets a single response, marked Json, whose body is that meta,
        /// and rebuilds the output layout from it.
        /// </summary>
        public void Build(DataflowItemDataRestOpenApi OpenApi)
        {
            var meta = MetaBuilderRestFactory.CreateInstance(OpenApi.ResponseFormat).Build(OpenApi.ResponseText);

            var responses = new List<RestResponse>
            {
                new RestResponse
                {
                    ResponseBody = meta,
                    ResponseFormat = RestFormatType.Json
                }
            };

            // Replaces the whole list, so any earlier responses are dropped.
            OpenApi.RestApiResponses = responses;
            OpenApi.BuildOutputLayout();
        }
        
        /// <summary>
        /// Writes tree edits back into the first response: the edited meta becomes a schema named
        /// JSON_Body, stored as that response's body with HTTP code 200, and the layout is rebuilt.
        /// It does nothing if the control holds no layout, the layout is not a
        /// RestOpenApiLayoutInfo, no OpenAPI item was set, or the response list is null, empty or
        /// starts with null.
        /// </summary>
        private void LayoutBuilderControl_MetaModified(object sender, EventArgs e)
        {
            var layout = (sender as LayoutEditorControl).ItemData;

            if (layout == null)
            {
                return;
            }

            var OpenApiLayout = layout as RestOpenApiLayoutInfo;
            if (OpenApiLayout != null && _restOpenApi != null)
            {
                 // With a null list the lifted comparison null > 0 is false, so no index is taken
                 // on it.
                 if (_restOpenApi.RestApiResponses?.Count > 0 && _restOpenApi.RestApiResponses[0] != null)
                {
                    var response = OpenApiLayout.Layout.Meta.ToSchema();
                    response.name = "JSON_Body";

                    _restOpenApi.RestApiResponses[0].ResponseBody = response;
                    // The code is set to 200 on every edit, whatever it was before.
                    _restOpenApi.RestApiResponses[0].HttpCode = 200;

                    _restOpenApi.BuildOutputLayout();
                }
            }
        }

        /// <summary>
        /// Errors from either option are shown in an error box here instead of escaping the async
        /// handler; this includes the CPException thrown by RunRequestToGenerateLayout.
        /// </summary>
        private async Task layoutBuilderControl_OnLayoutGenerateOptionSelected(LayoutGenerateOption layoutGenerateOption)
        {
            try
            {
                switch (layoutGenerateOption)
                {
                    case LayoutGenerateOption.InputSampleText:

                        // A new dialog each time, seeded with the stored response text; each of
                        // its TextChanged events rebuilds the layout through
                        // InputTextForm_TextChanged.
                        _inputTextForm = new FormApiLayoutTextEditor();
                        _inputTextForm.LayoutSampleText = _restOpenApi.ResponseText;
                        _inputTextForm.TextChanged += InputTextForm_TextChanged;
                        _inputTextForm.StartPosition = FormStartPosition.CenterParent;

                        // Modal, so the handler waits here until the dialog closes.
                        _inputTextForm.ShowDialog();

                        break;

                    case LayoutGenerateOption.RunRequest:

                        // Awaited so that its exceptions reach the catch below.
                        await RunRequestToGenerateLayout();

                        break;
                }
            }
            catch (Exception exc)
            {
                InfoBox.ShowError(exc);
            }
        }
        
        /// <summary>
        /// For each text change in the sample dialog, stores the text on the item and rebuilds the
        /// responses and layout through Build. It then re-wires the mode-specific handlers and
        /// shows the new layout fully expanded.
        /// </summary>
        private void InputTextForm_TextChanged(object sender, EventArgs e)
        {
            // Reads the item from ItemData rather than from _restOpenApi.
            var openApi = ItemData as DataflowItemDataRestOpenApi;

            openApi.ResponseText = _inputTextForm.LayoutSampleText;

            Build(openApi);

            // When the response list is empty, adds a response whose body is an object named
            // JSON_Body holding one JSON_Body type, then rebuilds the layout from it.
            if (openApi.RestApiResponses.Count == 0)
            {
                openApi.RestApiResponses.Add(new RestResponse { ResponseBody = new AObject { name = "JSON_Body" } });
                openApi.RestApiResponses[0].ResponseBody.Types.Add(new AType("JSON_Body"));
                openApi.BuildOutputLayout();
            }

            // Same detach-then-attach sequence as OnActionChanged, because the item's mode decides
            // which handlers apply.
            LayoutBuilderControl.PopupMenuRequested -= NoActionPopupMenuForGrid;
            LayoutBuilderControl.PopupMenuRequested -= LayoutBuilderControl_PopupMenuRequested;
            LayoutBuilderControl.MetaModified -= LayoutBuilderControl_MetaModified;
            if (openApi.IsReadOnlyMode)
            {
                LayoutBuilderControl.PopupMenuRequested += NoActionPopupMenuForGrid;
            }
            else
            {
                LayoutBuilderControl.MetaModified += LayoutBuilderControl_MetaModified;
                LayoutBuilderControl.PopupMenuRequested += LayoutBuilderControl_PopupMenuRequested;
            }

            var OpenApiInfo = new RestOpenApiLayoutInfo();
            OpenApiInfo.Layout = openApi.OutputLayout;
            OpenApiInfo.Name = openApi.OutputLayout.Name;

            // A fresh wrapper replaces the control's previous ItemData so that the rebuilt layout
            // is shown.
            LayoutBuilderControl.ItemData = OpenApiInfo;
            LayoutBuilderControl.ExpandEntireLayoutTree();
        }

        /// <summary>
        /// Asks for confirmation on POST, runs the request through the item with the designer
        /// context, and shows the resulting layout. ApiExceptionBase is rethrown unchanged. Any
        /// other exception is wrapped in a CPException whose message is the localized
        /// layout-generation error, a line break and the inner message.
        /// </summary>
        private async Task RunRequestToGenerateLayout()
        {
            try
            {
                // Declining the prompt returns without running the request or changing the layout.
                if (!ConfirmToRunRequest())
                    return;

                await _restOpenApi.RunRequestAndBuildLayout(DesignerContext);
                
                // This can run after the await on a non-UI thread, which is why SetItemData
                // marshals itself.
                SetItemData(new RestOpenApiLayoutInfo
                {
                    Layout = _restOpenApi.OutputLayout,
                    Name = _restOpenApi.OutputLayout.Name
                });
            }
            catch (ApiExceptionBase)
            {
                throw;
            }
            catch (Exception e)
            {
                var responseMessage = e.Message;

                // A message of exactly this text is replaced with the localized too-many-requests
                // message; any other message is kept as is.
                if (responseMessage == "(429) 429")
                {
                    responseMessage = Localization.Localizable.Messages.ToManyRequest.Text;
                }
                
                throw new CPException(Localization.Localizable.Messages.ErrorGeneratingRestLayout.Text + "\n" + responseMessage, e);
            }
        }

        private delegate void SetItemDataDelegate(RestOpenApiLayoutInfo itemData);

        private void SetItemData(RestOpenApiLayoutInfo itemData)
        {
            // Rebex .Net Framework uses async operations, and the thread state upon the completion 
            // of the async operation is STAThread.ApartmentState.Unknown, so invokes are required
            if (InvokeRequired)
            {
                // Invoke waits until the UI thread has run SetItemData again, and that call takes
                // the else branch.
                Invoke(new SetItemDataDelegate(SetItemData), itemData);
            }
            else
            {
                LayoutBuilderControl.ItemData = itemData;
            }
        }

        private bool ConfirmToRunRequest()
        {
            // Only POST needs confirmation: every other method returns true without a prompt, and
            // for POST the answer must be Yes.
            return _restOpenApi.RestMethod != RestMethod.Post
                   || InfoBox.ShowYesNo(Localization.Localizable.Messages.RunningReqCaution.Text) == DialogResult.Yes;
        }

        /// <summary>
        /// Gets a list of custom commands to be shown on this page
        /// </summary>
        /// <returns>List of custom page commands</returns>
        public override List<BarCommandLink> GetPageCommands()
        {
            // A new list on each call, so changing it does not touch the control's own command
            // collection; it is empty when the control has no commands.
            List<BarCommandLink> commandList = new List<BarCommandLink>();
            if (LayoutBuilderControl.Commands != null)
            {
                commandList.AddRange(LayoutBuilderControl.Commands);
            }

            return commandList;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            LayoutBuilderControl.Location = new System.Drawing.Point(5, 5);
            LayoutBuilderControl.Size = new System.Drawing.Size(812, 570);
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Name = "WizardPageRestApiOutputLayout";
            Padding = new System.Windows.Forms.Padding(5);
            Size = new System.Drawing.Size(822, 580);
            ResumeLayout(false);
        }
    }
}
