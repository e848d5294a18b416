/*
 * Edits the input layout of a REST request dataflow item. RefreshView casts Action to the request,
 * stores it through SetLayout, wraps its InputLayout in an OpenAPI layout info and hands that to
 * the layout builder control. Generate options chosen in the control go through CommandsHandler to
 * either a settings dialog or sample-text generation. Sample generation writes InputText back to
 * the request, rebuilds its body layout with Build and reloads the control. Edits made in the
 * control come back through LayoutBuilderControl_MetaModified, which copies the layouts onto
 * _RestInput and rebuilds its input layout.
 */
using Selmerel.Controls.DataTransfer.Wizards;
using System.Windows;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using RESTTransfer = Selmerel.DataTransfer.REST;
using System;

namespace Selmerel.Controls
{
    public class RestRequestInputLayoutEditorWPF : RestPublishingLayoutBaseEditorWPF
    {
        
        /// <summary>
        /// Assigned only in SetLayout, yet ConfigureLayoutSettings, GenerateUsingSample and
        /// BuildInputLayout dereference it, so they rely on RefreshView having first run with a
        /// request as Action.
        /// </summary>
        private DataflowItemDataRestRequest _RestInput;

        public RestRequestInputLayoutEditorWPF()
        {
            LayoutBuilderControl.OnLayoutGenerateOptionSelected += CommandsHandler;

            Unloaded += RestRequestInputLayoutEditorWPF_Unloaded;
            Loaded += RestRequestInputLayoutEditorWPF_Loaded;
        }

        private void RestRequestInputLayoutEditorWPF_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps exactly one subscription after the constructor's own,
            // so a single option selection never runs the handler twice on reload; Unloaded
            // removes it so a detached editor stops reacting.
            LayoutBuilderControl.OnLayoutGenerateOptionSelected -= CommandsHandler;
            LayoutBuilderControl.OnLayoutGenerateOptionSelected += CommandsHandler;
        }

        private void RestRequestInputLayoutEditorWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            LayoutBuilderControl.OnLayoutGenerateOptionSelected -= CommandsHandler;
        }

        /// <summary>
        /// Runs synchronously and returns a completed task only to match the event's delegate type;
        /// options other than InputSampleText and LayoutSettings show an error.
        /// </summary>
        private Task CommandsHandler(LayoutGenerateOption layoutGenerateOption)
        {
            switch(layoutGenerateOption)
            {
                case LayoutGenerateOption.InputSampleText:

                    GenerateUsingSample();
                    break;
                case LayoutGenerateOption.LayoutSettings:

                    ConfigureLayoutSettings();
                    break;
                default:

                    InfoBoxWPF.ShowError(Selmerel.Localization.Localizable.Strings.NoImplementationGiven);
                    break;
            }

            return Task.CompletedTask;
        }

        protected override bool ShowTree
        {
            get
            {
                // Assumes Action is an API publishing item; the tree is shown only for JSON or
                // SOAP XML content types.
                var restPublish = Action as DataflowItemDataApiPublishingBase;
                return ApiContentTypeChecker.IsJsonContentType(restPublish!.ContentType) ||
                       ApiContentTypeChecker.IsSOAPXmlContentType(restPublish!.ContentType);
            }
        }

        private void ConfigureLayoutSettings()
        {
            var settings = new RequestLayoutSettingsWPF();
            settings.IsBodyRequired = _RestInput.IsRequestBodyRequired;
            settings.RequestBodyDescription = _RestInput.RequestBodyDescription;
            // Values are copied back only when the dialog closes with DialogResult true, so
            // cancelling leaves the request untouched.
            settings.Closing += (_, _) =>
            {
                if (settings.DialogResult == true)
                {
                    _RestInput.IsRequestBodyRequired = settings.IsBodyRequired;
                    _RestInput.RequestBodyDescription = settings.RequestBodyDescription;
                }
            };
            settings.ShowDialog();
        }

        private void GenerateUsingSample()
        {
            RESTTransfer.DataflowItemDataRestRequest? restRequest = Action as RESTTransfer.DataflowItemDataRestRequest;

            // The format is parsed from the ContentType description and the builder is seeded with
            // the current InputText; a null or empty result leaves the layout as it was.
            var text = LayoutTextBuilderWPF.GenerateText(EnumProcessor.GetValueFromDescription<RestFormatType>(restRequest?.ContentType), false, _RestInput.InputText);
            if(string.IsNullOrEmpty(text))
            {
                return;
            }
            GenerateLayoutWithText(text);
        }

        private void GenerateLayoutWithText(string text)
        {
            var restRequest = Action as DataflowItemDataRestRequest;

            // InputText must be stored before Build, which parses it; the layout info is then
            // regenerated from the rebuilt InputLayout and pushed to the control.
            restRequest.InputText = text;

            Build(restRequest);

            var openApiLayout = GetOpenApiLayout(restRequest);

            SetItemDataToLayoutBuilderControl(openApiLayout);
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            var itemData = Action as Selmerel.Transfer.IHasLayout;
            var restInput = Action as RESTTransfer.DataflowItemDataRestRequest;

            // If Action has a layout but is not a request, SetLayout returns it unchanged and it
            // is shown as is.
            if (itemData is null && restInput is null) return;

            itemData = SetLayout(itemData, restInput);
            SetLayoutFields(itemData);
        }

        public IHasLayout SetLayout(IHasLayout itemData, DataflowItemDataRestRequest restInput)
        {
            if (restInput == null)
            {
                return itemData;
            }

            _RestInput = restInput;

            SetLayoutProperties();
            InitializeEvents();

            // The passed itemData is replaced by layout info built from the request, then its
            // Layout and Name are taken from InputLayout.
            itemData = GetOpenApiLayout(restInput);

            itemData.Layout = restInput.InputLayout;
            itemData.Name = restInput.InputLayout.Name;

            return itemData;
        }

        private static RestOpenApiLayoutInfo GetOpenApiLayout(DataflowItemDataRestRequest restInput)
        {
            // Null-conditional access means a null request or layout passes nulls to the factory.
            return RestOpenApiLayoutFactory.GetLayout(restInput?.InputLayout?.Name, restInput?.InputLayout, restInput?.ContentType, true);
        }

        public void SetLayoutFields(IHasLayout itemData)
        {
            LayoutBuilderControl.ShowTreeVisibilityCommand = ShowTree;
            LayoutBuilderControl.TreeVisible = ShowTree;
            LayoutBuilderControl.IsOutputLayout = false;
            LayoutBuilderControl.ItemData = itemData;
        }

        protected override void LayoutBuilderControl_MetaModified(object sender, EventArgs e)
        {
            var layoutControl = sender as LayoutEditorControlWPF;
            var itemData = layoutControl?.ItemData;
            BuildLayout(itemData);
        }

        private void BuildLayout(IHasLayout? itemData)
        {
            if (itemData is null)
            {
                return;
            }

            // Only OpenAPI layout info triggers a rebuild; other layout items are ignored.
            if (itemData is RestOpenApiLayoutInfo layoutInfo)
            {
                BuildInputLayout(itemData, layoutInfo);
            }
        }

        private void BuildInputLayout(IHasLayout itemData, RestOpenApiLayoutInfo layoutInfo)
        {
            _RestInput.InputLayout = itemData.Layout;
            _RestInput.BodyLayout = layoutInfo.Layout;
            // Named "Body" to match the root name Build gives the meta builders, before
            // BuildInputLayout combines it into the input layout.
            _RestInput.BodyLayout.Name = "Body"; // NOTE: rename the body layout that is being used
            _RestInput.BuildInputLayout(true);
        }

        #region Test Call

        /// <summary>
        /// Sets property on layout node if element is of MetaElement type
        /// </summary>
        private void SetDefaultValue(IMetaElement element, BaseField field)
        {
            if (element is MetaElement metaElemnet)
            {
                field.DefaultValue = metaElemnet.DefaultValue;
            }
        }

        private void AddDefaultValues(MetaObject metaObject, RecordLayout recordLayout)
        {
            var metaFields = metaObject.GetAllFields();
            var layoutFields = recordLayout.GetAllFields();

            // Meta fields and layout fields are paired by index, so when the counts differ no
            // default values are copied at all.
            if (metaFields.Count != layoutFields.Count)
            {
                return;
            }
            for (int i = 0; i < metaFields.Count; i++)
            {
                SetDefaultValue((IMetaElement)metaFields.GetAt(i), (BaseField)layoutFields.GetAt(i));
            }
        }
       

        private void SetRequestLayout(DataflowItemDataRestRequest RestInput, MetaObject metaObject)
        {
            var recordLayout = new RecordLayout(metaObject);

            AddDefaultValues(metaObject, recordLayout);

            RestInput.BodyLayout = recordLayout;
        }

        public void Build(DataflowItemDataRestRequest RestInput)
        {
            try
            {
                // Only Json and Urlencoded produce a new body layout; other content types keep the
                // existing BodyLayout and go straight to BuildInputLayout. Any exception, such as
                // unparsable InputText, is shown in an error box and not rethrown, so
                // GenerateLayoutWithText still refreshes the control afterwards.
                var restType = EnumProcessor.GetValueFromDescription<RestFormatType>(RestInput?.ContentType);
                switch (restType)
                {
                    case RestFormatType.Json:
                        SetRequestLayout(RestInput, new JsonTextMetaBuilder(RestInput!.InputText, "Body", false, false).Build());
                        break;

                    case RestFormatType.Urlencoded:
                        SetRequestLayout(RestInput, new EncodedUrlMetaBuilder(RestInput!.InputText, "Body", false).Build());
                        break;
                }
                
                RestInput!.BuildInputLayout(true);
            }
            catch(Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
        #endregion Test Call

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // Replaces the heading set by the base class with the request-body guide text.
            LayoutBuilderControl.TreeHeading = Localizable.Strings.RequestBodyTreeGuide;
        }
    }
}
