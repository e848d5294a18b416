/*
 * Turns a data model document into plain-text descriptions of its entity tables, presumably for a
 * reader that needs the schema as text. GetTables reads the document's entities, keeps the entity
 * tables and applies a filter parsed from a "Key=Value,Key=Value" string. AddEntityOutput then
 * writes one block per table, with its role, description and one line per column. Column lines
 * explain key roles by looking up the document's relationships in which the table is the child.
 * All state is the wrapped document, so every call re-reads it.
 */
using Selmerel.Core;
using System.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using EntityFilter = Selmerel.DataTransfer.AIFeatures.Processor.EntityFilter;

namespace Selmerel.Transfer
{
    internal class DataModelDescriptor : IDocumentDescriptor
    {
        DataModelDocument dataModelDocument;
        public DataModelDescriptor(DataModelDocument dataModel)
        {
            this.dataModelDocument = dataModel;
        }

        /// <summary>
        /// Writes a full column block for every table that passes the filter. A null or blank
        /// filter matches through a default EntityFilter.
        /// </summary>
        public string GetTableDescriptions(string tableFilter = null)
        {
            StringBuilder sb = new StringBuilder();
            var tables = GetTables(tableFilter);
            tables.ForEach((item) =>
            {
                AddEntityOutput(sb, item);
            });
            return sb.ToString();
        }

        /// <summary>
        /// Writes one "Table: ..." line per filtered table with its definition, without any column
        /// detail.
        /// </summary>
        public string GetTableListWithDescriptions(string tableFilter = null)
        {
            StringBuilder sb = new StringBuilder();
            var tables = GetTables(tableFilter);
            tables.ForEach((item) =>
            {
                sb.AppendLine($"Table: {dataModelDocument.GetTableInfo(item.Name)} ({item.Definition})");
            });
            return sb.ToString();
        }

        /// <summary>
        /// Writes the fact table's block first, then one block for each parent entity the document
        /// reports for it.
        /// </summary>
        public string GetStarSchemaDescriptions(string factTable)
        {
            StringBuilder sb = new StringBuilder();
            var entity = dataModelDocument.GetItemData(factTable);
            AddEntityOutput(sb, entity);

            var parents = dataModelDocument.GetParentEntities(factTable, false);
            parents.ForEach((parent) =>
            {
                AddEntityOutput(sb, parent);
            });
            return sb.ToString();
        }

