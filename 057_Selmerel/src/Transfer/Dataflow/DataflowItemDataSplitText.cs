/*
 * Configures a text-splitting flow item: it holds the split options, keeps a vector-database style
 * layout whose fields carry roles, and creates a TextSplitProcessor to do the work at run time.
 * Field roles decide whether a path is mapped inbound, outbound or both. Verification requires
 * string InputText and ChunkText fields, and a shared connection when semantic splitting is
 * chosen. The editor shows only the splitter parameters that apply to the selected split method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Microsoft.Extensions.DependencyInjection;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("TextSplitter")]
public class DataflowItemDataSplitText : DataflowItemDataWithLayout
{ 
    /// <summary>
    /// Every data type is reported as supported.
    /// </summary>
    public override IReadOnlyList<DataType> SupportedDataTypes => DataTypeExtensionMethods.AllTypes.ToArray();

    [ParameterContainer(21, IsExpanded = true)]
    public SplitTextOptions Splitter { get; set; } = new SplitTextOptions();

    public DataflowItemDataSplitText()
    {
        // The layout must be a VectorDbLayout so that CreateField and the casts to
        // VectorDbLayoutField here and in TextSplitProcessor hold.
        Layout = new VectorDbLayout();
    }

    public override bool CanAddElement(string objectPath)
    {
        return true;
    }

    public override FieldPropertyTypes[] SupportedFieldProperties =>
    [
        FieldPropertyTypes.Name,
        FieldPropertyTypes.DataType,
        FieldPropertyTypes.VectorDatabaseFieldRole,
        FieldPropertyTypes.Description
    ];

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new TextSplitProcessor(context, this);
    }

    /// <summary>
    /// Every layout field is a VectorDbLayoutField, which the Cast calls in this item and in
    /// TextSplitProcessor depend on.
    /// </summary>
    protected override BaseField CreateField(IMetaElement template)
    {
        return new VectorDbLayoutField(template);
    }

    /// <summary>
    /// Paths that are not elements, or that name no layout field, count as Both; otherwise the
    /// field's role decides the usage.
    /// </summary>
    public override MetaUsage GetPathUsage(ObjectPath objectPath)
    {
        if (!objectPath.IsElement ||
            !Layout.Fields.TryGet(objectPath.MetaElement.Name, out var field))
        {
            return MetaUsage.Both;
        }

        var vdbField = (VectorDbLayoutField)field;

        // A role that cannot map inbound yields Outbound whether or not it can map outbound; a
        // role that maps inbound only yields Inbound.
        if (vdbField.VectorFieldRole.CanMapInbound() && vdbField.VectorFieldRole.CanMapOutbound())
        {
            return MetaUsage.Both;
        }
        else if (!vdbField.VectorFieldRole.CanMapInbound())
        {
            return MetaUsage.Outbound;
        }
        else
        {
            return MetaUsage.Inbound;
        }
    }

    /// <summary>
    /// Errors are collected in the verifier rather than stopping the checks, so a single run can
    /// report option, field and connection problems together.
    /// </summary>
    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        Verify(verifier, Splitter);

        VerifyLayoutAndFields(name, verifier);

        if (Splitter.SplitMethod == SplitMethod.SemanticSplitting && string.IsNullOrWhiteSpace(Splitter.SplitterSharedConnection)) 
        {
            verifier.AddError(name, Localizable.Messages.ASharedConnectionNeedsToBeSelectedFirst.Text);
        }
    }
    
    private void VerifyLayoutAndFields(string name, FlowDocumentVerifier verifier)
    {
        VerifyFieldExistenceAndType("InputText",VectorDbFieldRole.InputText);
        VerifyFieldExistenceAndType("ChunkText", VectorDbFieldRole.ChunkText);

        return;

        // Only the first field with the role is checked. A missing field and a non-string field
        // give different errors, and each role is checked on its own, so a layout with neither
        // field gets two errors.
        void VerifyFieldExistenceAndType(string fieldType,VectorDbFieldRole role)
        {
            var inputField = Layout.Fields.Cast<VectorDbLayoutField>().FirstOrDefault(field => field.VectorFieldRole == role);
            
            if (inputField is null)
            {
                verifier.AddError(name, $"{fieldType} field is required.");
            }
            else if (inputField.DataType != DataType.String)
            {
                verifier.AddError(name, $"{fieldType} field data type must be string.");
            }
        }
    }

    protected override void SetPropertyVisible(IParameterVisibilityStateSetter editor, ParameterPropertyInfo parameter)
    {
        base.SetPropertyVisible(editor, parameter);
        
        // The split method is read once per call. For example, TokenBasedSplitting shows only
        // ChunkOverlap and TokensPerChunk, and SemanticSplitting shows ChunkSize, NumberOfChunks
        // and SplitterSharedConnection.
        var splitMethod = Splitter.SplitMethod;
        editor.SetVisibility(() => Splitter.ChunkSize,      splitMethod is SplitMethod.SentenceBasedSplitting or SplitMethod.RecursiveCharacterBasedSplitting or SplitMethod.SemanticSplitting or SplitMethod.CharacterBasedSplitting);
        editor.SetVisibility(() => Splitter.ChunkOverlap,   splitMethod is SplitMethod.SentenceBasedSplitting or SplitMethod.RecursiveCharacterBasedSplitting or SplitMethod.CharacterBasedSplitting or SplitMethod.TokenBasedSplitting);
        editor.SetVisibility(() => Splitter.Separator,      splitMethod is SplitMethod.SentenceBasedSplitting or SplitMethod.CharacterBasedSplitting);
        
        editor.SetVisibility(() => Splitter.NumberOfChunks, splitMethod is SplitMethod.SemanticSplitting);
        editor.SetVisibility(() => Splitter.TokensPerChunk, splitMethod is SplitMethod.TokenBasedSplitting);
        editor.SetVisibility(() => Splitter.SplitterSharedConnection, splitMethod is SplitMethod.SemanticSplitting);
        editor.SetVisibility(() => Splitter.ListOfSeparators, splitMethod is SplitMethod.RecursiveCharacterBasedSplitting);
    }
}
