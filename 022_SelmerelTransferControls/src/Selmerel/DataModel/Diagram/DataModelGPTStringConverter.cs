/*
 * Turns the tables chosen by name from a DataModelDocument into plain text. Each table becomes one
 * block: the table name, then one line per field with its name, data type, PK and FK marks and,
 * for a foreign key, the parent's name, followed by a blank line.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Transfer;

namespace Selmerel.DataModel.Diagram;

public class DataModelGPTStringConverter
{
    private readonly DataModelDocument _model;
    private readonly IEnumerable<string> _selectedEntities;

    /// <summary>
    /// Entities whose name is in the selection; an entity whose ItemData is not an entity table
    /// maps to null and Stringify skips it. The query is re-run on every access.
    /// </summary>
    private IEnumerable<DataModelItemDataEntityTable> SelectedTables 
        => _model.Entities
            .Where(entity => _selectedEntities.Contains(entity.Name))
            .Select(action => action.ItemData as DataModelItemDataEntityTable);

    public DataModelGPTStringConverter(DataModelDocument model, IEnumerable<string> selectedEntities)
    {
        _model = model;
        _selectedEntities = selectedEntities;
    }

    public string Stringify()
    {
        StringBuilder stringBuilder = new();
        
        foreach (var table in SelectedTables.Where(t => t != null))
        {
            stringBuilder.Append(table.Name);
            stringBuilder.AppendLine();

            foreach (var field in table.DbFields)
            {
                // For example, a foreign key field CustomerId whose relationship parent is named
                // Customer gives the line "CustomerId, <DataType>, FK, Customer".
                stringBuilder.Append($"{field.Name}");
                stringBuilder.Append(", ");
                stringBuilder.Append($"{field.DataType}");
                stringBuilder.Append(field.IsPrimaryKey ? ", PK" : "");
                stringBuilder.Append(field.IsForeignKey ? $", FK" : "");
                AppendParentName(field, stringBuilder);
                stringBuilder.AppendLine();
            }   
        
            stringBuilder.AppendLine();
        }
        
        return stringBuilder.ToString();
    }

    private void AppendParentName(DbLayoutField field, StringBuilder result)
    {
        var parentName = GetParentName(field);

        if (string.IsNullOrEmpty(parentName))
        {
            return;
        }
        
        result.Append(", "+ parentName);
    }

    /// <summary>
    /// A field that is not a foreign key gets an empty string, which AppendParentName treats as
    /// nothing to add.
    /// </summary>
    private string GetParentName(DbLayoutField field)
    {
        if (!field.IsForeignKey)
        {
            return "";
        }
        
        // Finds the relationship whose UniqueId equals the field's RelationshipId, then looks up
        // its parent action by name and returns that item's name.
        var relatedAction = _model.Relationships.FirstOrDefault(rel => rel.UniqueId == field.RelationshipId)?.ParentActionName;
        
        return _model.Actions[relatedAction].ItemData.Name;
    }
} 