        /// <summary>
        /// Each block starts with a blank line, then has the role and name line, the description,
        /// the column lines and two trailing empty lines that separate it from the next block.
        /// </summary>
        private void AddEntityOutput(StringBuilder sb, DataModelItemDataEntityTable entity)
        {
            sb.AppendLine($"\n{GetEntityType()} Table name: {dataModelDocument.GetTableInfo(entity.Name)}");
            sb.AppendLine($"Description: {entity.Definition}");
            sb.AppendLine("Columns: ");
            entity.DbLayout.DbFields.ForEach(field =>
            {
                sb.AppendLine($"  {field.Name} ({GetKeyText(field)}) Description : {field.Description}");
            });
            sb.AppendLine();
            sb.AppendLine();

            // Builds the data type details first, then puts the key role in front of them, so a
            // non-key column gets only the details.
            string GetKeyText(DbLayoutField field)
            {
                StringBuilder details = new StringBuilder();
                details.Append($"Data Type: {field.DataType}");

                // Length is shown only for string columns with a positive length, for example
                // "Data Type: String(50)".
                if (field.DataType == DataType.String && field.Length > 0)
                {
                    details.Append($"({field.Length})");
                }

                if (!string.IsNullOrEmpty(field.DbDataTypeName))
                {
                    details.Append($", DB Type: {field.DbDataTypeName}");
                }

                if (!string.IsNullOrEmpty(field.CoreDbType.ToString()))
                {
                    details.Append($", CoreDBType: {field.CoreDbType}");
                }

                // A column that is both primary and foreign key is labelled composite. It names
                // its parents when matching relationships exist and falls back to a generic label
                // when they don't.
                if (field.IsPrimaryKey && field.IsForeignKey)
                {
                    string foreignKeyText = GetForeignKeyText(field);

                    if (!string.IsNullOrWhiteSpace(foreignKeyText))
                    {
                        return $"Composite Key (Primary & {foreignKeyText}), {details}";
                    }

                    else
                    {
                        return $"Composite Key (Primary & Foreign), {details}";
                    }
                }
                else if (field.IsPrimaryKey)
                {
                    return $"Primary Key, {details}";
                }
                else if (field.IsForeignKey)
                {
                    string foreignKeyText = GetForeignKeyText(field);

                    if (!string.IsNullOrWhiteSpace(foreignKeyText))
                    {
                        return $"{foreignKeyText}, {details}";
                    }

                    else
                    {
                        return $"Foreign Key, {details}";
                    }
                }
                else
                {
                    return details.ToString();
                }
            }

            // Finds the relationships whose child is this table and which map this column. When
            // there are none, it returns an empty string, so the caller uses its generic label.
            string GetForeignKeyText(DbLayoutField field)
            {
                var fks = dataModelDocument.Relationships
                             .Where(rel => rel.ChildActionName == entity.Name && rel.Elements.Any(item => item.ChildElement == field.Name))
                             .ToList();

                if (!fks.Any())
                {
                    return string.Empty;
                }

                var relationships = fks.Select(relationship =>
                {
                    // Each relationship gives one phrase that uses the parent column mapped to
                    // this column. Two matching relationships give two phrases joined by a single
                    // space.
                    var parentColumnName = dataModelDocument.GetColumnName(relationship.ParentActionName, relationship.Elements.First(item => item.ChildElement == field.Name).ParentElement);
                    return $"Foreign key to {dataModelDocument.GetTableInfo(relationship.ParentActionName)}.{parentColumnName} " +
                          $"Parent Aliasing {relationship.ParentAlias}";
                });
                return string.Join(" ", relationships);
            }

            // An entity type not listed here gives an empty label, so the line reads " Table name:
            // ...".
            string GetEntityType() => entity.EntityType switch
            {
                DataModelEntityType.Fact => "Fact",
                DataModelEntityType.Dimension => "Dimension",
                DataModelEntityType.Aggregate => "Aggregate",
                DataModelEntityType.DateDimension => "Date Dimension",
                DataModelEntityType.Master => "Master",
                DataModelEntityType.Snowflake => "Snowflake",
                DataModelEntityType.Transaction => "Transaction",
                DataModelEntityType.TimeDimension => "Time Dimension",
                DataModelEntityType.General => "General",
                _ => string.Empty
            };
        }

        /// <summary>
        /// The result is materialised with ToArray, so the filter runs once for each call.
        /// </summary>
        IEnumerable<DataModelItemDataEntityTable> GetTables(string filter)
        {           
            var tableFilter = ParseFilter(filter);            
            return dataModelDocument.Entities
                .Select(item => item.ItemData)
                .OfType<DataModelItemDataEntityTable>()                 
                .Where(table => tableFilter.IsMatch(table, dataModelDocument)).ToArray();
        }
        /// <summary>
        /// Parses text such as "EntityType=Fact, EntityName=Sales" into an EntityFilter. Keys and
        /// values are trimmed, and keys it does not know are ignored.
        /// </summary>
        private static EntityFilter ParseFilter(string filter)
        {
            if (string.IsNullOrWhiteSpace(filter))
            {
                return new EntityFilter();
            }

            var result = new EntityFilter();
            var groups = filter.Split(',');
            foreach (var group in groups)
            {
                var keyValue = group.Split('=');
                // A pair with no "=" or with more than one "=" splits into some count other than
                // two and is skipped silently.
                if (keyValue.Length == 2)
                {
                    string key = keyValue[0].Trim();
                    string value = keyValue[1].Trim();
                    switch (key)
                    {
                        case nameof(EntityFilter.EntityType):
                            // Enum.Parse is case-sensitive here and throws ArgumentException for a
                            // name the enum does not define, so a bad EntityType value ends the
                            // whole call.
                            result.EntityType = Enum.Parse<DataModelEntityType>(value);
                            break;                        
                        // The filter key "EntityName" fills the TableName property.
                        case "EntityName":
                            result.TableName = value;
                            break;
                        case "ViewName":
                            result.ViewName = value;
                            break;
                    }

                }
            }

            return result;
        }

        public string GetDocumentName()
        {
            return FilePath.GetFileNameWithoutExtension(dataModelDocument.Name);
        }

        public string GetDocumentType()
        {
            return "DocumentType: DataModel Document";
        }

        /// <summary>
        /// The full description is every table's block with no filter applied.
        /// </summary>
        public string GetFullDescription()
        {
            return GetTableDescriptions();
        }
    }



}
