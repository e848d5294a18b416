using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.ServerManager.VectorDb;

namespace Selmerel.Transfer.Descriptions;

/// <summary>
/// Helper class to extract descriptions from IFlowItemData instances using their [Description] attributes
/// </summary>
public static class ItemDataDescriptors
{
    /// <summary>
    /// Gets a comprehensive description for an IFlowItemData instance using attribute descriptions and layout information
    /// </summary>
    /// <param name="itemData">The flow item data instance</param>
    /// <returns>A detailed description of the item data and its structure</returns>
    public static string GetItemDescription(this IFlowItemData itemData)
    {
        // A null item gets a fixed message instead of null, so callers always receive text.
        if (itemData == null)
            return "No description available";

        var descriptions = GetPropertyDescriptions(itemData);

        // Null here means no description set is known for the runtime type, which is different
        // from a known type that simply has no set properties.
        if (descriptions == null)
            return "No description available for this type";

        // Build description using only the dictionary approach
        return BuildDescriptionFromDictionary(itemData, descriptions);
    }

    /// <summary>
    /// Gets property descriptions for an IFlowItemData instance, with fallback to comprehensive hardcoded descriptions.
    /// This method uses only the in-memory dictionary for descriptions to avoid dependency on the vector database query result format.
    /// </summary>
   /// <param name="itemData">The flow item data instance</param>
   /// <returns>Dictionary mapping property names to descriptions</returns>
    public static Dictionary<string, ParameterObject> GetPropertyDescriptions(IFlowItemData itemData)
    {
        if (itemData == null) 
            return null;

        return ItemDataPropertyDescriptions.GetDescriptionsForType(itemData.GetType());
    }

    /// <summary>
    /// Async method to get property descriptions for a given action template and category, with fallback to type-based descriptions
    /// </summary>
    /// <param name="actionTemplateName">The name of the action template</param>
    /// <param name="category">The destination category (or dataflow name)</param>
    /// <param name="itemDataType">The type of the flow item data for fallback</param>
   /// <returns>Dictionary mapping property names to descriptions</returns>
    public static async Task<Dictionary<string, ParameterObject>> GetPropertyDescriptionsAsync(
        string actionTemplateName, string category, Type itemDataType = null)
    {
        try
        {
            var service = new VectorDbService();
            var databaseInfo = GetCurrentDatabaseInfo();
        }
        catch (Exception)
        {
            // If there's an error, fall back to type-based descriptions
        }

        // Final fallback to hardcoded descriptions based on type
        return itemDataType != null ? ItemDataPropertyDescriptions.GetDescriptionsForType(itemDataType) : null;
    }

