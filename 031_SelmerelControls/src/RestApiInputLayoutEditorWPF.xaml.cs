/*
 * Edits the request (input) layout of the DataflowItemDataRestOpenApi held in Action, using a
 * layout builder tree. For sample-based generation, the builder raises
 * OnLayoutGenerateOptionSelected. The sample text is then collected and parsed by a JSON,
 * URL-encoded or XML meta builder into a MetaObject. That object becomes a RecordLayout with
 * defaults copied across and is stored as RequestLayout, after which BuildInputLayout runs and the
 * tree is refilled. For GraphQL input the tree is read-only and is generated on load. Tree edits
 * come back through LayoutBuilderControl_MetaModified, which writes them to _restOpenApi.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.GraphQL;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Controls;

public class RestApiInputLayoutEditorWPF : RestOpenApiLayoutBaseEditorWPF
{
    public RestApiInputLayoutEditorWPF()
    {
        LayoutBuilderControl.TreeHeading = Strings.ReqLayout;
        // Unloaded removes this subscription and OnLoad adds it again, so a control that is
        // unloaded and reloaded keeps handling generate requests.
        LayoutBuilderControl.OnLayoutGenerateOptionSelected += layoutBuilderControl_OnLayoutGenerateOptionSelected;
        LayoutBuilderControl.IsOutputLayout = false;
        Loaded += OnLoad;

        Unloaded += RestApiInputLayoutEditorWPF_Unloaded;
    }

    private void RestApiInputLayoutEditorWPF_Unloaded(object sender, System.Windows.RoutedEventArgs e)
    {
        LayoutBuilderControl.OnLayoutGenerateOptionSelected -= layoutBuilderControl_OnLayoutGenerateOptionSelected;
    }

    protected override bool ShowTree
    {
        get
        {
            var instance = Action as DataflowItemDataRestOpenApi;
            // The tree is shown when there is no item, or when the input type is JSON or SOAP XML.
            // Other input types hide it.
            return
            instance == null || 
            (
            ApiContentTypeChecker.IsJsonContentType(instance.InputContentType)
            ||
            ApiContentTypeChecker.IsSOAPXmlContentType(instance.InputContentType)
            )                   
            ;
        }
    }

    protected void OnLoad(object sender, EventArgs e)
    {
        // Removing before adding leaves exactly one subscription, however many times the control
        // loads.
        LayoutBuilderControl.OnLayoutGenerateOptionSelected -= layoutBuilderControl_OnLayoutGenerateOptionSelected;
        LayoutBuilderControl.OnLayoutGenerateOptionSelected += layoutBuilderControl_OnLayoutGenerateOptionSelected;
        var instance = Action as DataflowItemDataRestOpenApi;
        // For GraphQL input, the user cannot add rows, edit the layout or use the sample and
        // default commands. The layout is generated from the item and shown instead.
        if (instance is not null
            &&
            ApiContentTypeChecker.IsGraphQLContentType(instance.InputContentType))
        {
            LayoutBuilderControl.AllowUserToAddRows = false;
            LayoutBuilderControl.IsReadOnlyMode = true;
            LayoutBuilderControl.EnableSampleAndDefaultLayoutCommand = false;
            new GraphQLLayoutBuilder(instance).GenerateGraphQLLayout();
            PopulateLayoutBuilderControl(instance);
        }
    }

    private Task layoutBuilderControl_OnLayoutGenerateOptionSelected(LayoutGenerateOption layoutGenerateOption)
    {
        // Only InputSampleText is handled here; every other option completes without doing
        // anything.
        if (layoutGenerateOption == LayoutGenerateOption.InputSampleText)
        {
            GenerateUsingSample();
        }

        return Task.CompletedTask;
    }

    private void GenerateUsingSample()
    {
        var instance = Action as DataflowItemDataRestOpenApi;
        // The item's content type string is matched to a RestFormatType by enum description. The
        // sample editor starts from the item's current InputText.
        var format = EnumProcessor.GetValueFromDescription<RestFormatType>(instance.InputContentType);
        var text = LayoutTextBuilderWPF.GenerateText(format, false, instance.InputText);
        // Empty or whitespace text leaves both the sample and the layout unchanged.
        if (string.IsNullOrWhiteSpace(text)) return;

        GenerateLayoutWithText(format, text);
    }

    private void GenerateLayoutWithText(RestFormatType format, string text)
    {
        var instance = Action as DataflowItemDataRestOpenApi;
        // The sample is saved on the item before parsing, so it is kept even when Build fails and
        // shows an error.
        instance.InputText = text;
        Build(instance, format);
        PopulateLayoutBuilderControl(instance);
    }

    public void PopulateLayoutBuilderControl(DataflowItemDataRestOpenApi restOpenApi)
    {
        // Wraps the item's current input layout under its own name, so the tree shows what
        // BuildInputLayout produced.
        var layoutInfo = new RestOpenApiLayoutInfo
        {
            Layout = restOpenApi.InputLayout,
            Name = restOpenApi.InputLayout.Name
        };

        LayoutBuilderControl.ItemData = layoutInfo;
        LayoutBuilderControl.ExpandEntireLayoutTree();

    }

    public override void SetLayoutFields(IHasLayout itemData, DataflowItemDataRestOpenApi restOpenApi)
    {
        base.SetLayoutFields(itemData, restOpenApi);
        // Set after the base call so this editor always stays in input-layout mode.
        LayoutBuilderControl.IsOutputLayout = false;
    }

    protected override void LayoutBuilderControl_MetaModified(object sender, EventArgs e)
    {
        // Only RestOpenApiLayoutInfo data is handled; any other data is ignored.
        var data = (sender as LayoutEditorControlWPF)?.ItemData;
        if(data is not RestOpenApiLayoutInfo layoutInfo)
            return;

        // The edited layout becomes both the input layout and the request layout. The request
        // layout is renamed to the top meta name before the input layout is rebuilt.
        _restOpenApi.InputLayout = data.Layout;
        _restOpenApi.RequestLayout = layoutInfo.Layout;
        _restOpenApi.RequestLayout.Name = _restOpenApi.GetInputTopMetaName();
        _restOpenApi.BuildInputLayout(true);
    }

    private void SetDefaultValue(IMetaElement element, BaseField field)
    {
        // Only a MetaElement carries a default, so other element kinds leave the field's default
        // unchanged.
        if (element is MetaElement metaElement)
        {
            field.DefaultValue = metaElement.DefaultValue;
        }
    }

    private void AddDefaultValues(MetaObject metaObject, RecordLayout recordLayout)
    {
        var metaObjectFields = metaObject.GetAllFields();
        var recordLayoutFields = recordLayout.GetAllFields();

        // Fields are paired by position, so a count mismatch skips all defaults rather than pair
        // the wrong fields. For example, with three elements and three fields, field 0 gets
        // element 0's default, field 1 gets element 1's, and so on.
        if (metaObjectFields.Count != recordLayoutFields.Count)
            return;

        for (int i = 0; i < metaObjectFields.Count; i++)
        {
            SetDefaultValue(metaObjectFields.GetAt(i) as IMetaElement, recordLayoutFields.GetAt(i) as BaseField);
        }
    }

    private void SetRequestLayout(DataflowItemDataRestOpenApi OpenApi, MetaObject metaObject)
    {
        var recordLayout = new RecordLayout(metaObject);
        AddDefaultValues(metaObject, recordLayout);

        OpenApi.RequestLayout = recordLayout;
    }

    public void Build(DataflowItemDataRestOpenApi OpenApi, RestFormatType format)
    {
        try
        {
            // Any format other than Json, Urlencoded or Xml leaves RequestLayout as it is, but
            // BuildInputLayout still runs.
            switch (format)
            {
                case RestFormatType.Json:
                    {
                        // The sample is parsed under the top meta name taken from _restOpenApi,
                        // not from the OpenApi argument.
                        MetaObject metaObject = new JsonTextMetaBuilder(OpenApi.InputText, _restOpenApi.GetInputTopMetaName(), false, false).Build();
                        SetRequestLayout(OpenApi, metaObject);

                    }
                    break;

                case RestFormatType.Urlencoded:
                    {
                        MetaObject metaObject = new EncodedUrlMetaBuilder(OpenApi.InputText, _restOpenApi.GetInputTopMetaName(), false).Build();
                        SetRequestLayout(OpenApi, metaObject);
                    }
                    break;

                case RestFormatType.Xml:
                    {
                        MetaObject metaObject = PrepareMetaForXML(OpenApi);
                        SetRequestLayout(OpenApi, metaObject);

                    }
                    break;
            }
            OpenApi.BuildInputLayout(true);

        }
        catch (Exception ex)
        {
            // Any error from parsing or building is shown in an error box and not passed on. If
            // parsing fails, RequestLayout keeps its previous value.
            InfoBoxWPF.ShowError(ex);
        }
    }
    private MetaObject PrepareMetaForXML(DataflowItemDataRestOpenApi itemData)
    {
        // The SOAP nodes are parsed from the original text and stored on the item first. The
        // references are then stripped, a schema is built from the cleaned XML, and the schema's
        // XML is parsed into the meta object.
        XmlParserForSOAP parser = new(itemData.InputText);        
        parser.ParseNodes();
        itemData.XmlNodes = parser.Nodes;
        var xmlText = XmlParserForSOAP.RemoveReferencesFromXML(itemData.InputText);
        return new XmlTextMetaBuilder(new XmlSchemaBuilder().BuildFromXml(xmlText, false).GetXml(), _restOpenApi.GetInputTopMetaName()).Build();
    }

    protected override IHasLayout SetLayoutInfo(IHasLayout itemData, DataflowItemDataRestOpenApi restOpenApi)
    {
        var layout = restOpenApi.InputLayout;
        // The factory picks the layout info type from the layout name, the input content type and
        // the output flag.
        itemData = RestOpenApiLayoutFactory.GetLayout(layout.Name, layout, restOpenApi.InputContentType, LayoutBuilderControl.IsOutputLayout);
        return itemData;
    }
}
