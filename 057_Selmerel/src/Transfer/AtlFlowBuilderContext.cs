/*
 * Builds a dataflow document from a parsed ATL script, one action at a time. The constructor
 * creates the empty document and copies dynamic parameter values into the script's variable data.
 * It then adds a parameters action built from the script's variable declarations, which reads
 * those values, so the two steps must run in that order. Callers then add actions in sequence:
 * each one gets a unique name and its command's parameters, is added to the document, is mapped
 * from the current action through MapBuilder, and is passed to Datasets.Update with its command.
 * After that, Passthru2 and Expression actions that compute nothing are spliced out by joining
 * their incoming maps straight to their outgoing ones.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine.Atl;
using Selmerel.Transfer.Dataflow;
using System.Linq;

using DataflowDocument = Selmerel.Transfer.Dataflow.DataflowDocument;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer;

public class AtlFlowBuilderContext
{
    public readonly AtlFlowMapBuilder MapBuilder;
    public readonly DatasetList Datasets = new DatasetList();
    /// <summary>
    /// The script whose VariableData is filled with dynamic values and whose AtlVariable commands
    /// become the parameters action.
    /// </summary>
    private readonly AtlScript Script;
    private const string TestDataflowName = "AtlTestDataflow";

    public AtlFlowBuilderContext(AtlScript script,
        IEnumerable<ParameterInfoBase> dynamicParameters, IArchive archive)
    {
        Script = script;
        Archive = archive;
        Dataflow = new DataflowDocument
        {
            AutoLayoutOnNextLoad = true,
            Archive = archive as IProjectContext,
            ArchivePath = archive?.Path,
        };

        // Must run before CreateVariableItemAction, which reads Script.VariableData; in the other
        // order the dynamic values would not appear as current values of the parameters.
        SetDynamicParametersToScriptVariableData(dynamicParameters);

        CreateVariableItemAction();
        // MapBuilder is created after the parameters action and writes maps into the same Dataflow
        // instance.
        MapBuilder = new AtlFlowMapBuilder(Dataflow);
    }

    private void CreateVariableItemAction()
    {
        var variableAction = new FlowDocumentItemAction("Parameters", GetUniqueActionName(Localizable.FlowTemplates.Parameters.Description));
        Dataflow.Actions.Add(variableAction);
        // The cast assumes the "Parameters" template produces DataflowItemDataParameter item data;
        // any other type throws InvalidCastException here.
        var itemData = (DataflowItemDataParameter)variableAction.ItemData;
        var parameterObject = Script.VariableData;
        Script.Commands.OfType<AtlVariable>().ForEach(variable =>
        {
            string name = variable.Name.Token;

            // A variable declared without a type becomes a parameter of type Any.
            DataType dataType = variable.DataType?.Type ?? DataType.Any;

            var parameter = new ParameterInfoSingleValue(name, dataType);
            // Only In stays Input. Every other script direction becomes Output.
            parameter.Direction = variable.Direction == AtlVariableDirection.Input ? ParameterDirection.Input : ParameterDirection.Output;

            var currentValue = parameterObject.GetValue(name);

            // A variable with no stored value adds a parameter that has no current value.
            if (currentValue != null)
            {
                parameter.SetCurrentValue(currentValue);
            }

            itemData.AddParameter(parameter);
        });
    }

    private void SetDynamicParametersToScriptVariableData(IEnumerable<ParameterInfoBase> dynamicParameters)
    {
        // If the variable data is not a CDataObject, no dynamic values are copied and the
        // constructor continues.
        if (Script.VariableData is not CDataObject scriptVariableData)
        {
            return;
        }

        // Parameters whose CurrentValueStr is null are skipped, so they never overwrite a stored
        // value; an empty string is still written.
        foreach (var dynamicParameter in dynamicParameters.Where(dynamicParameter => dynamicParameter.CurrentValueStr != null))
        {
            scriptVariableData.SetValue(dynamicParameter.Name, dynamicParameter.CurrentValueStr);
        }
    }

    public void SetSharedConnection(IContainsReferenceToAction itemData, AeIdentifier connection)
    {
        // The connection's token is used as the relative path of a shared connection action, and
        // the item takes its DbInfo from that action.
        itemData.DbInfo = SharedItemsManager.GetSharedConnectionActionByRelativePath(connection.Token, connection.TextRange).GetDbInfo();
        itemData.SharingConnection = true;
        itemData.SharedConnectionName = connection.Token;
    }

    public void SetTableInfo(IHasDbLayout itemData, AtlTableInfo atlTableInfo)
    {
        // Schema is optional, so null is passed when the script gives only a table name; the same
        // TableInfo object is then assigned in three places.
        var tableInfo = new TableInfo(atlTableInfo.Name.Token, atlTableInfo.Schema?.Token);
        itemData.TableInfo = tableInfo;
        itemData.DbLayout.TableName = tableInfo.Name;
        itemData.DbLayout.DbInfo.TableInfo = tableInfo;
    }

    /// <summary>
    /// The cast throws if the archive's shared items provider is not a SharedItemsManager.
    /// </summary>
    public SharedItemsManager SharedItemsManager => (SharedItemsManager)Archive.GetSharedItemsProvider();

    public IAtlSourceLayoutProvider LayoutProvider => SharedItemsManager.AtlSourceLayoutProvider;

    public DataflowDocument Dataflow { get; }
    public DatasetInfo CurrentDataset => Datasets.CurrentDataset;
    public readonly IArchive Archive;

    /// <summary>
    /// Saves only when QA, debug or instrumentation mode is on; any exception raised while saving
    /// is caught and dropped, so the caller never sees it.
    /// </summary>
    public void SaveTestDataflow(string projectPath, string filePath = "")
    {
        try
        {
            if (!JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
            {
                return;
            }

            // Takes the last backslash segment up to its first dot, e.g. "C:\work\Sales.proj"
            // gives "Sales".
            string projectName = projectPath.Trim().Split('\\').Last().Split(".").FirstOrDefault();

            if (!string.IsNullOrEmpty(filePath))
            {
                // E.g. "D:\scripts\load.v2.atl" gives "load", so the dataflow is saved as
                // TestData\Sales\load.df.
                string scriptName = filePath.Trim().Split('\\').Last().Split(".").FirstOrDefault();

                Dataflow.Save(FilePath.Combine(JaldaLinContext.Paths.TestData + "\\" + projectName, FilePath.GetFileNameWithoutExtension(scriptName) + ".df"));
            }
            else
            {
                // Without a script path, the file goes directly into TestData under the fixed name
                // AtlTestDataflow.df.
                Dataflow.Save(FilePath.Combine(JaldaLinContext.Paths.TestData, TestDataflowName + ".df"));
            }
        }
        catch (Exception e)
        {
        }
    }

    public void UpdateCurrentDataset(AtlCommand command, FlowDocumentItemAction action)
    {
        Datasets.Update(command, action);
    }

    public void SetCurrentDataset(string datasetName)
    {
        Datasets.SetCurrentDataset(datasetName);
    }

    public FlowDocumentItemAction CurrentAction => CurrentDataset.CurrentAction;

    /// <summary>
    /// The current action is reused only when it is an expression list that has no field expression
    /// yet; otherwise a new action with template "Expression" is added, and templateName becomes
    /// its name rather than its template.
    /// </summary>
    public FlowDocumentItemAction GetActionForLayoutChange(AtlCommand command, string templateName = "Expression")
    {
        bool AnyFieldHasExpression(DataflowItemDataWithLayout withLayout)
        {
            return withLayout.Layout.Fields
                .Cast<BaseField>()
                .Any(item => !string.IsNullOrWhiteSpace(item.Expression));
        }

        // With no current action, itemData is null, the check below is true, and
        // AddActionWithSameLayout throws TransferException.
        var itemData = CurrentAction?.ItemData as DataflowItemDataWithLayout;

        if (itemData is not DataflowItemDataExpressionList || AnyFieldHasExpression(itemData))
        {
            return AddActionWithSameLayout(command, "Expression", templateName);
        }

        return CurrentAction;
    }

    public FlowDocumentItemAction AddActionWithSameLayout(AtlCommand command, string templateName = "Passthru", string name = null, bool updateDataset = true)
    {
        if (CurrentDataset.CurrentAction == null)
        {
            throw new TransferException(Localizable.Messages.NoActiveDataset.Text);
        }

        // The new action starts with a copy of every field of the current action's layout.
        var action = CreateActionWithSameLayout(CurrentDataset.CurrentAction, templateName, name);

        AddActionAfterCurrent(command, action, updateDataset: updateDataset);

        return action;
    }

    public FlowDocumentItemAction CreateActionWithSameLayout(FlowDocumentItemAction source, string templateName, string name = null)
    {
        if (source == null)
        {
            throw new TransferException(Localizable.Messages.NoActiveDataset.Text);
        }

        // The name defaults to the template name; GetUniqueActionName then makes it unique among
        // the existing actions.
        var action = CreateAction(templateName, name);

        CopyElements(source, action);

        return action;
    }

    public FlowDocumentItemAction CreateAction(string templateName, string name)
    {
        return new FlowDocumentItemAction(templateName, GetUniqueActionName(name ?? templateName));
    }

    /// <summary>
    /// shouldAdd filters the source fields by name; null copies all of them.
    /// </summary>
    public void CopyElements(FlowDocumentItemAction source, FlowDocumentItemAction target, Func<string, bool> shouldAdd = null)
    {
        var sourceItemData = (DataflowItemDataWithLayout)source.ItemData;
        var sourceElements = sourceItemData.Layout.Fields.Cast<BaseField>().Cast<IMetaElement>();

        if (shouldAdd != null)
        {
            sourceElements = sourceElements.Where(item => shouldAdd(item.Name));
        }

        sourceElements.ForEach(item => AddField(item, target));
    }

    public BaseField AddField(IMetaElement element, FlowDocumentItemAction target)
    {
        var targetItemData = (DataflowItemDataWithLayout)target.ItemData;

        var field = LayoutConverter.CreateField(element, targetItemData.Layout.RecordType, true);
        // Renames the field when the target already has one of that name, and sets the header to
        // the final name.
        field.Name = targetItemData.Layout.GetUniqueName(field.Name);
        field.Header = field.Name;
        targetItemData.Layout.Fields.Add(field);

        return field;
    }

    private void AddActionAfterCurrent(AtlCommand command, FlowDocumentItemAction action, bool mapFromTarget = false, bool updateDataset = true)
    {
        // Also makes the name unique, because a caller may have built the action with a name that
        // is now taken.
        action.Name = Dataflow.Actions.GetUniqueName(action.Name);

        AddParameters(command, action);

        Dataflow.Actions.Add(action);

        // CurrentAction is read before Datasets.Update runs, so the maps come from the action that
        // was current before this one; with no current action the new one starts unmapped.
        if (CurrentAction != null)
        {
            MapBuilder.AddMaps(CurrentAction, action, mapFromTarget);
        }

        if (updateDataset)
        {
            Datasets.Update(command, action);
        }
    }

    /// <summary>
    /// Does the same steps as AddActionAfterCurrent except that no maps are created.
    /// </summary>
    public void AddActionAndUpdateDataset(AtlCommand command, FlowDocumentItemAction action)
    {
        action.Name = Dataflow.Actions.GetUniqueName(action.Name);

        AddParameters(command, action);

        Dataflow.Actions.Add(action);

        Datasets.Update(command, action);
    }

    private void AddParameters(AtlCommand command, FlowDocumentItemAction action)
    {
        // Commands that carry no parameters leave the action's parameter values unchanged.
        if (command is not ISupportsCommandParameters supportsCommandParameters)
        {
            return;
        }

        var itemData = (DataflowItemDataWithLayout)action.ItemData;
        var flowContext = Dataflow.GetDesignerContext().DocumentContext;
        var parameters = itemData.BuildParameterObject();

        supportsCommandParameters.Parameters.ForEach(parameter =>
        {
            var name = parameter.Name.Token;
            // Each value is written as an expression in braces, e.g. expression a+1 gives "{a+1}";
            // a null expression gives "{}".
            var value = "{" + parameter.Value.Expression?.Expression + "}";
            var path = new ObjectPath($"{itemData.ParameterMeta.Name}.{name}");
            // Checks that the path, e.g. "<meta name>.Delimiter", names an existing parameter
            // before the value is set.
            path.Validate(itemData.ParameterMeta);

            parameters.SetValue(path, value);
        });

        itemData.SaveParameterValuesToXml(parameters);
    }

    public void RemoveUnnecessaryPassthrus()
    {
        // Collected into an array first, because removing actions while Dataflow.Actions is being
        // enumerated would change the collection.
        var actionsToRemove = Dataflow.Actions.Where(item => !ShouldKeepAction(item)).ToArray();
        actionsToRemove.ForEach(item => RemoveRedundantPassthru(item.Name));

        static bool ShouldKeepAction(FlowDocumentItemAction action)
        {
            // Only Passthru2 and Expression actions can be removed; every other template is kept.
            if (action.ActionTemplateName != "Passthru2" && action.ActionTemplateName != "Expression")
            {
                return true;
            }

            if (action.Name == "$Output")
            {
                return true;
            }

            if (AtlActionNameProvider.IsValidAtlActionName(action.Name))
            {
                return true;
            }

            var layout = FlowDocumentItemActionExtensionMethods.GetLayout(action);

            // A remaining candidate is kept only if at least one field carries an expression.
            return layout.Fields.Cast<BaseField>().Any(item => !string.IsNullOrWhiteSpace(item.Expression));
        }
    }

    private void RemoveRedundantPassthru(string actionName)
    {
        // Outgoing maps are read before the action and its maps are removed.
        var outgoingMaps = Dataflow.Maps.GetAllOutgoingForAction(actionName, true);

        // Incoming maps are keyed by their end path; two incoming maps that end on the same
        // element make ToDictionary throw.
        var incomingMaps = Dataflow.Maps.RemoveAllForDestination(actionName)
            .ToDictionary(item => item.End, item => item);

        // Joins maps that meet on the same element, e.g. A.x→P.x plus P.x→B.y gives A.x→B.y; an
        // outgoing map whose start has no incoming map is dropped.
        var newMaps = outgoingMaps.Where(item => incomingMaps.ContainsKey(item.Start)).Select(outgoing =>
        {
            var incoming = incomingMaps[outgoing.Start];

            return new FlowDocumentItemMap(incoming.Start, outgoing.End, MapType.Data);
        });

        Dataflow.Maps.RemoveAllForDestination(actionName);
        Dataflow.Maps.Remove(outgoingMaps);

        Dataflow.Actions.Remove(actionName);

        Dataflow.Maps.AddRange(newMaps);
    }

    public void SetArchiveForSharedResourceFilePath()
    {
        // Shared resource paths and dataprep file paths are resolved against the dataflow's
        // archive.
        Dataflow.SharedResourcePaths.ForEach(item => item.Archive = Dataflow.Archive);
        Dataflow.Actions.Select(item => item.ItemData).OfType<DataflowItemDataDataprep>().ForEach(iD => iD.FilePathResolved.Archive = Dataflow.Archive);
    }

    public void ResolveConfigFileParameters()
    {
    }

    public void SetParameterValues(ISupportsParameters2 itemData, AtlCommand atlCommand)
    {
        if (atlCommand is not ISupportsCommandParameters supportsCommandParameters)
        {
            return;
        }

        var parameters = itemData.BuildParameterObject();

        supportsCommandParameters.Parameters.ForEach(parameter =>
        {
            // Command parameter names match the item's parameter names ignoring case.
            var targetParameter = parameters.NameValues.FirstOrDefault(item => 
                item.Key.ToLower().Equals(parameter.Name.Token.ToLower()));

            // Names with no matching item parameter, and parameters without a computed value, are
            // skipped.
            if (targetParameter is null || parameter.ComputedValue is null)
            {
                return;
            }

            // Only SqlStatement has its line breaks replaced with spaces; other values keep them.
            string parameterizedValue = targetParameter.Key == "SqlStatement" ? parameter.ValueText?.Replace("\n", " ") : parameter.ValueText;

            parameterizedValue = HandleConfigParameterAssignments(parameterizedValue);

            parameters.SetValue(targetParameter.Key, parameterizedValue);
        });

        itemData.SaveParameterValuesToXml(parameters);

        string HandleConfigParameterAssignments(string parameterizedValue)
        {
            if (string.IsNullOrWhiteSpace(parameterizedValue))
            {
                return parameterizedValue;
            }

            // E.g. "{Cfg.Host}" becomes "Cfg.Host" and then ["Cfg","Host"], so "Host" is checked;
            // "{Host}" checks "Host"; with three or more segments only the second is used.
            string[] substrings = parameterizedValue.Trim('{', '}', ' ').Split(".");
            string parameterValue = substrings.Length == 1 ? substrings[0] : substrings[1];

            if (Archive is IProjectContext projectContext && projectContext.ConfigFile != null && projectContext.ConfigFile.Contains(parameterValue))
            {
                // When the project's config file contains the name, the value becomes a config
                // reference such as "{$Config.Host}".
                return $"{{$Config.{parameterValue}}}";
            }

            return parameterizedValue;
        }
    }

    private string GetUniqueActionName(string templateName)
    {
        // Makes the name valid first, then unique among the actions; a null result becomes an
        // empty string.
        return Dataflow.Actions.GetUniqueName(templateName.MakeValidName()) ?? string.Empty;
    }

    public string GetUniqueActionNameFromActionNameProvider(AtlCommand command)
    {
        return GetUniqueActionNameFromActionNameProvider(command.GetType());
    }

    public string GetUniqueActionNameFromActionNameProvider(Type commandType)
    {
        // The base name comes from the provider for the command type and is then made valid and
        // unique.
        return Dataflow.Actions.GetUniqueName(AtlActionNameProvider.GetActionName(commandType).MakeValidName());
    }
}