    /// <summary>
    /// Deserializes parameter objects from a JSON string
   /// </summary>
    private static Dictionary<string, ParameterObject> DeserializeParameters(string json)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(json))
                return [];

            // A single object gets wrapped into a one-element array, so both "{...}" and "[...]"
            // deserialize as a list. Text that starts with "[" or ends with "]" is left as it is.
            if (!json.StartsWith("[")
                && !json.EndsWith("]"))
                json = $"[{json}]";

            // The error handler marks every error as handled, so a bad element is skipped rather
            // than failing the whole list.
            var settings = new Newtonsoft.Json.JsonSerializerSettings
            {
                MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore,
                Error = (sender, args) => { args.ErrorContext.Handled = true; }
            };
            
            var parameters = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ParameterObject>>(json, settings);
            
            if (parameters == null)
                return [];
            
            // ToDictionary throws on a duplicate or null Name; the catch below then turns that
            // into an empty dictionary.
            return parameters.ToDictionary(p => p.Name, p => p);
        }
        catch (Exception)
        {
            // If deserialization fails, return empty dictionary
            return [];
        }
    }

    /// <summary>
   /// Synchronous wrapper for GetPropertyDescriptionsAsync with fallback to type-based descriptions
    /// </summary>
   public static Dictionary<string, ParameterObject> GetPropertyDescriptions(string actionTemplateName, string category, Type itemDataType = null)
    {
        try
        {
            // This blocks on the async method. Any exception drops to the type-based lookup, and
            // that lookup is also the method's final result.
            return GetPropertyDescriptionsAsync(actionTemplateName, category, itemDataType).GetAwaiter().GetResult();
        }
        catch (Exception)
        {
            // Without a type there is nothing to fall back to, so the caller gets null rather than
            // an empty dictionary.
            return itemDataType != null ? ItemDataPropertyDescriptions.GetDescriptionsForType(itemDataType) : null;
        }
    }

    /// <summary>
    /// Gets the current database information
    /// </summary>
    /// <returns>Current database info or null if not configured</returns>
    private static DatabaseInfo GetCurrentDatabaseInfo()
    {
        try
        {
            return null;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Builds a description from a pre-resolved property description dictionary
    /// </summary>
    private static string BuildDescriptionFromDictionary(IFlowItemData itemData, Dictionary<string, ParameterObject> descriptions)
    {
        var sb = new StringBuilder();
        var type = itemData.GetType();

        // The type's own entry is keyed by the short type name, so a property with the same name
        // as its type would also find this entry.
        if (descriptions.TryGetValue(type.Name, out var typeDescObj))
        {
            sb.AppendLine(typeDescObj.Description);
            sb.AppendLine();
        }

        var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);

        foreach (var prop in properties)
        {
            // Only properties that have an entry in the dictionary are listed, so a public
            // property without a description never shows up, whatever its value.
            if (descriptions.TryGetValue(prop.Name, out var descObj))
            {
                var value = prop.GetValue(itemData);
                if (value == null) 
                    continue;

                // A false flag counts as unset, so only true booleans are listed; zero-valued
                // numbers and enums are still printed.
                if (value is bool boolValue && !boolValue)
                    continue;

                // The pattern ICollection<object> only matches types that implement that exact
                // interface; a List<string> does not, which is why each element type that can be
                // empty is checked separately below.
                if (value is System.Collections.Generic.ICollection<object> { Count: 0 })
                    continue;

                if (value is System.Collections.Generic.ICollection<SortKey> { Count: 0 })
                    continue;

                if (value is System.Collections.Generic.ICollection<Dataflow.JoinMergeKey> { Count: 0 })
                    continue;

                if (value is System.Collections.Generic.ICollection<string> { Count: 0 })
                    continue;

                if (value is System.Collections.Generic.ICollection<Dataflow.DataflowRouteCondition> { Count: 0 })
                    continue;

                var propPath = GetFullPropertyPath(prop);

                // Each collection case here must have a matching empty check above; without one,
                // an empty collection of that kind prints as an empty value.
                var valueStr = value switch
                {
                    System.Collections.Generic.ICollection<SortKey> sortKeys =>
                        string.Join(", ", sortKeys.Select(k => $"{k.FieldName} ({(k.SortOrder == SortOrder.Descending ? "descending" : "ascending")})")),
                    System.Collections.Generic.ICollection<Dataflow.JoinMergeKey> mergeKeys =>
                        string.Join(", ", mergeKeys.Select(k => $"{k.LeftKey} = {k.RightKey}")),
                    System.Collections.Generic.ICollection<string> strCollection =>
                        string.Join(", ", strCollection),
                    System.Collections.Generic.ICollection<Dataflow.DataflowRouteCondition> routeConditions =>
                        string.Join(", ", routeConditions.Select(c => $"{c.Description}: {c.ExpressionText}")),
                    _ => value.ToString()
                };

                // Each listed property gives a line like "Keys (SortKey list): Id (ascending),
                // Date (descending)", followed by its description indented two spaces.
                sb.AppendLine($"{propPath} ({descObj.Type}): {valueStr}");
                
                if (!string.IsNullOrEmpty(descObj.Description)) 
                    sb.AppendLine($"  {descObj.Description}");
            }
        }

        // TrimEnd removes the final line break, and also the blank line after the type description
        // when no property is listed.
        return sb.ToString().TrimEnd();
    }

    /// <summary>
    /// Gets the full dot-notation path for a property using PropertyInfo from inspecting the data type
    /// </summary>
    private static string GetFullPropertyPath(PropertyInfo prop)
    {
        // For now, just return the property name as is
        return prop.Name;
    }

    /// <summary>
    /// Gets the layout structure of an IFlowItemData instance using metadata tree
    /// </summary>
    /// <param name="itemData">The flow item data instance</param>
    /// <returns>Hierarchical structure of the item data</returns>
    public static MetadataTreeNode GetLayoutStructure(this IFlowItemData itemData)
    {
        var metaObject = itemData.GetDisplayMeta();
        // Null comes back when the item exposes no display metadata, so callers must handle a
        // missing tree.
        return metaObject == null ? null : ConvertMetaObjectToTreeNode(metaObject, itemData);
    }

    /// <summary>
    /// Converts an IMetaObject to a MetadataTreeNode for API consumption
    /// </summary>
    private static MetadataTreeNode ConvertMetaObjectToTreeNode(
        IMetaObject metaObject,
        IFlowItemData itemData = null,
        string parentPath = null)
    {
        if (metaObject == null)
            return null;

        // Paths are built with dots from the root, for example "Order.Lines.Qty", and passed to
        // GetMappingDirection for each object and element.
        var currentPath = parentPath == null ? metaObject.Name : $"{parentPath}.{metaObject.Name}";

        // Every node starts as SingleObject; the caller relabels a child as Repeating when it
        // comes from Children.
        var node = new MetadataTreeNode(metaObject.Name, NodeType.SingleObject, MetaUsage.Both);

        if (itemData != null)
        {
            node.MappingDirection = MetadataTreeNode.GetMappingDirection(itemData, currentPath);
        }

        foreach (IMetaElement element in metaObject.Elements)
        {
            var elementNode = new MetadataTreeNode(element.Name, NodeType.DataElement, MetaUsage.Both);

            if (itemData != null)
            {
                elementNode.MappingDirection = MetadataTreeNode.GetMappingDirection(itemData, $"{currentPath}.{element.Name}");
            }

            node.Nodes.Add(elementNode);
        }

        foreach (IMetaObject child in metaObject.Referenced)
        {
            // The recursion has no visited set, so a metadata graph that refers back to an
            // ancestor would recurse without end.
            var childNode = ConvertMetaObjectToTreeNode(child, itemData, currentPath);
            if (childNode != null)
            {
                // Referenced objects occur once per parent, so they are marked SingleObject;
                // Children, below, are marked RepeatingObject.
                childNode.NodeType = NodeType.SingleObject;
                node.Nodes.Add(childNode);
            }
        }

        foreach (IMetaObject child in metaObject.Children)
        {
            var childNode = ConvertMetaObjectToTreeNode(child, itemData, currentPath);
            if (childNode != null)
            {
                childNode.NodeType = NodeType.RepeatingObject;
                node.Nodes.Add(childNode);
            }
        }

        return node;
    }


    /// <summary>
    /// Formats a metadata tree node as readable text for API consumption
    /// </summary>
    /// <param name="node">Root metadata node</param>
    /// <param name="indent">Current indentation level</param>
    /// <returns>Formatted string representation</returns>
    private static string FormatMetadataTree(MetadataTreeNode node, int indent = 0)
    {
        if (node == null) return string.Empty;

        var sb = new StringBuilder();
        // Each level indents two spaces, so a node at depth 3 starts after 6 spaces.
        var indentStr = new string(' ', indent * 2);

        sb.AppendLine($"{indentStr}{node.Name} [{node.NodeType}]");

        foreach (var child in node.Nodes)
        {
            // Children are appended in node order: elements, then referenced objects, then
            // repeating children, as ConvertMetaObjectToTreeNode added them.
            sb.Append(FormatMetadataTree(child, indent + 1));
        }

        return sb.ToString();
    }
}
