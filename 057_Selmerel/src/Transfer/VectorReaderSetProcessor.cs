/*
 * Runs vector database queries as a dataflow reader, one reader per task. At construction it hides
 * the SimilarityScore and Embedding fields from the select list when the layout is a DbLayout. For
 * each task, CreateReader reads query parameters from the task's referenced record, requires a
 * query, and builds a VectorDbReader. All readers of this processor share one embedding provider,
 * which is created on first use and disposed with the processor.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.VectorDb.Embedding;

namespace Selmerel.Transfer;

internal class VectorReaderSetProcessor : DbReaderSetProcessorBase
{
    private readonly DataflowItemDataQueryVectorDatabase _itemData;
    private IVectorEmbeddingProvider _embeddingProvider;

    public VectorReaderSetProcessor(DataflowRuntimeContext context, DataflowItemDataQueryVectorDatabase itemData)
        : base(context, itemData)
    {
        _itemData = itemData;
        ProcessFields();
    }

    private DbLayout Layout => ItemData.Layout as DbLayout;

    private void ProcessFields()
    {
        if (Layout == null)
            return;

        InitializeSelectionBooleanArray();
        DisableFieldsInSelect();
    }

    private void InitializeSelectionBooleanArray()
    {
    }

    private void DisableFieldsInSelect()
    {
        // Each name whose index passes IsValidAddToSelectIndex has its AddToSelect flag cleared;
        // other names are skipped.
        string[] fieldsToDisable = ["SimilarityScore", "Embedding"];

        foreach (var field in fieldsToDisable)
        {
            var index = Layout.Fields.IndexOf(field);

            if (IsValidAddToSelectIndex(Layout, index))
                Layout.AddToSelect[index] = false;
        }
    }

    /// <summary>
    /// Accepts an index only when the flag array exists and 0 &lt;= index &lt; its length. For a
    /// three-flag array, indexes 0 to 2 pass, while -1 and 3 fail.
    /// </summary>
    private bool IsValidAddToSelectIndex(DbLayout dbLayout, int index)
    {
        if (dbLayout.AddToSelect == null)
            return false;

        if (index < 0)
            return false;

        if (index >= dbLayout.AddToSelect.Length)
            return false;

        return true;
    }

    /// <summary>
    /// Copies the string value of each recognised element name into the matching property. Other
    /// elements are ignored, and properties with no matching element keep their defaults.
    /// </summary>
    private VectorSourceTransformationParameters ProcessParameterElement(IDataObject recordObject)
    {
        var parameter = new VectorSourceTransformationParameters();

        foreach (var element in recordObject.Meta.Elements.Cast<IMetaElement>().Select(element => element.Name))
            switch (element)
            {
                case "Query":
                    parameter.Query = recordObject.GetString(element);
                    break;
                case "Field1":
                    parameter.Field1 = recordObject.GetString(element);
                    break;
                case "Field2":
                    parameter.Field2 = recordObject.GetString(element);
                    break;
                case "Field3":
                    parameter.Field3 = recordObject.GetString(element);
                    break;
                case "Field4":
                    parameter.Field4 = recordObject.GetString(element);
                    break;
                case "Field5":
                    parameter.Field5 = recordObject.GetString(element);
                    break;
                case "WhereClause":
                    parameter.WhereClause = recordObject.GetString(element);
                    break;
            }

        return parameter;
    }

    protected override IReader CreateReader(IDataflowTask task)
    {
        // The parameters come from the second referenced record. A missing or blank Query stops
        // the task with a localized error before any provider is created.
        var parameterElement = ProcessParameterElement(task.Mapped.GetReferenced(1));
        if (string.IsNullOrWhiteSpace(parameterElement.Query))
            throw new CPException(Localizable.Messages.NoInputQueryWasProvided.Text);

        _embeddingProvider ??= CreateEmbeddingProvider();

        reader = new VectorDbReader(_itemData, Context, parameterElement, _embeddingProvider);

        return reader;
    }

    private IVectorEmbeddingProvider CreateEmbeddingProvider()
    {
        var embeddingProviderConnectionInfo = _itemData.ApiConnectInfo
                                              ?? (Context != null
                                                  ? _itemData.GetEmbeddingProviderConnectionInfo(Context)
                                                  : null);

        // An explicit ApiConnectInfo takes precedence. Otherwise the connection info is read from
        // the item data through the context, and when there is no context the factory receives
        // null.
        return IVectorEmbeddingProviderFactory.Create(embeddingProviderConnectionInfo
            , _itemData.EmbeddingOptions);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Clearing the field means a later CreateReader would build a new provider rather than
            // reuse the disposed one.
            _embeddingProvider?.Dispose();
            _embeddingProvider = null;
        }

        base.Dispose(disposing);
    }
}
