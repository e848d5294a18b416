/*
 * Collects the distinct values that flow into an AI-match item from the diagram open in the IDE.
 * It finds the map that ends at this item and splits the map's start into an action name and a
 * field name. It then previews that action's output and reads the resolved field index from every
 * row. The selected document must be a diagram whose instance is a dataflow document. A missing
 * document, map or action throws a localized CPException.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControlsWPF;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Controls;

/// <summary>
/// Handles Fetch Records for ItemMap to be AI matched
/// </summary>
internal class AiLookupInputRecordsHandler
{
    /// <summary>
    /// The AI-match item whose Name identifies the incoming map.
    /// </summary>
    private readonly DataflowItemDataAiMatch _CurrentInstance;
    public AiLookupInputRecordsHandler(DataflowItemDataAiMatch currentInstance)
    {
        _CurrentInstance = currentInstance;
    }
    /// <summary>
    /// Each helper takes the document fetched once here, so every lookup works on the same document
    /// even if the IDE selection changes midway.
    /// </summary>
    public IEnumerable<string> GetDistinctInputRecordsToBeMatched()
    {
        var document = GetCurrentDocument();
        var incomingMap = GetIncomingMap(document);
        var resultLayout = GetInputViewData(document, incomingMap);
        var mapStartFieldIndex = GetIncomingMapStartIndex(incomingMap, document);
        return GetInputRecords(resultLayout, mapStartFieldIndex);
    }

    private DocumentWindowDiagramWpf GetCurrentDocument()
    {
        // A null IDE instance and a selected document that is not a diagram both end in the same
        // DocumentNotFound exception.
        return IdeManager.Instance?.SelectedDocument as DocumentWindowDiagramWpf ?? throw new CPException(Localizable.Messages.DocumentNotFound.Text);
    }

    private IEnumerable<string> GetInputRecords(AObject inputViewData, int incomingMapStartIndex)
    {
        // The projection is lazy, so each row is converted only when ForEach reaches it.
        var inputRecords = inputViewData.rows.Select(row => row.ToDataObject(row.aType.ToMeta()));

        ArgumentNullException.ThrowIfNull(inputRecords, nameof(inputRecords));
        
        var inputData = new List<string>();

        inputRecords.ForEach(record =>
                                 {
                                     // The field index comes from the start action's layout and is
                                     // applied positionally to each previewed record. Null values
                                     // are skipped.
                                     var recordValue = record.GetValue(incomingMapStartIndex)?.ToString();

                                     // The List.Contains check keeps each value once and in
                                     // first-seen order. For example, values A, B, A, C give A, B,
                                     // C. Each check scans the whole list.
                                     if (recordValue != null && !inputData.Contains(recordValue))
                                     {
                                         inputData.Add(recordValue);
                                     }
                                 });

        return inputData;
    }

    private string[] GetStartMapElements(FlowDocumentItemMap incomingMap)
    {
        // A start such as "Source.Name" splits into ["Source", "Name"]. A start with no dot gives
        // a single element, which then serves as both the action name and the field name.
        var mapParts = incomingMap.Start.Split(".");

        return mapParts ?? throw new CPException(Localizable.Messages.NoIncomingMapElements.Text);
    }

    private string GetStartActionName(string[] startMapElements)
    {
        var mapStartActionName = startMapElements.First();
        ArgumentNullException.ThrowIfNull(mapStartActionName, "MapStartActionName");

        return mapStartActionName;
    }

    private string GetStartActionFieldName(string[] startMapElements)
    {
        var mapStartActionNameFieldName = startMapElements.Last();
        ArgumentNullException.ThrowIfNull(mapStartActionNameFieldName, "incomingField");

        return mapStartActionNameFieldName;
    }

    private DataflowDocument GetCurrentDataflowDocument(DocumentWindowDiagramWpf currentDiagramDocument)
    {
        var currentDataflowDocument = currentDiagramDocument.CurrentInstance as DataflowDocument;
        ArgumentNullException.ThrowIfNull(currentDataflowDocument, nameof(currentDataflowDocument));

        return currentDataflowDocument;
    }

    private int GetFieldIndexFromAction(DocumentWindowDiagramWpf currentDocument, string mapStartActionName, string mapStartActionNameFieldName)
    {
        var flowDocument = GetCurrentDataflowDocument(currentDocument);

        // The action is looked up by the name before the first dot.
        var mapStartAction = flowDocument.Actions[mapStartActionName];
            
        if(mapStartAction is null )
        {
            throw new CPException(string.Format(Localizable.Messages.Action0NotFoundInDocument.Text, mapStartActionName));
        }

        // Item2 of the returned pair is the member's position in the action's layout.
        var index = mapStartAction.GetLayout().GetMemberTypeAndIndex(mapStartActionNameFieldName).Item2;
        return index;
    }

    private int GetIncomingMapStartIndex(FlowDocumentItemMap incomingMap, DocumentWindowDiagramWpf currentDocument)
    {
        var mapStartElements = GetStartMapElements(incomingMap);
        var mapStartActionName = GetStartActionName(mapStartElements);
        var mapStartActionNameFieldName = GetStartActionFieldName(mapStartElements);

        return GetFieldIndexFromAction(currentDocument, mapStartActionName, mapStartActionNameFieldName);
    }

    private FlowDocumentItemMap GetIncomingMap(DocumentWindowDiagramWpf currentDocument)
    {
        // A direct cast is used here, so an instance that is not a DataflowDocument throws
        // InvalidCastException rather than the null check used in GetCurrentDataflowDocument.
        var dataflow = (DataflowDocument)currentDocument.CurrentInstance;
        var incomingMaps = dataflow.Maps.FirstOrDefault(map =>
        {
            // A map matches when any dot-separated segment of its End equals the item's name. The
            // first such map wins.
            if (map.End.Split(".").Contains(_CurrentInstance.Name))
                return true;

            return false;
        });

        if (incomingMaps is null)
            throw new CPException(Localizable.Messages.NoInputMapfound.Text);

        return incomingMaps;
    }

    private AObject GetInputViewData(DocumentWindowDiagramWpf currentDocument, FlowDocumentItemMap itemMap)
    {
        // The preview source is the same start action whose field index GetIncomingMapStartIndex
        // resolves, so the rows and the index refer to one layout.
        var inputViewName = GetStartActionName(GetStartMapElements(itemMap));

        DataViewEngineBase dataView = new DataflowPreviewEngine(GetCurrentDataflowDocument(currentDocument), inputViewName, DataPreviewType.Output, false);
        return dataView.GetViewData();
    }
}
