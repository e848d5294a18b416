/*
 * Configures a transformation step that queries a vector database, using embedding options, vector
 * search options and a REST connection. It allows only the Transformation role and creates a
 * VectorReaderSetProcessor at run time. Verification checks both option sets and the shared
 * embedding connection. Output metadata is the base output plus three search fields, which are
 * also added to Layout, with embedding-vector columns removed.
 */
using System.Linq.Expressions;
using Selmerel.Core;
using Selmerel.DataTransfer;

namespace Selmerel.Transfer;

[FlowTemplateName("QueryVectorDb")]
public class DataflowItemDataQueryVectorDatabase : DataflowItemDataDatabase
{
    protected override void SetPropertyVisible(IParameterVisibilityStateSetter editor, ParameterPropertyInfo parameter)
    {
        // Both settings are hidden on every call, and the parameter argument is not consulted.
        editor.SetVisibility(() => ConnectInfo, false);
        editor.SetVisibility(() => TableInfoParameterHelper, false);
    }

    [ParameterContainer(30, IsExpanded = true)]
    public VectorEmbeddingOptions EmbeddingOptions { get; set; } = new();
    public VectorSearchOptions VectorSearchOptions { get; set; } = new();

    public DataflowItemDataQueryVectorDatabase()
    {
        // The default role matches the only role that IsActionRoleAllowed accepts.
        ActionRole = FlowActionRole.Transformation;
    }

    public override bool IsActionRoleAllowed(FlowActionRole role) =>
        role == FlowActionRole.Transformation;

    public RestApiConnectInfo ApiConnectInfo { get; set; }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new VectorReaderSetProcessor(context, this);
    }

    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
        // Base checks run first, then each option object. Then the connection named in
        // EmbeddingOptions is checked as a shared web connection under this item's Name.
        Verify(verifier, EmbeddingOptions);
        Verify(verifier, VectorSearchOptions);
        verifier.VerifySharedWebConnection(Name, EmbeddingOptions.ConnectionName, "Embedding options ConnectionName");
    }

    public RestApiConnectInfo GetEmbeddingProviderConnectionInfo(IFlowRuntimeContext context) =>
        context.SharedConnectionManager.GetApiConnectInfo(EmbeddingOptions.ConnectionName);

    protected override MetaObject BuildOutputMeta()
    {
        // Each search field is added to the output meta and to Layout unless a field of that name
        // is already there, so building the output also changes Layout. For example, if the base
        // meta already has Ranking, only SearchBasedOn and SimilarityScore are added to it.
        var outputMeta = base.BuildOutputMeta();

        var auxFields = new[]
        {
            ("SearchBasedOn", DataType.String),
            ("SimilarityScore", DataType.Real),
            ("Ranking", DataType.Integer)
        };

        foreach (var item in auxFields)
        {
            var fieldName = item.Item1;
            var dataType = item.Item2;
            EnsureFieldInMeta(outputMeta, fieldName, dataType);
            EnsureFieldInLayout(fieldName, dataType);
        }

        // Embedding-vector columns are dropped from the output only after the loop, and Layout
        // keeps any it has.
        outputMeta.Elements.RemoveAll(item => item.DataType.IsEmbeddingVectorType());
        return outputMeta;
    }

    void EnsureFieldInMeta(MetaObject meta, string field, DataType dataType)
    {
        if (!meta.Elements.Contains(field))
        {
            meta.AddElement(field, dataType);
        }
    }

    void EnsureFieldInLayout(string field, DataType dataType)
    {
        if (!Layout.Fields.Contains(field))
        {
            Layout.AddField(field, dataType);
        }
    }

    protected override MetaObject BuildQueryParamsMeta()
    {
        // Built fresh rather than from the base meta, as one Input record of seven string
        // elements.
        var meta = new MetaObject("Input");

        meta.AddElement("Query", DataType.String);
        meta.AddElement("WhereClause", DataType.String);
        meta.AddElement("Field1", DataType.String);
        meta.AddElement("Field2", DataType.String);
        meta.AddElement("Field3", DataType.String);
        meta.AddElement("Field4", DataType.String);
        meta.AddElement("Field5", DataType.String);
        return meta;
    }
}
