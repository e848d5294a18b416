/*
 * Exposes dataflow editing and inspection as MCP tool methods that an AI client calls by name.
 * Most editing tools look up an action in the document returned by GetDocument by case-insensitive
 * name. They change either a clone or the live action's ItemData and write it back with
 * document.Update. Inserting tools build a new action from a FlowTemplateLoader template and
 * configure its ItemData before it enters the document, then place it after a node inside a
 * FlowDocumentTransaction. Read tools report actions, maps, reflected ItemData state and template
 * metadata, and search tools query a vector database reached through Proxy. Apart from the
 * IDE-open and create-file tools, which hand off to other methods, the tools catch exceptions and
 * return them as McpToolResponse values instead of throwing.
 */
using System.IO;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.DataTransfer.ObjectManipulation;
using Selmerel.Transfer.Descriptions;
using Selmerel.Transfer.Dataflow;
using DocumentTemplateDataflow = Selmerel.TransferControls.DocumentTemplateDataflow;
using Selmerel.ServerManager.VectorDb;
using System.Reflection;
using System.Text.Json.Serialization;

namespace Selmerel.TransferFlowUI.AI.MCP;

/// <summary>
/// Action names are matched with OrdinalIgnoreCase and FirstOrDefault throughout, so when two
/// actions differ only by case the first one in document order is the one read or edited.
/// </summary>
public class DataflowActionOperations : FlowDocumentOperationsBase, IMcpDataflowAction
{
    /// <summary>
    /// One applier per operations object, created in the constructor and reused by every
    /// ModifyAction call to set a value at a property path on an item's data.
    /// </summary>
    private readonly PropertyModificationApplier _modificationApplier;

    public DataflowActionOperations() : base()
    {
        _modificationApplier = new PropertyModificationApplier();
    }

