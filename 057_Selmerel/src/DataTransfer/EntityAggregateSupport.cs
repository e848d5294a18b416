/*
 * Helpers that tie an aggregate wizard item in a data-model document to its fact entity table, its
 * date dimensions and the tables its fields reference, all by scanning the document's
 * relationships and actions. Field paths are dot-separated tokens whose last token is the field.
 * The earlier tokens walk relationships: the first hop matches on child action name, later hops on
 * child alias, and each hop's parent alias must equal the next token. The fact is the fact entity
 * table that is a parent of the aggregate, and BuildGroupByLayout drops group-by fields that the
 * document no longer resolves.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using FileContext = Selmerel.Transfer.Dataflow.FileContext;

namespace Selmerel.DataTransfer;

public static class DataModelItemEntityAggregateFactSupport
{
    /// <summary>
    /// True when the Description of any group-by function passes CheckForDateDimension.
    /// </summary>
    public static bool IsDateDimUsed(DataModelDocumentBase dataModelDocument, DataModelItemAggregateWizard dataModelItemEntityFactAggregate)
    {
        return dataModelItemEntityFactAggregate.GroupByFunctions.Any(field =>
        {
            var fieldName = field.Description;
            return CheckForDateDimension(dataModelDocument, fieldName);
        });
    }

    public static IFlowItemData GetSelectedFact(DataModelDocument dataModelDocument,
        DataModelItemAggregateWizard dataModelItemEntityFactAggregate, bool addRelationship = true)
    {
        // Looks for an existing flagged fact-to-aggregate link; the fact itself is found
        // separately, and that lookup throws FactNotFoundForAggregate when no fact is a parent of
        // the aggregate.
        var rel = dataModelDocument.Relationships.FirstOrDefault(a => a.ChildActionName == dataModelItemEntityFactAggregate.Name && a.IsFactToAggregate);
        var factDataModelItemEntityTable = GetSelectedFact(dataModelItemEntityFactAggregate, dataModelDocument);
        // A ChildToParent link from the found fact to the aggregate is added only when no flagged
        // link exists, and MergeTransactions(2) runs right after the add.
        if(rel == null && addRelationship)
        {
            rel = (new FlowDocumentItemRelationship
            {
                ParentActionName = factDataModelItemEntityTable.Name,
                ChildActionName = dataModelItemEntityFactAggregate.Name,
                IsFactToAggregate = true,
                RelationshipType = RelationshipType.ChildToParent
            });
            dataModelDocument.AddRelationship(rel);
            dataModelDocument.MergeTransactions(2);
        }

        // The result comes from the relationship's parent action, which can differ from the
        // computed fact when a flagged link already points at another action.
        var selectedFact = dataModelDocument.Actions.FirstOrDefault(x => x.Name == rel.ParentActionName)?.ItemData;
        // A relationship whose parent action no longer exists falls back to the found fact.
        return selectedFact ?? factDataModelItemEntityTable;
    }
    public static void SetRelations(DataModelDocument dataModelDocument,
        DataModelItemAggregateWizard dataModelItemEntityFactAggregate)
    {
        // Replaces the aggregate's list with every non-ChildToParent relationship whose parent is
        // any date dimension type.
        dataModelItemEntityFactAggregate.Relationships.Clear();
        var dateDimRelations = dataModelDocument
            .Relationships.Where(x =>
                dataModelDocument.Actions[x.ParentActionName].ItemData is AbstractDataModelItemDataDateDimension &&
                x.RelationshipType != RelationshipType.ChildToParent);
        dataModelItemEntityFactAggregate.Relationships.AddRange(dateDimRelations);
    }
    private static bool CheckForDateDimension(DataModelDocumentBase dataModelDocument, string field)
    {
        // Only the concrete DataModelItemDataDateDimension counts here, while SetRelations and
        // GetGranularityDimension accept AbstractDataModelItemDataDateDimension.
        var dateDimRelation = dataModelDocument.Relationships.Where(x =>
            dataModelDocument.Actions.Contains(x.ParentActionName) &&
            dataModelDocument.Actions[x.ParentActionName].ItemData is DataModelItemDataDateDimension &&
            x.RelationshipType != RelationshipType.ChildToParent);
        // A match needs a relationship element whose ChildElement equals field.StripFirstNode('.')
        // on a relationship whose ChildActionName equals field.StripLastNode('.').
        foreach (var rel in dateDimRelation)
            if (rel.Elements.Any(x => x.ChildElement == field.StripFirstNode('.') && rel.ChildActionName == field.StripLastNode('.')))
                return true;
        return false;
    }

    public static List<DbLayoutField> GetFactFields(DataModelDocument dataModelDocument,
        DataModelItemAggregateWizard dataModelItemEntityFactAggregate)
    {
        var outputLayoutFields = new List<DbLayoutField>();
        try
        {
            var referencedFact = GetSelectedFact(dataModelItemEntityFactAggregate, dataModelDocument);
            var referencedFactFields = referencedFact?.Layout.Fields;

            // Foreign keys are dropped from the result. Numeric fields get Sum and other fields
            // get Max, while Boolean and Date fields keep their current AggregateFunction. The
            // assignment changes the field objects that the fact's layout yields.
            foreach (DbLayoutField field in referencedFactFields)
            {
                if (field.IsForeignKey)
                    continue;

                if (field.DataType is
                    DataType.Decimal or
                    DataType.Real or
                    DataType.Integer)
                {
                    field.AggregateFunction = AggregateMapFunctionType.Sum;
                }
                else if (field.DataType is
                         not DataType.Boolean and
                         not DataType.Date)
                {
                    field.AggregateFunction = AggregateMapFunctionType.Max;
                }

                outputLayoutFields.Add(field);
            }

            return outputLayoutFields;
        }
        catch (CPException ex)
        {
            throw new CPException(ex);
        }
    }

    private static IEnumerable<DataModelItemDataEntityTable> GetAllFacts(DataModelDocumentBase dataModelDocument)
    {
        // Returns entity tables of type Fact, in the order of the document's actions.
        var allEntities = dataModelDocument.Actions
            .Select(x => x.ItemData)
            .Where(i => i is DataModelItemDataEntityTable)
            .Cast<DataModelItemDataEntityTable>();

        return allEntities.Where(e => e.EntityType is DataModelEntityType.Fact);
    }

    public static DataModelItemDataEntityTable GetSelectedFact(this DataModelItemAggregateWizard dataModelItemAggregateWizard, DataModelDocumentBase dataModelDocument)
    {
        // Any relationship that has the aggregate as its child counts, flagged IsFactToAggregate
        // or not, and the first fact in action order that is a parent of one of them wins.
        var relationShips = dataModelDocument.Relationships.Where(r => r.ChildActionName == dataModelItemAggregateWizard.Name);

        var facts = GetAllFacts(dataModelDocument);

        var fact = facts
            .FirstOrDefault(f => relationShips
                .Any(r => r.ParentActionName == f.Name));

        return fact ?? throw new FactNotFoundForAggregate();
    }

    public static IFlowItemData GetReferencedItemData(DataModelDocument dataModelDocument,
        DataModelItemAggregateWizard dataModelItemEntityFactAggregate, string[] tokens)
    {
        var numberOfTokens = tokens.Length;
        // Two tokens, as in "Orders.Amount", mean the field is on the aggregate's fact, which this
        // call may link. Longer paths use the parent action of the first relationship whose
        // ParentAlias equals the second-to-last token, and give null when none matches.
        var table = numberOfTokens == 2 ? GetSelectedFact(dataModelDocument, dataModelItemEntityFactAggregate) : dataModelDocument.Actions.FirstOrDefault(x => x.Name == dataModelDocument.Relationships.FirstOrDefault(y => y.ParentAlias == tokens[^2])?.ParentActionName)?.ItemData;

        return table;
    }

    public static bool RelationShipExists(DataModelDocument dataModelDocument, string[] tokens)
    {
        // The field token is dropped, and each adjacent pair of entity nodes must be joined. For
        // "Sales.Customer.Region.Name" the check needs ChildActionName Sales with ParentAlias
        // Customer, then ChildAlias Customer with ParentAlias Region. A path of two tokens has no
        // pairs and returns true.
        var entityNodes = tokens.SkipLast(1).ToArray();
        var looper = entityNodes.Length-1;
        
        for (var i = 0; i < looper; i++)
        {
            var i1 = i;

            var relationships = dataModelDocument.Relationships.Where(x =>
            {
                var value = i1 == 0 ? x.ChildActionName : x.ChildAlias;
                return value == entityNodes[i1]
                       && x.ParentAlias == entityNodes[i1 + 1];
            });

            if (!relationships.Any())
            {
                return false;
            }
        }

        return true;
    }

    public static bool TryGetReferencedItemDatas(DataModelDocumentBase dataModelDocument, string[] tokens,
        out Dictionary<string, DataModelItemDataEntityTable> referencedItemDatas)
    {
        // Any exception from the lookup, such as a missing hop or a path that is too short,
        // becomes false with a null result.
        try
        {
            referencedItemDatas = GetReferencedItemDatas(dataModelDocument, tokens);
        }
        catch (Exception ex)
        {
            referencedItemDatas = null;
            return false;
        }

        return true;
    }
    
    public static bool TryGetReferencedActions(DataModelDocumentBase dataModelDocument, string[] tokens, out Dictionary<string,FlowDocumentItemAction> referencedItemDatas)
    {
        try
        {
            referencedItemDatas = GetReferencedActions(dataModelDocument, tokens);
        }
        catch (Exception ex)
        {
            referencedItemDatas = null;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Actions whose item data is not an entity table map to null values instead of being dropped.
    /// </summary>
    public static Dictionary<string, DataModelItemDataEntityTable> GetReferencedItemDatas(DataModelDocumentBase dataModelDocument, string[] tokens)
        => GetReferencedActions(dataModelDocument,tokens)
            .ToDictionary(x=>x.Key,x=>x.Value.ItemData as DataModelItemDataEntityTable);
    
    public static Dictionary<string, FlowDocumentItemAction> GetReferencedActions(DataModelDocumentBase dataModelDocument,
        string[] tokens)
    {
        var result = new Dictionary<string,FlowDocumentItemAction>();
        var entityNodes = tokens.SkipLast(1).ToArray();
        var loopCount = entityNodes.Length;

        if (tokens.Length <= 1)
        {
            throw new Exception("Field path too short.");
        }

        // For a two-token path the first token names the fact action directly, and the loop below
        // runs zero times.
        if (tokens.Length == 2)
        {
            var factAction = dataModelDocument.Actions[tokens[0]];
            result.Add(factAction.Name,factAction);
        }
        
        for (var i = 0; i < loopCount - 1; i++)
        {
            var i1 = i;

            // First throws when a hop has no matching relationship, which the Try wrappers turn
            // into false. Each hop adds the actions at both ends, and TryAdd keeps the first entry
            // when an action repeats.
            var rel = dataModelDocument.Relationships.First(x =>
            {
                var value = i1 == 0 ? x.ChildActionName : x.ChildAlias;
                return value == entityNodes[i1]
                       && x.ParentAlias == entityNodes[i1 + 1];
            });
            
            var child = dataModelDocument.Actions[rel.ChildActionName];
            var parent = dataModelDocument.Actions[rel.ParentActionName];

            result.TryAdd(child.Name, child);
            result.TryAdd(parent.Name, parent);
        }

        return result;
    }

    public static AbstractDataModelItemDataDateDimension GetGranularityDimension(DataModelDocumentBase dataModelDocument, DataModelItemAggregateWizard aggregateItemData)
    {
        // Only a ChildToParent link from a date dimension to this aggregate marks its granularity.
        var relationship = dataModelDocument.Relationships.FirstOrDefault(x =>
            dataModelDocument.Actions.Contains(x.ParentActionName) &&
            dataModelDocument.Actions[x.ParentActionName].ItemData is AbstractDataModelItemDataDateDimension &&
            x.ChildActionName == aggregateItemData.Name &&
            x.RelationshipType == RelationshipType.ChildToParent);

        return (AbstractDataModelItemDataDateDimension) dataModelDocument.Actions[relationship?.ParentActionName].ItemData;
    }
    public static IEnumerable<string> BuildGroupByLayout(this DataModelDocument dataModelDocument, DataModelItemAggregateWizard aggregateEntity)
    {
        // Check if a referenced field does not exist (due to ancestor change/removal) and remove it 
        var i = 0;

        // Runs lazily: removals from FinalLayout happen only as the caller enumerates, and stop
        // wherever enumeration stops.
        var functions = aggregateEntity.GroupByFunctions.ToList();

        foreach (var function in functions)
        {
            // A missing Description is filled from GroupByFields at index i, and i counts only the
            // fields kept so far; the assignment stays on the function.
            var fieldPath = function.Description ??= aggregateEntity.GroupByFields[i];

            var tokens = fieldPath.Split('.');

            var numberOfTokens = tokens.Length;

            if (GetReferencedItemData(dataModelDocument, aggregateEntity,
                    tokens) is not IHasDbLayout referencedItemData ||
                !referencedItemData.Layout.Fields.Contains(tokens.Last()))
            {
                // The layout field name joins the last two tokens with an underscore, so a stale
                // "Sales.Customer.Region" removes "Customer_Region".
                aggregateEntity.FinalLayout.Fields.Remove(tokens[numberOfTokens - 2] + "_" + tokens[numberOfTokens - 1]);
            }
            else
            {
                yield return fieldPath;
                i++;
            }
        }
    }
}

/// <summary>
/// Thrown when no fact entity table is a parent of the aggregate.
/// </summary>
public class FactNotFoundForAggregate() : Exception("Fact is missing for the selected Aggregate.");
