/*
 * Edits the response layout of a REST or GraphQL dataflow item in a layout builder control,
 * generating that layout from pasted sample text or by running the request. Sample text is parsed
 * into a MetaObject by an XML or JSON builder, stored as a single 200 response, and turned into
 * OutputLayout by BuildOutputLayout. Grid edits flow back the other way through
 * UpdateOutputLayoutMeta, which rebuilds the first response meta from the edited layout. For
 * multipart output content types the tree is hidden, and CanMoveNext checks that each multipart
 * field has a default name and a destination folder, writing per-row error messages into the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.GraphQL;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Reads the edited item both through Action cast to DataflowItemDataRestOpenApi and through
    /// the inherited _restOpenApi field.
    /// </summary>
    public class RestApiOutputLayoutEditorWPF : RestOpenApiLayoutBaseEditorWPF
    {
        /// <summary>
        /// Subscribes to the generate event here and again in Loaded, so Loaded has to remove the
        /// handler before adding it.
        /// </summary>
        public RestApiOutputLayoutEditorWPF()
        {
            LayoutBuilderControl.TreeHeading = Localizable.Strings.RespLayout;
            LayoutBuilderControl.OnLayoutGenerateOptionSelected += layoutBuilderControl_OnLayoutGenerateOptionSelected;
            LayoutBuilderControl.MetaModified += LayoutBuilderControl_MetaModified;
            LayoutBuilderControl.IsOutputLayout = true;
            Unloaded += RestApiOutputLayoutEditorWPF_Unloaded;
            Loaded += RestApiOutputLayoutEditorWPF_Loaded;

        }

        private void RestApiOutputLayoutEditorWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            LayoutBuilderControl.OnLayoutGenerateOptionSelected -= layoutBuilderControl_OnLayoutGenerateOptionSelected;
        }

        private void RestApiOutputLayoutEditorWPF_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps exactly one subscription, both on the first load after
            // the constructor subscribed and on a reload after Unloaded detached the handler.
            LayoutBuilderControl.OnLayoutGenerateOptionSelected -= layoutBuilderControl_OnLayoutGenerateOptionSelected;
            LayoutBuilderControl.OnLayoutGenerateOptionSelected += layoutBuilderControl_OnLayoutGenerateOptionSelected;
        }

        /// <summary>
        /// Each read revalidates, so reading it rewrites the response meta and repaints the row
        /// errors.
        /// </summary>
        public bool CanMoveNext => MultipartInfoValid();

        /// <summary>
        /// The edited grid is synced into the response meta first, so validation sees current
        /// values. Non-multipart output always passes. Otherwise each field whose
        /// MultipartFieldType is set but lacks a default name or a destination folder is collected.
        /// For example, two such fields give Count 2, two rows get messages, and the method returns
        /// false.
        /// </summary>
        public bool MultipartInfoValid()
        {
            var dataflowItemDataRestOpenApi = Action as DataflowItemDataRestOpenApi;
            UpdateOutputLayoutMeta(LayoutBuilderControl.ItemData);
            if (!ApiContentTypeChecker.IsMultipartContentType(dataflowItemDataRestOpenApi.OutputContentType))
                return true;

            // The RecordObject supplies GetAllFields over the output layout meta; Cast throws if
            // any field is not a RecordField.
            var recordObject = new RecordObject(dataflowItemDataRestOpenApi.OutputLayout);
            recordObject.Meta = dataflowItemDataRestOpenApi.OutputLayout.Meta;

            var iHasLayout = LayoutBuilderControl.ItemData;
            UpdateOutputLayoutMeta(iHasLayout);
            var records = recordObject.Meta.GetAllFields().Cast<RecordField>().Where(RequiredFieldsNull).ToList();

            SetError(records);
            return records.Count == 0;
        }

        /// <summary>
        /// Every realised row has its message cleared before new ones are applied, so a row that
        /// has been corrected loses its old error. Rows with no generated container, such as
        /// virtualised rows out of view, are skipped.
        /// </summary>
        private void SetError(List<RecordField> records)
        {
            var dataGrid = LayoutBuilderControl.dataGridView;
            foreach (var item in dataGrid.Items)
            {
                var index = dataGrid.Items.IndexOf(item);
                if (dataGrid.ItemContainerGenerator.ContainerFromIndex(index) is not DataGridRow row)
                {
                    continue;
                }

                row.SetRowErrorMessage(string.Empty);
                SetRelevantErrorMessage(row, records);
            }
        }

        /// <summary>
        /// A row is matched to a failing field by comparing the field's Name with the row item's
        /// Name value. If names repeat, the first matching field supplies the message.
        /// </summary>
        private void SetRelevantErrorMessage(DataGridRow row, List<RecordField> records)
        {
            Func<RecordField, bool> EqualsField(DataGridRow b)
            {
                return field => field.Name.Equals(b.Item.GetValue("Name"));
            }

            if (records.Any(EqualsField(row)))
            {
                var recordField = records.Where(EqualsField(row)).FirstOrDefault();
                row.SetRowErrorMessage(RelevantErrorMessage(recordField));
            }

        }
        /// <summary>
        /// A field fails only when it takes part in the multipart body (type other than None) and
        /// misses a required value. Fields of type None are never reported, even when their name
        /// and folder are empty.
        /// </summary>
        private bool RequiredFieldsNull(RecordField recordField)
        {
            return recordField.MultipartFieldType is not MultipartFieldType.None &&
                   IsAnyRequiredFieldNull(recordField);
        }

        private bool IsAnyRequiredFieldNull(RecordField recordField)
        {
            return IsDestinationFolderNull(recordField) || IsDefaultNameNull(recordField);
        }

        private bool IsDestinationFolderNull(RecordField recordField)
        {
            return string.IsNullOrEmpty(recordField.DestinationFolder);
        }

        private bool IsDefaultNameNull(RecordField recordField)
        {
            return string.IsNullOrEmpty(recordField.DefaultName);
        }

        /// <summary>
        /// Adds one message per missing value, default name first, joined by newlines. A field
        /// missing both values gets two lines; a field missing neither gets an empty string.
        /// </summary>
        private string RelevantErrorMessage(RecordField recordField)
        {
            var messages = new List<string>();
            if (IsDefaultNameNull(recordField))
            {
                messages.Add(Localizable.Messages.PleaseProvideAValidDefaultName.Text);
            }

            if (IsDestinationFolderNull(recordField))
            {
                messages.Add(Localizable.Messages.PleaseProvideAValidDestinationFolder.Text);
            }

            return string.Join(Environment.NewLine, messages);
        }

        /// <summary>
        /// The layout tree is hidden for multipart output, where validation runs on the grid rows
        /// instead.
        /// </summary>
        protected override bool ShowTree
        {
            get
            {
                var dataflowItemDataRestOpenApi = Action as DataflowItemDataRestOpenApi;
                return !ApiContentTypeChecker.IsMultipartContentType(dataflowItemDataRestOpenApi.OutputContentType);
            }
        }

        /// <summary>
        /// Lets an owner detach the generate handler without waiting for Unloaded.
        /// </summary>
        public void Clean()
        {
            LayoutBuilderControl.OnLayoutGenerateOptionSelected -= layoutBuilderControl_OnLayoutGenerateOptionSelected;
        }


        /// <summary>
        /// Removes references from the XML, derives a schema from the result, and builds the meta
        /// from that schema text. The root is named with the same top output meta name that the
        /// JSON path uses.
        /// </summary>
        private MetaObject CreateMetaForXML(string xmlString)
        {
            var xmlResponseString = XmlParserForSOAP.RemoveReferencesFromXML(xmlString);

            var xmlParser = new XmlTextMetaBuilder(new Transfer.UiSupport.XmlSchemaBuilder()
               .BuildFromXml(xmlResponseString, false).GetXml(), _restOpenApi.GetOutputTopMetaName(), false);

            return xmlParser.Build();
        }

        /// <summary>
        /// Replaces the item's responses with a single response built from ResponseText and
        /// rebuilds OutputLayout, so any earlier responses are dropped.
        /// </summary>
        public void BuildLayout(DataflowItemDataRestOpenApi OpenApi)
        {
            var Meta = BuildMeta(OpenApi);
            GenerateRestResponsesWithMeta(OpenApi, Meta);
        }

        /// <summary>
        /// XML media types (any casing, spacing or parameters) are parsed as XML; any other content
        /// type goes through the JSON builder.
        /// </summary>
        private MetaObject BuildMeta(DataflowItemDataRestOpenApi OpenApi)
        {
            if (ApiContentTypeChecker.GetRestFormatType(OpenApi.OutputContentType) != RestFormatType.Xml)
            {
                var outputLayoutMetaBuilder = new JsonTextMetaBuilder(OpenApi.ResponseText, _restOpenApi.GetOutputTopMetaName(), false, false);
                return outputLayoutMetaBuilder.Build();
            }
            else
            {
                return CreateMetaForXML(OpenApi.ResponseText);
            }
        }

        /// <summary>
        /// The response is always stored as JSON with HTTP 200, even when the meta came from XML.
        /// BuildOutputLayout then regenerates OutputLayout from this one-element list.
        /// </summary>
        public void GenerateRestResponsesWithMeta(DataflowItemDataRestOpenApi openApi, MetaObject meta)
        {
            openApi.RestApiResponses = new List<RestResponse>()
                                       {
                                           new()
                                           {
                                               ResponseMeta = meta,
                                               ResponseFormat = RestFormatType.Json,
                                               HttpCode = 200
                                           }
                                       };
            openApi.BuildOutputLayout(forceRebuild: true);
        }

        /// <summary>
        /// Does nothing unless the item is a RestOpenApiLayoutInfo and a first response exists.
        /// </summary>
        private void UpdateOutputLayoutMeta(IHasLayout itemData)
        {
            if (itemData is RestOpenApiLayoutInfo restOpenApiLayoutInfo)
            {
                if (_restOpenApi?.RestApiResponses?.FirstOrDefault() is not null)
                {
                    // Converts the edited layout's meta back into a response meta under the top
                    // output name and overwrites the first response. The forced rebuild makes
                    // OutputLayout reflect the grid edits; any responses after the first are left
                    // as they are.
                    var meta = restOpenApiLayoutInfo.Layout.Meta.CreateRestMetaObject();
                    meta.Name = _restOpenApi.GetOutputTopMetaName();
                    _restOpenApi.RestApiResponses[0].ResponseMeta = meta;
                    _restOpenApi.RestApiResponses[0].HttpCode = 200;
                    _restOpenApi.BuildOutputLayout(forceRebuild: true);
                }
            }
        }

        /// <summary>
        /// Takes the item from the sending editor control rather than from LayoutBuilderControl, so
        /// every grid edit is pushed into the response meta.
        /// </summary>
        protected override void LayoutBuilderControl_MetaModified(object sender, EventArgs e)
        {
            var itemData = (sender as LayoutEditorControlWPF).ItemData;
            UpdateOutputLayoutMeta(itemData);
        }

        /// <summary>
        /// Options other than the two handled here do nothing. Any exception, including those
        /// rethrown or wrapped by RunRequestToGenerateLayout, is shown in an error box instead of
        /// escaping the event.
        /// </summary>
        private async Task layoutBuilderControl_OnLayoutGenerateOptionSelected(Selmerel.Core.LayoutGenerateOption layoutGenerateOption)
        {
            try
            {
                switch (layoutGenerateOption)
                {
                    case LayoutGenerateOption.InputSampleText:
                        GenerateUsingSample();
                        break;

                    case LayoutGenerateOption.RunRequest:
                        await RunRequestToGenerateLayout();
                        break;
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void GenerateUsingSample()
        {
            var dataflowItemDataRestOpenApi = Action as DataflowItemDataRestOpenApi;
            // The wizard is prefilled with the stored response text and content type; an empty or
            // null result leaves the layout untouched.
            var wizard = new RestResponseContentTextWPF(dataflowItemDataRestOpenApi.ResponseText, dataflowItemDataRestOpenApi.OutputContentType);

            var responseContent = wizard.GenerateText();
            if (string.IsNullOrEmpty(responseContent)) { return; }
            GenerateLayoutWithText(responseContent);
        }

        /// <summary>
        /// Generate End point LayoutFields with Input Text
        /// </summary>
        private void GenerateLayoutWithText(string text)
        {
            var dataflowItemDataRestOpenApi = Action as DataflowItemDataRestOpenApi;
            // ResponseText is stored before BuildLayout because BuildMeta parses from the item,
            // not from this argument.
            dataflowItemDataRestOpenApi.ResponseText = text;
            BuildLayout(dataflowItemDataRestOpenApi);

            // If the list is empty, a placeholder response named with the top output meta name is
            // added and OutputLayout is rebuilt from it.
            if (dataflowItemDataRestOpenApi.RestApiResponses.Count == 0)
            {
                dataflowItemDataRestOpenApi.RestApiResponses.Add(new RestResponse()
                {
                    ResponseMeta = RestApiLayoutHelper.CreateRestMetaPlaceHolder(dataflowItemDataRestOpenApi.GetOutputTopMetaName())
                });
                dataflowItemDataRestOpenApi.BuildOutputLayout(forceRebuild: true);
            }

            // Read-only items get a popup handler that offers no actions; editable items get the
            // meta-change and popup handlers.
            if (dataflowItemDataRestOpenApi.IsReadOnlyMode)
            {
                LayoutBuilderControl.PopupMenuRequested += NoActionPopupMenuForGrid;
            }
            else
            {
                LayoutBuilderControl.MetaModified += LayoutBuilderControl_MetaModified;
                LayoutBuilderControl.PopupMenuRequested += LayoutBuilderControl_PopupMenuRequested;
            }

            // Wraps the new OutputLayout for the builder control. Assigning ItemData replaces what
            // the grid shows, and the tree is then fully expanded.
            var restOpenApiParentLayoutInfo = new RestOpenApiLayoutInfo()
            {
                Layout = dataflowItemDataRestOpenApi.OutputLayout,
                Name = dataflowItemDataRestOpenApi.OutputLayout.Name
            };

            LayoutBuilderControl.ItemData = restOpenApiParentLayoutInfo;
            LayoutBuilderControl.ExpandEntireLayoutTree();
        }

        /// <summary>
        /// Asks for confirmation on DELETE, then lets a builder chosen for the item run the request
        /// and build OutputLayout from the reply. API exceptions pass through unchanged, and
        /// anything else is wrapped with a localized message; the event handler shows either one.
        /// </summary>
        private async Task RunRequestToGenerateLayout()
        {
            try
            {
                if (!ConfirmToRunRequest())
                {
                    return;
                }

                var pipelineParameterService = JaldaLinContext.GetInstance(TenantContext.TenantName);
                var restLayoutBuilder = RestClientLayoutBuilderFactory.GetLayoutBuilderInstance(_restOpenApi);
                await restLayoutBuilder.RunRequestToBuildLayoutAsync(pipelineParameterService, DesignerContext);

                var restOpenApiParentLayoutInfo = new RestOpenApiLayoutInfo()
                {
                    Layout = _restOpenApi.OutputLayout,
                    Name = _restOpenApi.OutputLayout.Name
                };

                // Goes through SetItemData, which assigns directly on the UI thread and otherwise
                // hands the call to the Dispatcher.
                SetItemData(restOpenApiParentLayoutInfo);
            }
            catch (ApiExceptionBase)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CPException(Localizable.Messages.ErrorGeneratingRestLayout.Text, ex);
            }
        }

        public override void SetLayoutFields(IHasLayout itemData, DataflowItemDataRestOpenApi restOpenApi)
        {
            base.SetLayoutFields(itemData, restOpenApi);

            //destinations need to specify that their top layout is output
            // because we need to show the predefined col/rows for each file format in grid
            LayoutBuilderControl.IsOutputLayout = true;
        }

        private delegate void SetItemDataDelegate(RestOpenApiLayoutInfo itemData);

        /// <summary>
        /// When called off the UI thread, this calls itself again through Dispatcher.Invoke and
        /// blocks until the assignment is done, because ItemData drives WPF controls owned by that
        /// thread.
        /// </summary>
        private void SetItemData(RestOpenApiLayoutInfo itemData)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new SetItemDataDelegate(SetItemData), new object[] { itemData });
                return;
            }

            LayoutBuilderControl.ItemData = itemData;
        }

        /// <summary>
        /// Only DELETE requests prompt; every other method proceeds without asking. Any answer
        /// other than Yes stops the run.
        /// </summary>
        private bool ConfirmToRunRequest()
        {
            var confirmation = true;
            if (_restOpenApi.RestMethod == RestMethod.Delete)
            {
                confirmation = InfoBoxWPF.ShowYesNo(Localizable.Messages.RunningReqCaution.Text) == MessageBoxResult.Yes;
            }

            return confirmation;
        }

        protected override IHasLayout SetLayoutInfo(IHasLayout itemData, DataflowItemDataRestOpenApi restOpenApi)
        {
            // Ignores the passed item and builds a new layout info from OutputLayout, the output
            // content type and the output flag, letting the factory choose the layout kind.
            var iBaseLayout = restOpenApi.OutputLayout;
            itemData = RestOpenApiLayoutFactory.GetLayout(iBaseLayout.Name, iBaseLayout, restOpenApi.OutputContentType, LayoutBuilderControl.IsOutputLayout);
            return itemData;
        }
    }
}