    /// <summary>
    /// Applies property-path edits to a clone of the named action's ItemData and writes the clone
    /// back with document.Update. Each modification runs in its own try block, so one bad path is
    /// recorded while the rest still apply, and the clone is written back even when some fail. The
    /// outer Success flag is true on every path; the outcome is carried in Result.Status and
    /// Result.ErrorType.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> ModifyAction(string actionName, PropertyModification[] modifications, string dataflowPath = null)
    {
        try
        {
            // Empty input is rejected by throwing, which lands in the outer catch and yields a
            // SystemError result with counts of zero rather than an exception reaching the caller.
            if (modifications == null || modifications.Length == 0)
            {
                throw new ArgumentException("Modifications array cannot be null or empty");
            }

            var document = GetDocument(dataflowPath);
            // First action whose name matches ignoring case; a missing action also goes to the
            // outer catch and is reported as a SystemError.
            var action = document.Actions.FirstOrDefault(a => a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));

            if (action == null)
            {
                throw new ArgumentException($"Action {actionName} not found in the data flow");
            }

            // Working on a clone keeps the live action unchanged until document.Update, so a throw
            // before that call leaves the document as it was.
            var clonedAction = action.Clone();
            var itemData = clonedAction.ItemData;

            var errors = new List<string>();

            foreach (var modification in modifications)
            {
                try
                {
                    // The type test is repeated for each modification, so a non-IFlowItemData
                    // ItemData adds one identical error per entry and every modification counts as
                    // failed.
                    if (itemData is IFlowItemData flowItemData)
                    {
                        _modificationApplier.ApplyModification(flowItemData, modification.PropertyPath, modification.Value);
                    }
                    else
                    {
                        errors.Add($"ItemData is not an IFlowItemData instance");
                    }
                }
                catch (Exception ex)
                {
                    errors.Add($"Failed to set property {modification.PropertyPath}: {ex.Message}");
                }
            }


            // Layout is refreshed only for items that can refresh and whose layout exists and has
            // no fields; a null layout or one that already holds fields is left alone, so these
            // edits never rebuild a populated layout.
            if (clonedAction.ItemData is IRefreshesLayout refreshableItem)
            {
                if (clonedAction.ItemData is IHasLayout { Layout: { Fields.Count: 0 } })
                    refreshableItem.RefreshItemDataLayout(document.GetDesignerContext());
            }
            
            // Runs whether or not errors were collected, so the modifications that succeeded are
            // kept even in a partial failure.
            document.Update(clonedAction);

            // Partial failure: the counts come from the error list. With 3 modifications and 1
            // error, ModificationsSucceeded is 2, ModificationsFailed is 1 and SuccessRate is 2 /
            // 3 * 100, about 66.67. ModifiedActionState is read back from the updated document.
            if (errors.Any())
            {
                return Task.FromResult(new McpToolResponse
                {
                    Success = true,
                    Result = new
                    {
                        ActionName = actionName,
                        Status = "Failed",
                        ErrorType = "ModificationErrors",
                        ValidationError = $"Failed to apply {errors.Count} modifications",
                        Exception = string.Join("\n", errors),
                        ModificationsSucceeded = modifications.Length - errors.Count,
                        ModificationsFailed = errors.Count,
                        ModifiedActionState = GetActionState(actionName, document),
                        AuditSummary = new
                        {
                            OperationType = "ModifyAction",
                            ActionsModified = modifications.Length,
                            ActionsSucceeded = modifications.Length - errors.Count,
                            ActionsFailed = errors.Count,
                            SuccessRate = modifications.Length > 0 ? (double)(modifications.Length - errors.Count) / modifications.Length * 100 : 0,
                            Message = $"Failed to apply {errors.Count} out of {modifications.Length} modifications"
                        }
                    }
                });
            }

            // Re-reads the action by name from the document after Update, so the reported state is
            // what the document now holds.
            var actionState = GetActionState(actionName, document);
            
            return Task.FromResult(new McpToolResponse
            {
                Success = true,
                Result = new
                {
                    ActionName = actionName,
                    Status = "Success",
                    TotalModifications = modifications.Length,
                    ModifiedActionState = actionState,
                    Message = $"Successfully applied {modifications.Length} modifications to action '{actionName}'",
                    AuditSummary = new
                    {
                        OperationType = "ModifyAction",
                        ActionsModified = modifications.Length,
                        ActionsSucceeded = modifications.Length,
                        ActionsFailed = 0,
                        SuccessRate = 100,
                        Message = $"Successfully applied all {modifications.Length} modifications"
                    }
                }
            });
        }
        catch (Exception ex)
        {
            // Reached for validation errors, a missing action, or a throw from Update or
            // GetActionState. modifications may be null here, so each count falls back to 0
            // through the null-conditional access.
            return Task.FromResult(new McpToolResponse
            {
                Success = true,
                Result = new
                {
                    ActionName = actionName,
                    Status = "Failed",
                    ErrorType = "SystemError",
                    ValidationError = ex.Message,
                    Exception = ex.ToString(),
                    TotalModifications = modifications?.Length ?? 0,
                    AuditSummary = new
                    {
                        OperationType = "ModifyAction",
                        ActionsModified = modifications?.Length ?? 0,
                        ActionsSucceeded = 0,
                        ActionsFailed = modifications?.Length ?? 0,
                        SuccessRate = 0,
                        Message = "Modify action operation failed due to system error"
                    }
                }
            });
        }
    }

    /// <summary>
    /// Builds a reflection snapshot of an action's ItemData: each readable property and public
    /// field not marked as ignored, with its type name, its value as text, whether it can be
    /// written, its Description text and its other attributes. When the action is missing or has no
    /// ItemData it returns an object with a single error member instead of throwing.
    /// </summary>
    private object GetActionState(string actionName, FlowDocument document)
    {
        var action = document.Actions.FirstOrDefault(a => a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));
        
        if (action?.ItemData == null)
        {
            return new
            {
                error = $"Action '{actionName}' not found or has no ItemData"
            };
        }

        // Uses the runtime type, so members declared on the concrete ItemData class are listed,
        // not only those of the declared IFlowItemData type.
        var itemDataType = action.ItemData.GetType();
        
        // ReadOnly here means the property has no setter. Indexed properties pass this filter, and
        // their GetValue call without an index throws; GetPropertyValue turns that into a
        // placeholder string.
        var propertyList = itemDataType.GetProperties()
            .Where(p => p.CanRead && !IsIgnoredProperty(p))
            .Select(p => new
            {
                Name = p.Name,
                Type = p.PropertyType.Name,
                Value = GetPropertyValue(p, action.ItemData),
                ReadOnly = !p.CanWrite,
                Description = GetPropertyDescription(p),
                Attributes = GetPropertyAttributes(p)
            })
            .ToList();

        // For fields, ReadOnly is IsInitOnly, true for readonly fields that can only be assigned
        // during construction.
        var fieldList = itemDataType.GetFields()
            .Where(f => f.IsPublic && !IsIgnoredField(f))
            .Select(f => new
            {
                Name = f.Name,
                Type = f.FieldType.Name,
                Value = GetFieldValue(f, action.ItemData),
                ReadOnly = f.IsInitOnly,
                Description = GetFieldDescription(f),
                Attributes = GetFieldAttributes(f)
            })
            .ToList();

        return new
        {
            ActionName = actionName,
            ActionType = action.ActionTemplateName,
            ItemDataType = itemDataType.Name,
            Properties = propertyList,
            Fields = fieldList
        };
    }

    /// <summary>
    /// A property is left out of the snapshot if it carries XmlIgnore, Browsable(false) or
    /// System.Text.Json's JsonIgnore. Browsable(true), or no Browsable attribute at all, keeps it.
    /// The checks return at the first match.
    /// </summary>
    private bool IsIgnoredProperty(PropertyInfo prop)
    {
        // Check XmlIgnore attribute
        if (prop.GetCustomAttributes(typeof(System.Xml.Serialization.XmlIgnoreAttribute), true).Any())
            return true;
        
        // Check Browsable(false) attribute
        var browsableAttr = prop.GetCustomAttributes(typeof(System.ComponentModel.BrowsableAttribute), true)
            .FirstOrDefault() as System.ComponentModel.BrowsableAttribute;
        // Only an explicit false hides the member; with no Browsable attribute the cast gives null
        // and the check falls through.
        if (browsableAttr != null && !browsableAttr.Browsable)
            return true;
            
        // Check JsonIgnore attribute
        if (prop.GetCustomAttributes(typeof(System.Text.Json.Serialization.JsonIgnoreAttribute), true).Any())
            return true;
            
        return false;
    }

    /// <summary>
    /// Same three rules as IsIgnoredProperty, applied to fields; JsonIgnoreAttribute here resolves
    /// to the System.Text.Json type through the using directive.
    /// </summary>
    private bool IsIgnoredField(FieldInfo field)
    {
        // Check XmlIgnore attribute
        if (field.GetCustomAttributes(typeof(System.Xml.Serialization.XmlIgnoreAttribute), true).Any())
            return true;
        
        // Check Browsable(false) attribute
        var browsableAttr = field.GetCustomAttributes(typeof(System.ComponentModel.BrowsableAttribute), true)
            .FirstOrDefault() as System.ComponentModel.BrowsableAttribute;
        if (browsableAttr != null && !browsableAttr.Browsable)
            return true;
            
        // Check JsonIgnore attribute
        if (field.GetCustomAttributes(typeof(JsonIgnoreAttribute), true).Any())
            return true;
            
        return false;
    }

    /// <summary>
    /// Turns a property value into text for the snapshot. Null becomes the literal "null", and any
    /// exception from the getter becomes "Unable to read value", so one failing property cannot
    /// fail the whole state report.
    /// </summary>
    private string GetPropertyValue(PropertyInfo prop, IFlowItemData itemData)
    {
        try
        {
            var value = prop.GetValue(itemData);
            return value?.ToString() ?? "null";
        }
        catch
        {
            return "Unable to read value";
        }
    }

    /// <summary>
    /// Field counterpart of GetPropertyValue, with the same "null" and "Unable to read value"
    /// fallbacks.
    /// </summary>
    private string GetFieldValue(FieldInfo field, IFlowItemData itemData)
    {
        try
        {
            var value = field.GetValue(itemData);
            return value?.ToString() ?? "null";
        }
        catch
        {
            return "Unable to read value";
        }
    }

    /// <summary>
    /// Returns the Description attribute's text, or an empty string when there is none;
    /// GetPropertyAttributes keeps this attribute out of the attribute list so it is not reported
    /// twice.
    /// </summary>
    private string GetPropertyDescription(PropertyInfo prop)
    {
        var descriptionAttr = prop.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), true)
            .FirstOrDefault() as System.ComponentModel.DescriptionAttribute;
        return descriptionAttr?.Description ?? string.Empty;
    }

    private string GetFieldDescription(FieldInfo field)
    {
        var descriptionAttr = field.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), true)
            .FirstOrDefault() as System.ComponentModel.DescriptionAttribute;
        return descriptionAttr?.Description ?? string.Empty;
    }

    /// <summary>
    /// Lists every custom attribute except Description as a name and value pair. The name drops
    /// each occurrence of "Attribute" from the type name, so BrowsableAttribute is reported as
    /// Browsable.
    /// </summary>
    private object GetPropertyAttributes(PropertyInfo prop)
    {
        return prop.GetCustomAttributes(true)
            .Where(attr => !(attr is System.ComponentModel.DescriptionAttribute)) // Exclude DescriptionAttribute as we handle it separately
            .Select(attr => new
            {
                Name = attr.GetType().Name.Replace("Attribute", ""),
                Value = GetAttributeValue((Attribute)attr)
            })
            .ToList();
    }

    /// <summary>
    /// Field counterpart of GetPropertyAttributes, with the same naming rule and the same
    /// Description exclusion.
    /// </summary>
    private object GetFieldAttributes(FieldInfo field)
    {
        return field.GetCustomAttributes(true)
            .Where(attr => !(attr is System.ComponentModel.DescriptionAttribute)) // Exclude DescriptionAttribute as we handle it separately
            .Select(attr => new
            {
                Name = attr.GetType().Name.Replace("Attribute", ""),
                Value = GetAttributeValue((Attribute)attr)
            })
            .ToList();
    }

    /// <summary>
    /// Describes one attribute as a map from its readable public property names to text values,
    /// skipping TypeId, which every Attribute exposes. For Browsable(false) the map is Browsable to
    /// "False". A marker attribute with no other readable properties yields the string "Present"
    /// instead of an empty map.
    /// </summary>
    private object GetAttributeValue(Attribute attr)
    {
        // Extract meaningful values from common attributes
        var attrType = attr.GetType();
        var properties = attrType.GetProperties()
            .Where(p => p.CanRead && p.Name != "TypeId")
            .ToDictionary(p => p.Name, p => 
            {
                try
                {
                    // Each getter is guarded on its own, so one failing property still leaves the
                    // others in the map.
                    return p.GetValue(attr)?.ToString() ?? "null";
                }
                catch
                {
                    return "Unable to read value";
                }
            });

        return properties.Count > 0 ? properties : "Present";
    }

    public override string ServiceName => "DataflowActionOperations";

    /// <summary>
    /// Appends ".Dataflow" to the base category; a base category of MCP, for example, becomes
    /// MCP.Dataflow.
    /// </summary>
    public override string Category => base.Category + ".Dataflow";

    /// <summary>
    /// Returns a clone of the first action whose name matches ignoring case, or null when none
    /// matches. The default document is fetched only when the caller passes none. Changes to the
    /// clone reach the document only through document.Update.
    /// </summary>
    private FlowDocumentItemAction GetActionClone(string actionName, FlowDocument document = null)
    {
        document ??= GetDocument();
        return document.Actions.FirstOrDefault(a => a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase))?.Clone();
    }
    
    /// <summary>
    /// Summarises the dataflow for a client in three parts: one entry per action with its name and
    /// template type, action-level edges gathered from maps and links, and a flat text list of
    /// field maps. TotalLinks counts the combined edge list, so map pairs and links are added
    /// together.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> GetDataflowOverviewStructure(string dataflowPath = null)
    {
        try
        {
            var document = GetDocument(dataflowPath);

            // Get all action names and types
            var actions = new List<object>();
            // Holds both kinds of edge in one list; entries are told apart by Type "map" or
            // "link".
            var actionLinks = new List<object>();

            foreach (FlowDocumentItemAction action in document.Actions)
            {
                actions.Add(new
                {
                    Name = action.Name,
                    Type = action.TemplateType.ToString()
                });
            }

            // Get maps - avoid duplicates by tracking unique action pairs
            var uniqueMaps = new HashSet<string>();
            // Several field maps between the same two actions collapse to one edge. Maps A.x to
            // B.y and A.z to B.w both give the key A->B, so only one map edge from A to B is
            // added. A node path with no dot is used whole as the action name.
            foreach (var map in document.Maps)
            {
                // Extract the action names from the node paths (everything before the first dot)
                var sourceAction = map.Start.Split('.')[0]; // Extract just the action name
                var targetAction = map.End.Split('.')[0];   // Extract just the action name
                
                // Create a unique key for this action pair
                var pairKey = $"{sourceAction}->{targetAction}";
                
                // Only add if we haven't seen this pair before
                if (!uniqueMaps.Contains(pairKey))
                {
                    actionLinks.Add(new
                    {
                        Source = sourceAction,
                        Target = targetAction,
                        Type = "map"
                    });
                    
                    uniqueMaps.Add(pairKey);
                }
            }
            
            // Get links
            foreach (var link in document.Links)
            {
                // Links are added as they are, with no deduplication; their Start and End become
                // source and target unchanged.
                actionLinks.Add(new
                {
                    Source = link.Start,
                    Target = link.End,
                    Type = "link"
                });
            }
            
            // Each simplified map becomes "Start -> End", with the map value type appended in
            // brackets unless it is MapValueType.Value, so an ordinary value map shows no suffix.
            var mapsArray = FlowDocumentItemMapDescriptor.GetSimplifiedMapList(document)
                .Select(map =>
                {
                    string mapValueTypeDisplay = map.MapValueType != MapValueType.Value ? $" [{map.MapValueType}]" : "";
                    return $"{map.Start} -> {map.End}{mapValueTypeDisplay}";
                })
                .ToArray();

            var result = new
            {
                ActionInformation = new { actions, actionLinks },
                Maps = mapsArray,
                TotalActions = actions.Count,
                TotalLinks = actionLinks.Count
            };

            return Task.FromResult(BuildSuccessResponse(result));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Returns the named action's ItemData serialized to XML by XmlConverter. It takes no path and
    /// always reads the document that GetDocument() returns with no argument.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> GetDataflowActionItemData(string actionName)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(actionName))
            {
                return Task.FromResult(BuildErrorResponse("Action name cannot be empty"));
            }

            var action = GetDocument().Actions.FirstOrDefault(a => a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));
            if (action == null)
            {
                return Task.FromResult(BuildErrorResponse($"Action {actionName} not found in the data flow"));
            }

            return Task.FromResult(BuildSuccessResponse(new
            {
                ActionName = actionName,
                ItemData = XmlConverter.ClassObjectToXml(action.ItemData)
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }
    
    /// <summary>
    /// Returns a text description of the action's ItemData produced by ItemDataDescriptors. The
    /// action is looked up in the document at flowDocumentPath, or in the default document when
    /// that argument is null.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> GetActionStateDescription(string actionName, string flowDocumentPath = null)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(actionName))
            {
                return Task.FromResult(BuildErrorResponse("Action name cannot be empty"));
            }

            var document = GetDocument(flowDocumentPath);
            var action = document.Actions.FirstOrDefault(a =>
                a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));

            if (action == null)
            {
                return Task.FromResult(BuildErrorResponse($"Action {actionName} not found in the data flow"));
            }

            var actionStateDescription = ItemDataDescriptors.GetItemDescription(action.ItemData);

            return Task.FromResult(BuildSuccessResponse(new
            {
                ActionName = actionName,
                ActionStateDescription = actionStateDescription
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Returns the stored usage instructions for a template name. When the lookup gives null, the
    /// response is still a success, and its content is an empty string.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: true)]
    public Task<McpToolResponse> GetActionTemplateUsageInstructions(string actionTemplateName)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(actionTemplateName))
                return Task.FromResult(BuildErrorResponse("Action template name cannot be empty"));

            var instructions = TemplateUsageInstructions.GetInstructions(actionTemplateName);

            return Task.FromResult(BuildSuccessResponse(instructions ?? string.Empty));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Points an action at one of the document's shared database connections. The connection is
    /// matched by file name without directory or extension, ignoring case, so "Sales.conn" and
    /// "Sales" both match a key such as conns/Sales.conn. Only actions whose ItemData implements
    /// IContainsReferenceToAction are accepted. The live action is edited directly and then passed
    /// to document.Update.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: true)]
    public Task<McpToolResponse> SetActionSharedConnectionName(string actionName, string sharedConnectionName, string dataflowPath = null)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(actionName))
            {
                return Task.FromResult(BuildErrorResponse("Action name cannot be empty"));
            }
            if (string.IsNullOrWhiteSpace(sharedConnectionName))
            {
                return Task.FromResult(BuildErrorResponse("Shared connection name cannot be empty"));
            }

            var document = GetDocument(dataflowPath);
            var action = document.Actions.FirstOrDefault(a => a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));
            if (action == null)
            {
                return Task.FromResult(BuildErrorResponse($"Action {actionName} not found in the data flow"));
            }

            // Inject DbInfo for shared connection
            if (action.ItemData is not IContainsReferenceToAction item)
                return Task.FromResult(BuildErrorResponse($"Action {actionName} does not support shared connections."));

            var sharedConnectionBaseName = Path.GetFileNameWithoutExtension(sharedConnectionName);
            // FirstOrDefault on a dictionary yields a default KeyValuePair when nothing matches,
            // and its Value is null; that null is the not-found signal checked next.
            var sharedConnection = document.GetDesignerContext().DocumentContext.DbConnections
                .FirstOrDefault(kvp => Path.GetFileNameWithoutExtension(kvp.Key)
                    .Equals(sharedConnectionBaseName, StringComparison.OrdinalIgnoreCase));

            if (sharedConnection.Value == null)
            {
                return Task.FromResult(BuildErrorResponse($"Shared connection '{sharedConnectionName}' not found."));
            }

            // Only the base name is stored, so any extension or directory the caller gave is
            // dropped.
            item.SharingConnection = true;
            item.SharedConnectionName = sharedConnectionBaseName;
            var dbInfoSource = sharedConnection.Value.DbInfo;
            var dbInfoTarget = item.DbInfo;
            // The new DatabaseInfo is built from the shared connection's settings but keeps the
            // action's own TableInfo and CreateNewTable flag. CreateNewTable is false when the
            // action had no DbInfo. The result is marked as using the shared connection.
            var newDbInfo = new DatabaseInfo(dbInfoSource)
            {
                TableInfo = dbInfoTarget?.TableInfo,
                CreateNewTable = dbInfoTarget?.CreateNewTable ?? false,
                UseSharedConnection = true
            };
            item.DbInfo = newDbInfo;

            document.Update(action);

            return Task.FromResult(BuildSuccessResponse(new
            {
                ActionName = actionName,
                SharedConnectionName = sharedConnectionName,
                Message = "Shared connection name and DbInfo set successfully"
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    [McpTool(isReadOnly: true, isAuditMode: true)]
    public Task<McpToolResponse> OpenDataflowInIDE(string dataflowPath)
    {
        return OpenFlowDocumentInIDE(dataflowPath);
    }

    /// <summary>
    /// Creates a dataflow file through the shared creator, passing the ".df" extension and a
    /// callback that writes an empty dataflow from DocumentTemplateDataflow at the final file path.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: true)]
    public Task<McpToolResponse> CreateNewDataflow(string dataflowPath)
    {
        return CreateNewFlowDocument(dataflowPath, ".df", "dataflow", filePath =>
        {
            var template = new DocumentTemplateDataflow();
            template.CreateAndSaveEmptyDocument(filePath);
        });
    }

    /// <summary>
    /// Adds a new source action built from a template and named by document.GetNextTaskName. It
    /// goes in through AddAction and NotifyObservers and is not positioned relative to other nodes.
    /// A source file path is applied only when the new ItemData is a DataflowItemDataSourceFile;
    /// for other source types the path is ignored but is still echoed in the response.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> AddSourceActionToDataflow(string sourceType, string dataflowPath = null, string sourceFilePath = null)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(sourceType))
            {
                return Task.FromResult(BuildErrorResponse("Source type cannot be empty"));
            }

            var template = FlowTemplateLoader.Instance.Get(sourceType);
            // Only templates whose TemplateType is Source pass this check, so destination and
            // transformation names are rejected before the document is touched.
            if (template.TemplateType != FlowActionTemplateType.Source)
            {
                return Task.FromResult(BuildErrorResponse($"Template {sourceType} is not a source type"));
            }

            var document = GetDocument(dataflowPath);

            var transaction = new FlowDocumentTransaction
            {
                Description = "Add Source Action"
            };

            var action = new FlowDocumentItemAction
            {
                ActionTemplateName = template.Name,
                Name = document.GetNextTaskName(template),
                ActionTemplate = template
            };

            // If source file path is provided, set it on the action's ItemData
            if (!string.IsNullOrEmpty(sourceFilePath))
            {
                // BuildLayout runs after FilePath is set, so the layout is built for the new file,
                // and before AddAction, so the action enters the document with that layout.
                if (action.ItemData is DataflowItemDataSourceFile sourceFileData)
                {
                    sourceFileData.FilePath = sourceFilePath;
                    sourceFileData.BuildLayout(document.GetDesignerContext(), LayoutBuildingModes.Default);
                }
            }

            // NotifyObservers is called after AddAction with the same transaction, so observers
            // are notified once the addition is part of it.
            document.AddAction(action, transaction);
            document.NotifyObservers(transaction);

            return Task.FromResult(BuildSuccessResponse(new
            {
                ActionName = action.Name,
                Message = "Source action added successfully",
                SourceFilePath = sourceFilePath
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Works like AddSourceActionToDataflow but for destination templates. The action is placed
    /// after previousActionLayoutTreePath through PositionAndInsertAction, and the transaction is
    /// finished with CompleteTransaction. A non-empty actionName replaces the generated name.
    /// Position in the response is the second item of the tuple that PositionAndInsertAction
    /// returns.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> AddDestinationFileActionToDataflow(string destinationTemplateType, string dataflowPath = null, string destinationFilePath = null, string previousActionLayoutTreePath = null, string actionName = null)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(destinationTemplateType))
            {
                return Task.FromResult(BuildErrorResponse("Destination template type cannot be empty"));
            }

            var template = FlowTemplateLoader.Instance.Get(destinationTemplateType);
            if (template.TemplateType != FlowActionTemplateType.Destination)
            {
                return Task.FromResult(BuildErrorResponse($"Template {destinationTemplateType} is not a destination type"));
            }

            var document = GetDocument(dataflowPath);

            var transaction = new FlowDocumentTransaction
            {
                Description = "Add Destination Action"
            };

            var action = new FlowDocumentItemAction
            {
                ActionTemplateName = template.Name,
                Name = string.IsNullOrEmpty(actionName) ? document.GetNextTaskName(template) : actionName,
                ActionTemplate = template
            };

            // If destination file path is provided, set it on the action's ItemData
            if (!string.IsNullOrEmpty(destinationFilePath))
            {
                // The file path is applied only to DataflowItemDataDestinationFile data, and the
                // layout is built before the action is inserted.
                if (action.ItemData is DataflowItemDataDestinationFile destinationFileData)
                {
                    destinationFileData.FilePath = destinationFilePath;
                    destinationFileData.BuildLayout(document.GetDesignerContext(), LayoutBuildingModes.Default);
                }
            }

            var result = PositionAndInsertAction(action, previousActionLayoutTreePath, DropAction.InsertAfter, document, transaction);

            CompleteTransaction(document, transaction);

            return Task.FromResult(BuildSuccessResponse(new
            {
                ActionName = action.Name,
                Message = "Destination action added successfully",
                DestinationFilePath = destinationFilePath,
                PreviousActionLayoutTreePath = previousActionLayoutTreePath,
                Position = result.Item2
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Removes the named action. With rerouteMaps true, the default, the document's
    /// RemoveActionAndRerouteMaps does the work and no transaction is built here. With false, the
    /// action is removed inside a new transaction that is then passed to NotifyObservers.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> RemoveActionFromDataflow(string actionName, string dataflowPath = null, bool rerouteMaps = true)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(actionName))
            {
                return Task.FromResult(BuildErrorResponse("Action name cannot be empty"));
            }

            var document = GetDocument(dataflowPath);
            // This lookup only confirms that the action exists; both removal paths work from the
            // name.
            var action = document.Actions.FirstOrDefault(a => a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));

            if (action == null)
            {
                return Task.FromResult(BuildErrorResponse($"Action {actionName} not found in the data flow"));
            }
            
            if (rerouteMaps)
            {
                document.RemoveActionAndRerouteMaps(actionName);
                return Task.FromResult(BuildSuccessResponse(new
                {
                    ActionName = actionName,
                    Message = "Action removed successfully",
                    MapsRerouted = true
                }));
            }

            var transaction = new FlowDocumentTransaction
            {
                Description = "Remove Action"
            };

            document.RemoveAction(transaction, actionName);
            document.NotifyObservers(transaction);

            return Task.FromResult(BuildSuccessResponse(new
            {
                ActionName = actionName,
                Message = "Action removed successfully",
                MapsRerouted = false
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Appends a nullable field of the given data type to a clone of the action's layout data and
    /// writes the clone back. Actions whose ItemData is not a DataflowItemDataWithLayout get an
    /// error response and the document is not touched.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> AddFieldToAction(string actionName, string fieldName, DataType fieldType, string dataflowPath = null)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(actionName))
            {
                return Task.FromResult(BuildErrorResponse("Action name cannot be empty"));
            }

            if (string.IsNullOrWhiteSpace(fieldName))
            {
                return Task.FromResult(BuildErrorResponse("Field name cannot be empty"));
            }

            var document = GetDocument(dataflowPath);
            var action = GetActionClone(actionName, document);
            
            if (action == null)
            {
                return Task.FromResult(BuildErrorResponse($"Action {actionName} not found in the data flow"));
            }
            
            if (action.ItemData is not DataflowItemDataWithLayout itemData)
            {
                return Task.FromResult(BuildErrorResponse($"Action {actionName} does not support field-level operations. This operation is only available for actions with layout data."));
            }

            var field = new RecordField
            {
                Name = fieldName,
                DataType = fieldType,
                AllowsNull = true
            };
            
            // The action name is passed to AddElement along with the field. Until document.Update
            // stores the clone, the new field exists only on the clone.
            itemData.AddElement(actionName, field);
            document.Update(action);

            return Task.FromResult(BuildSuccessResponse(new
            {
                ActionName = actionName,
                FieldName = fieldName,
                FieldType = fieldType.ToString(),
                Message = "Field added successfully"
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Removes a field by name from the action's layout data and calls document.Update. Unlike
    /// AddFieldToAction, this edits the document's own action object rather than a clone.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> RemoveFieldFromAction(string actionName, string fieldName, string dataflowPath = null)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(actionName))
            {
                return Task.FromResult(BuildErrorResponse("Action name cannot be empty"));
            }

            if (string.IsNullOrWhiteSpace(fieldName))
            {
                return Task.FromResult(BuildErrorResponse("Field name cannot be empty"));
            }

            var document = GetDocument(dataflowPath);
            var action = document.Actions.FirstOrDefault(a => a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));

            if (action == null)
            {
                return Task.FromResult(BuildErrorResponse($"Action {actionName} not found in the data flow"));
            }

            if (action.ItemData is not DataflowItemDataWithLayout itemData)
            {
                return Task.FromResult(BuildErrorResponse($"Action {actionName} does not support field-level operations. This operation is only available for actions with layout data."));
            }

            // When no field has that name, RemoveElement decides what happens; this method reports
            // success whenever that call returns without throwing.
            itemData.RemoveElement(fieldName);
            document.Update(action);

            return Task.FromResult(BuildSuccessResponse(new
            {
                ActionName = actionName,
                FieldName = fieldName,
                Message = "Field removed successfully"
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Reports template metadata without touching a document: name, description, category, template
    /// type and the ItemData type name. The type name is null when the template has no
    /// ItemDataType.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: true)]
    public Task<McpToolResponse> GetDataflowActionDetails(string actionTemplateName)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(actionTemplateName))
            {
                return Task.FromResult(BuildErrorResponse("Action template name cannot be empty"));
            }

            var actionTemplate = FlowTemplateLoader.Instance.Get(actionTemplateName);

            var result = new
            {
                Name = actionTemplate.Name,
                Description = actionTemplate.Description,
                Category = actionTemplate.Category,
                TemplateType = actionTemplate.TemplateType.ToString(),
                ItemDataType = actionTemplate.ItemDataType?.Name
            };

            return Task.FromResult(BuildSuccessResponse(result));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Lists the parameter properties of a template's ItemData type. The argument is named
    /// actionName but is passed to FlowTemplateLoader as a template name. The instance comes from
    /// Activator.CreateInstance, which needs a public parameterless constructor. A type without
    /// one, or a null ItemDataType, throws and is returned as an error response.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: true)]
    public Task<McpToolResponse> GetDataflowActionParameters(string actionName)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(actionName))
            {
                return Task.FromResult(BuildErrorResponse("Action name cannot be empty"));
            }

            var actionTemplate = FlowTemplateLoader.Instance.Get(actionName);
            var instance = Activator.CreateInstance(actionTemplate.ItemDataType);
            var type = instance.GetType();
            var newPropList = ParameterPropertyInfo.GetParameterProperties(type).ToArray();
            // Description is null when a parameter has no property descriptor; IsParameter is
            // always true for these entries.
            var props = newPropList.Select(p => new
            {
                Name = p.Name,
                Description = p.PropertyDescriptor?.Description,
                Type = p.PropertyType.Name,
                IsParameter = true
            });

            return Task.FromResult(BuildSuccessResponse(props));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Shared vector search behind the Workflow search tools and SearchSourceActionsAsync; it
    /// carries no McpTool attribute itself. It needs a non-blank query and template type, loads the
    /// vector database settings through Proxy and confirms the database is configured. It then
    /// passes category, type and count to FindSimilarTemplatesByCategoryAsync and returns the
    /// matches as ActionTemplateDescriptor objects.
    /// </summary>
    public async Task<McpToolResponse> SearchActionTemplatesAsync(
        string queryText,
        string category,
        string templateType,
        int count = 5)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(queryText))
                return BuildErrorResponse("Query text cannot be empty");

            if (string.IsNullOrWhiteSpace(templateType))
                return BuildErrorResponse("Template type cannot be empty");

            var proxy = Proxy;
            // Settings are loaded and null-checked first, and only then is
            // IsVectorDbConfiguredAsync called, so missing settings and an unconfigured database
            // produce different messages.
            var dbInfo = await proxy?.LoadVectorDatabaseInfoAsync();

            if (dbInfo == null)
                return BuildErrorResponse("Unable to load vector database configuration");

            if (!await proxy.IsVectorDbConfiguredAsync())
                return BuildErrorResponse("Vector database is not configured. Please run the 'Build and Configure Vector Database' command.");

            // Search for similar templates with filtering
            var results = await VectorDbService.FindSimilarTemplatesByCategoryAsync(dbInfo,
                queryText, category, templateType, count);

            // Unlike the Dataflow search tools, these results carry the long description in a
            // typed descriptor rather than the short description in lower-case anonymous members.
            var actionTemplates = results.Select(t => new ActionTemplateDescriptor
            {
                TemplateName = t.TemplateName,
                TemplateDescription = t.LongDescription,
                Category = t.Category,
                TemplateType = t.TemplateType
            });

            return BuildSuccessResponse(actionTemplates);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Category is fixed to "Workflow" and type to "Source"; the other Workflow search tools differ
    /// only in the type string.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: true)]
    public Task<McpToolResponse> SearchWorkflowSourceActionsAsync(string queryText, int count = 5)
    {
        return SearchActionTemplatesAsync(queryText, "Workflow", "Source", count);
    }

    /// <summary>
    /// The task search passes "Workflow" as both the category and the template type.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: true)]
    public Task<McpToolResponse> SearchWorkflowTaskActionsAsync(string queryText, int count = 5)
    {
        return SearchActionTemplatesAsync(queryText, "Workflow", "Workflow", count);
    }

    [McpTool(isReadOnly: true, isAuditMode: true)]
    public Task<McpToolResponse> SearchWorkflowTransformationActionsAsync(string queryText, int count = 5)
    {
        return SearchActionTemplatesAsync(queryText, "Workflow", "Transformation", count);
    }

    [McpTool(isReadOnly: true, isAuditMode: true)]
    public Task<McpToolResponse> SearchWorkflowDestinationActionsAsync(string queryText, int count = 5)
    {
        return SearchActionTemplatesAsync(queryText, "Workflow", "Destination", count);
    }

    /// <summary>
    /// Finds the action by name, clones it and checks that the clone's ItemData is a T. The
    /// returned itemData is the clone's own ItemData, so editing it edits the returned action, and
    /// nothing reaches the document until Update. A missing action or a wrong type throws
    /// ArgumentException.
    /// </summary>
    private (FlowDocumentItemAction action, T itemData) GetActionAndValidateType<T>(string actionName, string dataflowPath) where T : class
    {
        var document = GetDocument(dataflowPath);
        var action = document.Actions.FirstOrDefault(a => a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));
        if (action == null)
        {
            throw new ArgumentException($"Action {actionName} not found in the data flow");
        }

        var clonedAction = action.Clone();

        if (clonedAction.ItemData is not T itemData)
        {
            throw new ArgumentException($"Action {actionName} is not of the expected type");
        }

        return (clonedAction, itemData);
    }

    /// <summary>
    /// Shared body of the typed Modify tools: get a validated clone, run the caller's edit on its
    /// ItemData, then write the clone back. The caller builds responseData from its inputs before
    /// the edit runs, and it is returned as is. Any throw, including one from the edit, becomes an
    /// error response; because Update comes last, the document is then left unchanged.
    /// </summary>
    private Task<McpToolResponse> ModifyAction<T>(string actionName, string dataflowPath, string transactionDescription, Action<T> modificationAction, object responseData) where T : class
    {
        try
        {
            var (clonedAction, itemData) = GetActionAndValidateType<T>(actionName, dataflowPath);
            
            modificationAction(itemData);
            
            var document = GetDocument(dataflowPath);
            document.Update(clonedAction);

            return Task.FromResult(BuildSuccessResponse(responseData));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Creates an action from a template and lets the caller configure its ItemData while it is
    /// still outside the document. It then places the action after NodePath and completes the
    /// transaction. The method is synchronous and returns an already finished task, so callers'
    /// .Result does not wait, and exceptions are thrown directly from the call instead of being
    /// wrapped.
    /// </summary>
    private Task<(string ActionName, string Position)> InsertActionAfter<T>(InsertActionConfig config, Action<T> configureAction) where T : class
    {
        if (string.IsNullOrWhiteSpace(config.NodePath))
        {
            throw new ArgumentException("Node path cannot be null or empty");
        }

        var document = GetDocument(config.DataflowPath);
        var transaction = new FlowDocumentTransaction
        {
            Description = config.TransactionDescription
        };

        var template = FlowTemplateLoader.Instance.Get(config.TemplateName);
        var action = new FlowDocumentItemAction
        {
            ActionTemplateName = template.Name,
            Name = !string.IsNullOrEmpty(config.ActionName) ? config.ActionName : document.GetNextTaskName(template),
            ActionTemplate = template
        };

        // This is a direct cast: if the template's ItemData is not a T it throws
        // InvalidCastException before anything is inserted.
        var itemData = (T)action.ItemData;
        configureAction(itemData);

        // Insert action using the PositionAndInsertAction method
        var insertResult = PositionAndInsertAction(action, config.NodePath, DropAction.InsertAfter, document, transaction);

        // Complete transaction
        CompleteTransaction(document, transaction);

        // Item2 of the insertion result is the position text returned to the client.
        return Task.FromResult((action.Name, insertResult.Item2));
    }

    /// <summary>
    /// Inserts a Sort action after nodePath and appends each given key to its SortKeys before
    /// insertion. A null sortKeys throws inside the callback, so the action is never inserted and
    /// an error response is returned.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> InsertSortActionAfter(string nodePath, SortKey[] sortKeys, string actionName = null, string dataflowPath = null)
    {
        try
        {
            var config = new InsertActionConfig
            {
                NodePath = nodePath,
                TemplateName = "Sort",
                ActionName = actionName,
                DataflowPath = dataflowPath,
                TransactionDescription = "Insert Sort Action",
                SuccessMessage = "Sort action inserted and configured successfully"
            };

            var result = InsertActionAfter<DataflowItemDataSort>(config, itemData =>
            {
                // Configure sort keys from the Sort data
                foreach (var sortKey in sortKeys)
                {
                    itemData.SortKeys.Add(sortKey);
                }
            }).Result;

            var response = new
            {
                ActionName = result.ActionName,
                Message = "Sort action inserted and configured successfully",
                SortKeys = sortKeys,
                PreviousActionLayoutTreePath = nodePath,
                Position = result.Position
            };
            return Task.FromResult(BuildSuccessResponse(response));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Inserts a join after the left node, auto-maps the right node into it, then sets keys, join
    /// type and sort flags. The order is fixed because the right-to-join field map is read from the
    /// join's layout only after the right node has been auto-mapped into the join.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> InsertJoinActionAfter(Selmerel.DataContracts.InsertJoinActionConfig config)
    {
        try
        {
            ValidateJoinConfig(config);

            var document = GetDocument(config.DataflowPath);
            var joinResult = InsertAndConfigureJoinAction(document, config);

            return Task.FromResult(CreateJoinResponse(joinResult, config));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Requires a config and both node paths; anything missing throws ArgumentException, which the
    /// calling tool turns into an error response.
    /// </summary>
    private void ValidateJoinConfig(Selmerel.DataContracts.InsertJoinActionConfig config)
    {
        if (config == null)
        {
            throw new ArgumentException("Config cannot be null");
        }

        if (string.IsNullOrWhiteSpace(config.LeftNodePath) || string.IsNullOrWhiteSpace(config.RightNodePath))
        {
            throw new ArgumentException("Both LeftNodePath and RightNodePath must be provided.");
        }
    }

    private (string ActionName, string Position) InsertAndConfigureJoinAction(
        FlowDocument document, 
        Selmerel.DataContracts.InsertJoinActionConfig config)
    {
        // Insert join action after left node
        var insertConfig = CreateInsertConfig(config);
        // The configure callback does nothing; keys and flags are set after auto-mapping by
        // ConfigureJoinActionProperties.
        var joinResult = InsertActionAfter<DataflowItemDataRelationalJoin>(insertConfig, itemData =>
        {
            // Configure later in ConfigureJoinActionProperties
        }).Result;
        
        // Record the actual join name, which may have been generated, for the later lookups
        config.ActionName = joinResult.ActionName;

        // Auto-map right source to join
        AutomapRightSource(config.RightNodePath, joinResult.ActionName);
        
        // Build field mappings and update join keys
        var rightToJoinFieldMap = BuildRightToJoinFieldMap(document, config);
        // Runs after BuildRightToJoinFieldMap and before ConfigureJoinActionProperties, because
        // the latter copies config.JoinKeys into the join and so picks up any renamed right keys.
        UpdateJoinKeysForRenamedFields(config, rightToJoinFieldMap);
        
        // Configure join properties
        ConfigureJoinActionProperties(document, joinResult.ActionName, config);
        
        return joinResult;
    }

    /// <summary>
    /// Maps the join config onto the generic insert settings, with the Join template and
    /// LeftNodePath as the node to insert after.
    /// </summary>
    private DataflowActionOperations.InsertActionConfig CreateInsertConfig(Selmerel.DataContracts.InsertJoinActionConfig config)
    {
        return new InsertActionConfig
        {
            NodePath = config.LeftNodePath,
            TemplateName = "Join",
            ActionName = config.ActionName,
            DataflowPath = config.DataflowPath,
            TransactionDescription = "Insert Join Action",
            SuccessMessage = "Join action inserted and configured successfully"
        };
    }

    /// <summary>
    /// Wait blocks until the mapping finishes. A failure surfaces as an AggregateException wrapping
    /// the original error, and the tool's catch turns it into an error response.
    /// </summary>
    private void AutomapRightSource(string rightNodePath, string joinActionName)
    {
        var mapOperation = new FlowMapOperation();
        mapOperation.AutoMapBetweenActions(rightNodePath, joinActionName).Wait();
    }

    /// <summary>
    /// Edits the live join action in the document and calls Update. If config.JoinKeys is null
    /// nothing is changed at all, including join type and sort flags. JoinType is converted by a
    /// numeric cast from the contract enum to RelationalJoinType, so the two enums' underlying
    /// values have to correspond.
    /// </summary>
    private void ConfigureJoinActionProperties(FlowDocument document, string joinActionName, Selmerel.DataContracts.InsertJoinActionConfig config)
    {
        var joinAction = document.Actions.FirstOrDefault(a =>
            a.Name.Equals(joinActionName, StringComparison.OrdinalIgnoreCase));

        if (joinAction?.ItemData is DataflowItemDataRelationalJoin itemData && config.JoinKeys != null)
        {
            itemData.JoinKeys.Clear();
            foreach (var key in config.JoinKeys)
            {
                itemData.JoinKeys.Add(new Selmerel.Transfer.Dataflow.JoinMergeKey
                {
                    LeftKey = key.LeftKey,
                    RightKey = key.RightKey
                });
            }

            itemData.JoinType = (RelationalJoinType)config.JoinType;
            itemData.SortLeftInput = config.SortLeftInput;
            itemData.SortRightInput = config.SortRightInput;
            document.Update(joinAction);
        }
    }

    /// <summary>
    /// Rebuilds the right-to-join field map from the document after configuration and echoes the
    /// config, whose JoinKeys may already hold renamed right keys.
    /// </summary>
    private McpToolResponse CreateJoinResponse((string ActionName, string Position) joinResult, Selmerel.DataContracts.InsertJoinActionConfig config)
    {
        var document = GetDocument(config.DataflowPath);
        var rightToJoinFieldMap = BuildRightToJoinFieldMap(document, config);

        return BuildSuccessResponse(new
        {
            ActionName = joinResult.ActionName,
            Message = "Join action inserted and configured successfully",
            JoinKeys = config.JoinKeys,
            JoinType = config.JoinType,
            SortLeftInput = config.SortLeftInput,
            SortRightInput = config.SortRightInput,
            LeftNodePath = config.LeftNodePath,
            RightNodePath = config.RightNodePath,
            RightToJoinFieldMap = rightToJoinFieldMap,
            Position = joinResult.Position
        });
    }
    
    /// <summary>
    /// Maps each right-input field name to its name in the join's layout. RightNodePath,
    /// LeftNodePath and ActionName are compared with whole action names; if the right or join
    /// action has no layout the map is empty. Example: left has Id and Amount, right has Id and
    /// Name, and the join has Id, Amount, Id_1 and Name. Id is also on the left, so the first join
    /// field other than Id that starts with "Id_" is taken, giving Id to Id_1. Name is not on the
    /// left but is in the join, giving Name to Name.
    /// </summary>
    private Dictionary<string, string> BuildRightToJoinFieldMap(FlowDocument document, Selmerel.DataContracts.InsertJoinActionConfig config)
    {
        var result = new Dictionary<string, string>();
        
        var rightAction = document.Actions.FirstOrDefault(a => a.Name.Equals(config.RightNodePath, StringComparison.OrdinalIgnoreCase));
        var joinAction = document.Actions.FirstOrDefault(a => a.Name.Equals(config.ActionName, StringComparison.OrdinalIgnoreCase));

        var rightLayout = (rightAction?.ItemData as IHasLayout)?.Layout;
        var joinLayout = (joinAction?.ItemData as IHasLayout)?.Layout;
        
        if (rightLayout is null || joinLayout is null)
            return result;

        var rightFields = rightLayout.Fields.Cast<BaseField>().Select(f => f.Name).ToList();
        var joinFields = joinLayout.Fields.Cast<BaseField>().Select(f => f.Name).ToList();

        var leftNodeAction = document.Actions.FirstOrDefault(a => a.Name.Equals(config.LeftNodePath, StringComparison.OrdinalIgnoreCase));
        // Left names are compared ignoring case, while the join-name checks below use default
        // case-sensitive matching. With no left action the set is empty, and every right field
        // goes through the other two branches.
        var leftFields = (leftNodeAction?.ItemData as IHasLayout)?.Layout?.Fields.Cast<BaseField>().Select(f => f.Name).ToHashSet(StringComparer.OrdinalIgnoreCase) ?? new HashSet<string>();

        foreach (var rightField in rightFields)
        {   
            if (leftFields.Contains(rightField))
            {
                var renamedField = joinFields.FirstOrDefault(jf => jf != rightField && jf.StartsWith(rightField + "_"));
                if (renamedField is not null)
                {
                    result[rightField] = renamedField;
                }
            }      
            else if (joinFields.Contains(rightField))
            {
                result[rightField] = rightField;
            }
            else
            {
                // A right field that is neither on the left nor in the join by exact name is
                // matched to the first join field starting with its name and an underscore, so
                // Code maps to Code_1. A field with no such match is left out of the map.
                var renamedField = joinFields.FirstOrDefault(jf => jf.StartsWith(rightField + "_"));
                if (renamedField is not null)
                {
                    result[rightField] = renamedField;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Only keys whose LeftKey and RightKey are the same string are rewritten. With the key Id = Id
    /// and the map entry Id to Id_1, RightKey becomes Id_1 while LeftKey stays Id. The config's key
    /// objects are changed in place, so the later steps and the response see the new value.
    /// </summary>
    private void UpdateJoinKeysForRenamedFields(Selmerel.DataContracts.InsertJoinActionConfig config, Dictionary<string, string> rightToJoinFieldMap)
    {
        if (config.JoinKeys != null)
        {
            foreach (var joinKey in config.JoinKeys)
            {
                if (joinKey.LeftKey == joinKey.RightKey && rightToJoinFieldMap.TryGetValue(joinKey.RightKey, out var renamedField))
                {
                    if (renamedField != joinKey.RightKey)
                        joinKey.RightKey = renamedField;
                }
            }
        }
    }

    private BaseLayout CombineLayouts(BaseLayout left, BaseLayout right)
    {
        var combined = new RecordLayout();

        foreach (BaseField field in left.Fields)
        {
            var clone = new RecordField(field);
            combined.Fields.Add(clone);
        }
        foreach (BaseField field in right.Fields)
        {
            var clone = new RecordField(field);
            combined.AssignUniqueFieldName(clone);
            combined.Fields.Add(clone);
        }
        return combined;
    }

    /// <summary>
    /// Replaces the join's keys with config.JoinKeys and sets join type and sort flags through
    /// ModifyAction&lt;T&gt;. Keys are copied as given, with none of the renaming done on the
    /// insert path.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> ModifyJoinAction(string actionName, JoinConfiguration config, string dataflowPath = null)
    {
        return ModifyAction<DataflowItemDataRelationalJoin>(actionName, dataflowPath, "Modify Join Configuration",
            itemData =>
            {
                itemData.JoinKeys.Clear();
                foreach (var key in config.JoinKeys)
                {
                    itemData.JoinKeys.Add(key);
                }
                itemData.JoinType = config.JoinType;
                itemData.SortLeftInput = config.SortLeftInput;
                itemData.SortRightInput = config.SortRightInput;
            }, new
            {
                ActionName = actionName,
                Configuration = config
            });
    }

    /// <summary>
    /// The expression is checked before the try and an error response is returned directly. The
    /// expression is stored on the Filter action before the action is inserted after nodePath.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> InsertFilterActionAfter(string nodePath, string filterExpression, string actionName = null, string dataflowPath = null)
    {
        if (string.IsNullOrWhiteSpace(filterExpression))
        {
            return Task.FromResult(BuildErrorResponse("Filter expression cannot be null or empty"));
        }

        try
        {
            var config = new InsertActionConfig
            {
                NodePath = nodePath,
                TemplateName = "Filter",
                ActionName = actionName,
                DataflowPath = dataflowPath,
                TransactionDescription = "Insert Filter Action",
                SuccessMessage = "Filter action inserted and configured successfully"
            };

            var result = InsertActionAfter<DataflowItemDataFilter>(config, itemData =>
            {
                itemData.Expression = filterExpression;
            }).Result;

            return Task.FromResult(BuildSuccessResponse(new
            {
                ActionName = result.ActionName,
                Message = "Filter action inserted and configured successfully",
                FilterExpression = filterExpression,
                PreviousActionLayoutTreePath = nodePath,
                Position = result.Position
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Inserts a Route action with the given conditions. RebuildMeta is called once, after every
    /// condition has been added and before the action is inserted.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> InsertRouteActionAfter(string nodePath, DataflowRouteCondition[] conditions, string actionName = null, string dataflowPath = null)
    {
        if (conditions == null || conditions.Length == 0)
        {
            return Task.FromResult(BuildErrorResponse("Route conditions cannot be null or empty"));
        }

        try
        {
            var config = new InsertActionConfig
            {
                NodePath = nodePath,
                TemplateName = "Route",
                ActionName = actionName,
                DataflowPath = dataflowPath,
                TransactionDescription = "Insert Route Action",
                SuccessMessage = "Route action inserted and configured successfully"
            };

            var result = InsertActionAfter<DataflowItemDataRoute>(config, itemData =>
            {
                foreach (var condition in conditions)
                {
                    itemData.Conditions.Add(condition);
                }
                itemData.RebuildMeta();
            }).Result;

            return Task.FromResult(BuildSuccessResponse(new
            {
                ActionName = result.ActionName,
                Message = "Route action inserted and configured successfully",
                RouteConditions = conditions,
                ConditionCount = conditions.Length,
                PreviousActionLayoutTreePath = nodePath,
                Position = result.Position
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }



    /// <summary>
    /// Sets expressions on fields of an expression-list action's layout, with field names matched
    /// ignoring case. Unknown fields and per-field failures are collected without stopping the
    /// loop. The clone is written back before the error check, so fields that were found keep their
    /// new expressions even when the response is an error listing the rest.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> ModifyExpressionAction(string actionName, FieldNameAndExpression[] fieldExpressions, string dataflowPath = null)
    {
        try
        {
            if (fieldExpressions == null || fieldExpressions.Length == 0)
            {
                throw new ArgumentException("Field expressions array cannot be null or empty");
            }

            // Throws for a missing action or one whose ItemData is not a
            // DataflowItemDataExpressionList; either case ends in the outer catch.
            var (action, itemData) = GetActionAndValidateType<DataflowItemDataExpressionList>(actionName, dataflowPath);

            var updatedFields = new List<object>();
            var errors = new List<string>();

            foreach (var fieldExpression in fieldExpressions)
            {
                try
                {
                    var field = FindFieldByName(itemData.Layout.Fields, fieldExpression.FieldName);
                    if (field == null)
                    {
                        errors.Add($"Field {fieldExpression.FieldName} not found in the expression action's layout");
                        continue;
                    }

                    field.Expression = fieldExpression.Expression;
                    updatedFields.Add(new { FieldName = fieldExpression.FieldName, Expression = fieldExpression.Expression });
                }
                catch (Exception ex)
                {
                    errors.Add($"Failed to set expression for field {fieldExpression.FieldName}: {ex.Message}");
                }
            }

            var document = GetDocument(dataflowPath);
            document.Update(action);

            if (errors.Any())
            {
                return Task.FromResult(BuildErrorResponse(string.Join("\n", errors)));
            }

            return Task.FromResult(BuildSuccessResponse(new
            {
                ActionName = actionName,
                UpdatedFields = updatedFields
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Replaces the union's input item list with inputItems, in the given order. A null array
    /// throws inside the edit, and because Update comes last the document is left unchanged.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> ModifyUnionAction(string actionName, string[] inputItems, string dataflowPath = null)
    {
        return ModifyAction<DataflowItemDataUnion>(actionName, dataflowPath, "Modify Union Input Items",
            itemData =>
            {
                itemData.InputItems.Clear();
                foreach (var inputItem in inputItems)
                {
                    itemData.InputItems.Add(inputItem);
                }
            }, new
            {
                ActionName = actionName,
                InputItems = inputItems
            });
    }

    /// <summary>
    /// Replaces the distinct key field names with keyFieldNames; an empty array leaves the action
    /// with no key fields.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> ModifyDistinctAction(string actionName, string[] keyFieldNames, string dataflowPath = null)
    {
        return ModifyAction<DataflowItemDataDistinct>(actionName, dataflowPath, "Modify Distinct Configuration",
            itemData =>
            {
                itemData.KeyFieldNames.Clear();
                foreach (var keyField in keyFieldNames)
                {
                    itemData.KeyFieldNames.Add(keyField);
                }
            }, new
            {
                ActionName = actionName,
                KeyFields = keyFieldNames
            });
    }

    /// <summary>
    /// Replaces all conditions on an existing Route action after checking that each one has
    /// non-empty expression text. This path edits the live action directly instead of going through
    /// ModifyAction&lt;T&gt;.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> ModifyRouteAction(string actionName, RouteConfiguration config, string dataflowPath = null)
    {
        try
        {
            ValidateRouteConfig(config);

            var document = GetDocument(dataflowPath);
            ConfigureRouteActionProperties(document, actionName, config);

            return Task.FromResult(CreateRouteResponse(actionName, config));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Every condition is checked before any change is made, and the first bad index is reported;
    /// conditions [valid, null] fail with "Condition at index 1 cannot be null".
    /// </summary>
    private void ValidateRouteConfig(RouteConfiguration config)
    {
        if (config == null)
        {
            throw new ArgumentException("Config cannot be null");
        }

        if (config.Conditions == null || config.Conditions.Length == 0)
        {
            throw new ArgumentException("Conditions array cannot be null or empty");
        }

        for (int i = 0; i < config.Conditions.Length; i++)
        {
            var condition = config.Conditions[i];
            if (condition == null)
            {
                throw new ArgumentException($"Condition at index {i} cannot be null");
            }

            if (string.IsNullOrWhiteSpace(condition.ExpressionText))
            {
                throw new ArgumentException($"Condition at index {i} must have a non-empty expression");
            }
        }
    }

    /// <summary>
    /// The steps run as clear, add, RebuildMeta, then Update. A missing or non-route action throws
    /// instead of returning quietly.
    /// </summary>
    private void ConfigureRouteActionProperties(FlowDocument document, string routeActionName, RouteConfiguration config)
    {
        var routeAction = document.Actions.FirstOrDefault(a =>
            a.Name.Equals(routeActionName, StringComparison.OrdinalIgnoreCase));

        if (routeAction?.ItemData is DataflowItemDataRoute itemData)
        {
            itemData.Conditions.Clear();
            foreach (var condition in config.Conditions)
            {
                itemData.Conditions.Add(condition);
            }
            itemData.RebuildMeta();

            document.Update(routeAction);
        }
        else
        {
            throw new ArgumentException($"Action {routeActionName} not found or is not a route action");
        }
    }

    private McpToolResponse CreateRouteResponse(string actionName, RouteConfiguration config)
    {
        return BuildSuccessResponse(new
        {
            ActionName = actionName,
            Message = "Route action configured successfully",
            Conditions = config.Conditions,
            ConditionCount = config.Conditions.Length
        });
    }

    /// <summary>
    /// Replaces the lookup list; each mapping's InputValue becomes IncomingValue and its
    /// OutputValue becomes OurValue.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> ModifyListLookupAction(string actionName, LookupMapping[] lookupMappings, string dataflowPath = null)
    {
        return ModifyAction<DataflowItemDataCodeLookupMap>(actionName, dataflowPath, "Modify List Lookup Items",
            itemData =>
            {
                itemData.LookupList.Clear();
                foreach (var mapping in lookupMappings)
                {
                    itemData.LookupList.Add(new Lookup
                    {
                        IncomingValue = mapping.InputValue,
                        OurValue = mapping.OutputValue
                    });
                }
            }, new
            {
                ActionName = actionName,
                LookupMappings = lookupMappings
            });
    }

    /// <summary>
    /// Sets the lookup file path, file type, cache settings and case sensitivity on a file lookup
    /// action through ModifyAction&lt;T&gt;.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> ModifyFileLookupAction(string actionName, FileLookupConfiguration config, string dataflowPath = null)
    {
        return ModifyAction<DataflowItemDataFileLookupMap>(actionName, dataflowPath, "Modify File Lookup Configuration",
            itemData =>
            {
                // One flag drives both cache settings. When on, the file is cached statically and
                // loaded at start. When off, there is no cache.
                itemData.FilePath.SetPath(config.LookupFilePath, true);
                itemData.LookupFileType = config.LookupFileType;
                itemData.CacheType = config.CacheLookupFile ? LookupCacheType.Static : LookupCacheType.None;
                itemData.LoadType = config.CacheLookupFile ? LookupCacheLoadType.LoadAtStart : LookupCacheLoadType.LoadOnFirstUse;
                
                // Case sensitivity is applied only when the item already has a comparer; otherwise
                // config.IsCaseSensitive is ignored.
                var comparer = itemData.Comparer;
                if (comparer != null)
                {
                    comparer.IsCaseSensitive = config.IsCaseSensitive;
                }
            }, new
            {
                ActionName = actionName,
                Configuration = config
            });
    }

    /// <summary>
    /// Replaces the key fields and sets the denormalize type, sort and case flags. Pivot values are
    /// replaced only when the type is PivotValueBased; for any other type the existing
    /// PivotFieldValues stay as they were.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> ModifyDenormalizeAction(string actionName, DenormalizeConfiguration denormalizeConfig, string dataflowPath = null)
    {
        return ModifyAction<DataflowItemDataDenormalize>(actionName, dataflowPath, "Modify Denormalize Configuration",
            itemData =>
            {
                itemData.KeyFieldNames.Clear();
                foreach (var keyField in denormalizeConfig.KeyFields)
                {
                    itemData.KeyFieldNames.Add(keyField);
                }

                itemData.DenormalizeType = denormalizeConfig.DenormalizeType;
                itemData.SortInput = denormalizeConfig.SortInput;
                itemData.IsCaseSensitive = denormalizeConfig.IsCaseSensitive;

                if (denormalizeConfig.DenormalizeType == DenormalizeType.PivotValueBased)
                {
                    itemData.PivotFieldValues.Clear();
                    foreach (var pivotValue in denormalizeConfig.PivotValues)
                    {
                        itemData.PivotFieldValues.Add(pivotValue);
                    }
                }
            }, new
            {
                ActionName = actionName,
                Configuration = denormalizeConfig
            });
    }

    /// <summary>
    /// Copies two settings, the null-element omission flag and the mapping group count, onto the
    /// normalize action; nothing else changes.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> ModifyNormalizeAction(string actionName, NormalizeConfiguration normalizeConfig, string dataflowPath = null)
    {
        return ModifyAction<DataflowItemDataNormalize>(actionName, dataflowPath, "Modify Normalize Configuration",
            itemData =>
            {
                itemData.OmitRecordIfNullElement = normalizeConfig.OmitRecordIfNullElement;
                itemData.MappingGroupCount = normalizeConfig.MappingGroupCount;
            }, new
            {
                ActionName = actionName,
                Configuration = normalizeConfig
            });
    }

    /// <summary>
    /// Rebuilds the aggregate layout from config.Fields, one AggregateMapperField per entry with
    /// its name, data type and function, then sets the sort type. The layout is cast to
    /// AggregateMapperLayout; any other layout type throws, which leaves the document unchanged.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> ModifyAggregateAction(string actionName, AggregateConfig config, string dataflowPath = null)
    {
        return ModifyAction<DataflowItemDataAggregate>(actionName, dataflowPath, "Modify Aggregate Configuration",
            itemData =>
            {
                var layout = (AggregateMapperLayout)itemData.Layout;
                layout.Fields.Clear();
                
                foreach (var field in config.Fields)
                {
                    var aggregateField = new AggregateMapperField
                    {
                        Name = field.Name,
                        DataType = field.DataType,
                        AggregateFunction = field.Function
                    };
                    layout.Fields.Add(aggregateField);
                }

                itemData.SortType = config.SortType;
            }, new
            {
                ActionName = actionName,
                Configuration = config
            });
    }

    /// <summary>
    /// Linear scan that returns the first field whose name matches ignoring case, or null when none
    /// does.
    /// </summary>
    private BaseField FindFieldByName(LayoutFieldList fields, string fieldName)
    {
        foreach (BaseField field in fields)
        {
            if (field.Name.Equals(fieldName, StringComparison.OrdinalIgnoreCase))
            {
                return field;
            }
        }
        return null;
    }

    /// <summary>
    /// Copies the skip count, top count and all-null record removal flag onto the action through
    /// ModifyAction&lt;T&gt;.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> ModifyPassthru2Action(string actionName, Passthru2Configuration config, string dataflowPath = null)
    {
        return ModifyAction<DataflowItemDataPassthrough2>(actionName, dataflowPath, "Modify Passthru2 Configuration",
            itemData =>
            {
                itemData.SkipCount = config.SkipCount;
                itemData.TopCount = config.TopCount;
                itemData.RemoveMappedMemberRecordsWithAllNullValues = config.RemoveMappedMemberRecordsWithAllNullValues;
            }, new
            {
                ActionName = actionName,
                Configuration = config
            });
    }

    /// <summary>
    /// Adds or updates node transforms on an action's inbound and outbound metadata transforms,
    /// splitting entries by IsInbound. For each entry the transform named by NodePath is fetched,
    /// or created and added when the lookup gives null, and then gets the new TransformationType.
    /// All edits go to a clone that is written back once at the end. An action without outbound
    /// support therefore rejects the whole call, even after its inbound entries were processed.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: false)]
    public Task<McpToolResponse> ModifyMetaTransforms(string actionName, MetaTransformConfiguration[] transforms, string dataflowPath = null)
    {
        try
        {
            var document = GetDocument(dataflowPath);
            var action = document.Actions.FirstOrDefault(a => a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase));
            
            if (action == null)
            {
                throw new ArgumentException($"Action {actionName} not found in the data flow");
            }

            var clonedAction = action.Clone();
            var itemData = clonedAction.ItemData;

            // A null transforms array throws here, before any change is made.
            var inboundTransforms = transforms.Where(t => t.IsInbound).ToList();
            var outboundTransforms = transforms.Where(t => !t.IsInbound).ToList();

            if (inboundTransforms.Any())
            {
                if (itemData is ISupportsInboundMetaTransform inboundSupport)
                {
                    foreach (var transform in inboundTransforms)
                    {
                        var existingTransform = inboundSupport.InboundTransform.Transforms[transform.NodePath];
                        if (existingTransform == null)
                        {
                            existingTransform = new MetaObjectNodeTransform { Name = transform.NodePath };
                            inboundSupport.InboundTransform.Transforms.Add(existingTransform);
                        }
                        existingTransform.TransformationType = transform.TransformationType;
                    }
                }
                else
                {
                    throw new ArgumentException($"Action {actionName} does not support inbound metadata transformations");
                }
            }

            if (outboundTransforms.Any())
            {
                if (itemData is ISupportsOutboundMetaTransform outboundSupport)
                {
                    foreach (var transform in outboundTransforms)
                    {
                        var existingTransform = outboundSupport.OutboundTransform.Transforms[transform.NodePath];
                        if (existingTransform == null)
                        {
                            existingTransform = new MetaObjectNodeTransform { Name = transform.NodePath };
                            outboundSupport.OutboundTransform.Transforms.Add(existingTransform);
                        }
                        existingTransform.TransformationType = transform.TransformationType;
                    }
                }
                else
                {
                    throw new ArgumentException($"Action {actionName} does not support outbound metadata transformations");
                }
            }

            document.Update(clonedAction);

            return Task.FromResult(BuildSuccessResponse(new
            {
                ActionName = actionName,
                MetaTransforms = transforms
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }
    
    [McpTool(isReadOnly: true, isAuditMode: true)]
    public Task<McpToolResponse> GetAvailableDataflowActions(string searchString = null)
    {
        try
        {
            // Templates are listed for a freshly constructed DataflowDocument and then filtered by
            // GetActionDescriptors with searchString.
            var templates = FlowTemplateLoader.Instance.GetTasks(new DataflowDocument());
            var result = GetActionDescriptors(templates, searchString);

            return Task.FromResult(BuildSuccessResponse(result));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    [McpTool(isReadOnly: true, isAuditMode: true)]
    public Task<McpToolResponse> GetAvailableDataflowSourceActions(string searchString = null)
    {
        try
        {
            // Keeps only Source templates before the search-string filter is applied.
            var templates = FlowTemplateLoader.Instance.GetTasks(new DataflowDocument())
                                .Where(template => template.TemplateType == FlowActionTemplateType.Source);
            var result = GetActionDescriptors(templates, searchString);

            return Task.FromResult(BuildSuccessResponse(result));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    [McpTool(isReadOnly: true, isAuditMode: true)]
    public Task<McpToolResponse> GetAvailableDataflowDestinationActions(string searchString = null)
    {
        try
        {
            var templates = FlowTemplateLoader.Instance.GetTasks(new DataflowDocument())
                .Where(template => template.TemplateType == FlowActionTemplateType.Destination);
            var result = GetActionDescriptors(templates, searchString);

            return Task.FromResult(BuildSuccessResponse(result));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }
    
    [McpTool(isReadOnly: true, isAuditMode: true)]
    public Task<McpToolResponse> GetAvailableDataflowTransformationActions(string searchString = null)
    {
        try
        {
            // Transformation covers both set-based and single transformation template types.
            var templates = FlowTemplateLoader.Instance.GetTasks(new DataflowDocument())
                .Where(template => 
                    template.TemplateType == FlowActionTemplateType.SetTransformation || 
                    template.TemplateType == FlowActionTemplateType.SingleTransformation);
            var result = GetActionDescriptors(templates, searchString);

            return Task.FromResult(BuildSuccessResponse(result));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Vector search limited to the "Dataflow" category with no type filter. Results use the short
    /// description and lower-case member names, unlike SearchActionTemplatesAsync.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: true)]
    public async Task<McpToolResponse> SearchDataflowActionsAsync(string queryText, int count = 5)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(queryText))
                return BuildErrorResponse("Query text cannot be empty");

            var proxy = Proxy;
            var dbInfo = await proxy?.LoadVectorDatabaseInfoAsync();

            if (dbInfo == null)
                return BuildErrorResponse("Unable to load vector database configuration");

            if (!await proxy.IsVectorDbConfiguredAsync())
                return BuildErrorResponse("Vector database is not configured. Please run the 'Build and Configure Vector Database' command.");

            // Use category-aware search
            var results = await VectorDbService.FindSimilarTemplatesByCategoryAsync(dbInfo, queryText, "Dataflow", null, count);

            var result = results.Select(t => new
            {
                name = t.TemplateName,
                description = t.ShortDescription,
                category = t.Category,
                type = t.TemplateType
            });

            return BuildSuccessResponse(result);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Same flow as SearchDataflowActionsAsync, with the template type filter set to "Source".
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: true)]
    public async Task<McpToolResponse> SearchDataflowSourceActionsAsync(string queryText, int count = 5)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(queryText))
                return BuildErrorResponse("Query text cannot be empty");

            var proxy = Proxy;
            var dbInfo = await proxy?.LoadVectorDatabaseInfoAsync();

            if (dbInfo == null)
                return BuildErrorResponse("Unable to load vector database configuration");

            if (!await proxy.IsVectorDbConfiguredAsync())
                return BuildErrorResponse("Vector database is not configured. Please run the 'Build and Configure Vector Database' command.");

            // Use category-aware search with Source type filtering
            var results = await VectorDbService.FindSimilarTemplatesByCategoryAsync(dbInfo, queryText, "Dataflow", "Source", count);

            var result = results.Select(t => new
            {
                name = t.TemplateName,
                description = t.ShortDescription,
                category = t.Category,
                type = t.TemplateType
            });

            return BuildSuccessResponse(result);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// The two transformation type names are passed together in one string, separated by a pipe.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: true)]
    public async Task<McpToolResponse> SearchDataflowTransformationActionsAsync(string queryText, int count = 5)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(queryText))
                return BuildErrorResponse("Query text cannot be empty");

            var proxy = Proxy;
            var dbInfo = await proxy?.LoadVectorDatabaseInfoAsync();

            if (dbInfo == null)
                return BuildErrorResponse("Unable to load vector database configuration");

            if (!await proxy.IsVectorDbConfiguredAsync())
                return BuildErrorResponse("Vector database is not configured. Please run the 'Build and Configure Vector Database' command.");

            // Search for transformation actions (both set-based and single packet)
            var results = await VectorDbService.FindSimilarTemplatesByCategoryAsync(dbInfo, queryText, "Dataflow", "SetTransformation|SingleTransformation", count);

            var result = results.Select(t => new
            {
                name = t.TemplateName,
                description = t.ShortDescription,
                category = t.Category,
                type = t.TemplateType
            });

            return BuildSuccessResponse(result);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Same flow as SearchDataflowActionsAsync, with the template type filter set to "Destination".
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: true)]
    public async Task<McpToolResponse> SearchDataflowDestinationActionsAsync(string queryText, int count = 5)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(queryText))
                return BuildErrorResponse("Query text cannot be empty");

            var proxy = Proxy;
            var dbInfo = await proxy?.LoadVectorDatabaseInfoAsync();

            if (dbInfo == null)
                return BuildErrorResponse("Unable to load vector database configuration");

            if (!await proxy.IsVectorDbConfiguredAsync())
                return BuildErrorResponse("Vector database is not configured. Please run the 'Build and Configure Vector Database' command.");

            // Use category-aware search with Destination type filtering
            var results = await VectorDbService.FindSimilarTemplatesByCategoryAsync(dbInfo, queryText, "Dataflow", "Destination", count);

            var result = results.Select(t => new
            {
                name = t.TemplateName,
                description = t.ShortDescription,
                category = t.Category,
                type = t.TemplateType
            });

            return BuildSuccessResponse(result);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }
    
    /// <summary>
    /// Source search in a category chosen by the caller, reusing SearchActionTemplatesAsync.
    /// </summary>
    [McpTool(isReadOnly: true, isAuditMode: true)]
    public async Task<McpToolResponse> SearchSourceActionsAsync(string queryText, string category, int count = 5)
    {
        return await SearchActionTemplatesAsync(queryText, category, "Source", count);
    }

    /// <summary>
    /// Settings read by InsertActionAfter: the node to insert after, the template name, an optional
    /// action name, an optional dataflow path and the transaction description.
    /// </summary>
    private class InsertActionConfig
    {
        public string NodePath { get; set; }
        public string TemplateName { get; set; }
        public string ActionName { get; set; }
        public string DataflowPath { get; set; }
        public string TransactionDescription { get; set; }
        public string SuccessMessage { get; set; }
    }
}
