/*
 * Turns an AI tool flow document into AI function parameters. The first action whose item data is
 * an input supplies the layout fields, and each field becomes one parameter, in layout order.
 */
using Selmerel.AI.Tools;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.Server.ResourceCatalog;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

public class ResourceCatalogDetailsManagerHelper
{
    public static List<FunctionParameter> BuildAiToolParameters(ObservedDocument document)
    {
        // The cast throws InvalidCastException for other document types, and First throws when no
        // input action exists.
        var aiToolFlowDocument = (AiToolFlowDocument)document;

        var parameters = aiToolFlowDocument.Actions
                        .Where(a => a.ItemData is AiToolFlowItemDataInput)
                        .Select(a => a.ItemData).OfType<AiToolFlowItemDataInput>().First();

        var params1 = new List<FunctionParameter>();

        parameters.Layout.Fields.ForEach(p => params1.Add(new FunctionParameter
        {
            Name = p.Name,
            Type = $"{p.DataType}".ToLower(),
            DefaultValue = p.DefaultValue,
            Description = p is RecordField recordField ? recordField.ParameterDescription : null,
            IsRequired = p is RecordField recordField1 && recordField1.IsRequired
        }));

        return params1;
    }
}
