/*
 * Searches a lineage graph for elements, actions or documents whose text matches a search string,
 * and appends each hit to an observable result collection. Each public Add method walks one
 * collection of the graph and picks a text per item: the element path, the action name or the
 * document name. It then filters the item by the FindMode scope and passes it to
 * ValidateMatchCase. ValidateMatchCase applies the case and whole-word options from the shared
 * FindProperties, and AddToResult turns a hit into a SearchResultItem. The collection is only
 * appended to and never cleared, so running several Add methods in a row yields one combined list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.Versioning;

namespace Selmerel.TransferFlowUI;

public class FindManager
{
    /// <summary>
    /// Only the reference is kept, so changes made to the FindProperties object after construction
    /// take effect on the next search.
    /// </summary>
    public FindManager(FindProperties findProperties)
    { 
       _findProperties = findProperties;
    }

    private FindProperties _findProperties { get; set; }

    /// <summary>
    /// Search text is the element path, and the scope check uses the element's Document name.
    /// </summary>
    public void AddElements(string SearchFor, ObservableCollection<SearchResultItem> resultDataGridview)
    {
        foreach (LineageElement lineageElement in _findProperties.Graph.Elements)
        {
            var itemText = lineageElement.ElementPath;
            switch (_findProperties.FindMode)
            {
                case FindModes.EntireProject:
                    ValidateMatchCase(SearchFor, itemText, lineageElement, LineageMode.Element, resultDataGridview);
                    break;
                case FindModes.AllOpenDocument:
                    // An item is checked once for every open file whose name contains its document
                    // name, so several matching open files can add the same item more than once.
                    foreach (var openFile in _findProperties.Project.OpenFiles)
                    {
                        if (openFile.Contains(lineageElement.Document))
                        {
                            ValidateMatchCase(SearchFor, itemText, lineageElement, LineageMode.Element, resultDataGridview);
                        }
                    }
                    break;
                case FindModes.CurrentDocument:
                    var document = IdeManager.Instance.SelectedDocument;
                    // The return leaves the whole method, so with no selected document, or with
                    // the start page selected, no element is added at all.
                    if(document == null || document is DocumentWindowStartPageWPF)
                    {
                        return;
                    }
                    // string.Contains is an ordinal, case-sensitive substring test, so a short
                    // document name can match inside a longer file name.
                    if (IdeManager.Instance.SelectedDocument.FileName.Contains(lineageElement.Document))
                    {
                        ValidateMatchCase(SearchFor, itemText, lineageElement, LineageMode.Element, resultDataGridview);
                    }
                    break;
            }
           
        }

    }
    /// <summary>
    /// Works like AddElements, but over DocumentActions, matching on ActionName and scoping by the
    /// action's DocumentName.
    /// </summary>
    public void AddActions(string SearchFor, ObservableCollection<SearchResultItem> resultDataGridview)
    {
        foreach (LineageAction documentAction in _findProperties.Graph.DocumentActions)
        {
            var itemText = documentAction.ActionName;
            switch (_findProperties.FindMode)
            {
                case FindModes.EntireProject:
                    ValidateMatchCase(SearchFor, itemText, documentAction, LineageMode.Action, resultDataGridview);
                    break;
                case FindModes.AllOpenDocument:
                    foreach (var openFile in _findProperties.Project.OpenFiles)
                    {
                        if (openFile.Contains(documentAction.DocumentName))
                        {
                            ValidateMatchCase(SearchFor, itemText, documentAction, LineageMode.Action, resultDataGridview);
                        }
                    }
                    break;
                case FindModes.CurrentDocument:
                    var document = IdeManager.Instance.SelectedDocument;
                    if(document == null || document is DocumentWindowStartPageWPF)
                    {
                        return;
                    }
                    if (IdeManager.Instance.SelectedDocument.FileName.Contains(documentAction.DocumentName))
                    {
                        ValidateMatchCase(SearchFor, itemText, documentAction, LineageMode.Action, resultDataGridview);
                    }
                    break;
            }
            
        }
    }

    /// <summary>
    /// Works like AddElements, but the document Name serves both as the search text and as the
    /// scope key.
    /// </summary>
    public void AddDocuments(string SearchFor, ObservableCollection<SearchResultItem> resultDataGridview)
    {
        foreach (LineageDocument lineageDocument in _findProperties.Graph.Documents)
        {
            var itemText = lineageDocument.Name;
            switch (_findProperties.FindMode)
            {
                case FindModes.EntireProject:
                    ValidateMatchCase(SearchFor, itemText, lineageDocument, LineageMode.Document, resultDataGridview);
                    break;
                case FindModes.AllOpenDocument:
                    foreach (var openFile in _findProperties.Project.OpenFiles)
                    {
                        if (openFile.Contains(lineageDocument.Name))
                        {
                            ValidateMatchCase(SearchFor, itemText, lineageDocument, LineageMode.Document, resultDataGridview);
                        }
                    }
                    break;
                case FindModes.CurrentDocument:
                    var document = IdeManager.Instance.SelectedDocument;
                    if(document == null || document is DocumentWindowStartPageWPF)
                    {
                        return;
                    }
                    if (IdeManager.Instance.SelectedDocument.FileName.Contains(lineageDocument.Name))
                    {
                        ValidateMatchCase(SearchFor, itemText, lineageDocument, LineageMode.Document, resultDataGridview);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Whole word takes precedence and splits only on spaces, honouring match case. Otherwise
    /// match case selects a case-sensitive or case-insensitive substring match.
    /// </summary>
    private void ValidateMatchCase(string SearchFor, string itemText, LineageItem item, LineageMode mode, ObservableCollection<SearchResultItem> resultDataGridview)
    {
        if (_findProperties.IsMatchWholeWord)
        {
            // Example: for itemText "Load Customer Table" and SearchFor "customer", the word
            // "Customer" matches when match case is off and fails the Ordinal test when it is on.
            // "Customer," would never match, because only spaces separate words.
            var comparison = _findProperties.IsMatchCase ? StringComparison.Ordinal : StringComparison.CurrentCultureIgnoreCase;
            if (itemText.Split(' ').Any(i => string.Equals(i, SearchFor, comparison)))
            {
                AddToResult(item, mode, resultDataGridview);
            }
        }
        else if (_findProperties.IsMatchCase && itemText.Contains(SearchFor))
        {
            AddToResult(item, mode, resultDataGridview);
        }
        else if (!_findProperties.IsMatchCase && itemText.ToLower().Contains(SearchFor.ToLower()))
        {
            AddToResult(item, mode, resultDataGridview);
        }
    }

    private void AddToResult(LineageItem item, LineageMode mode, ObservableCollection<SearchResultItem> resultDataGridview)
    {
        // Each cast relies on the caller passing the mode that fits the item's runtime type; a
        // mode outside these three adds nothing.
        switch (mode)
        {
            case LineageMode.Element:

                var element = (LineageElement)item;
                // For an element, the File column holds element.Action and Directory holds the
                // element's Name.
                resultDataGridview.Add(new SearchResultItem(element.ElementPath, element.Action, LineageMode.Element.ToString(), element.Name));

                break;
            case LineageMode.Action:
                var action = (LineageAction)item;
                resultDataGridview.Add(new SearchResultItem(action.ActionName, action.TemplateType.ToString(), LineageMode.Action.ToString(), action.Name));
                break;
            case LineageMode.Document:
                var doc = (LineageDocument)item;
                // A document fills Result, File and Directory with the same Name.
                resultDataGridview.Add(new SearchResultItem(doc.Name, doc.Name, LineageMode.Document.ToString(), doc.Name));
                break;
        }
    }

    /// <summary>
    /// Holds one result row; the constructor arguments map in order to Result, File, Type and
    /// Directory.
    /// </summary>
    public class SearchResultItem
    {
        public SearchResultItem(string result, string file, string type, string directory)
        {
            this.Result = result;
            this.File = file;
            this.Type = type;
            this.Directory = directory;
        }
        public string Result { get; set; }
        public string File { get; set; }
        public string Type { get; set; }
        public string Directory { get; set; }
    }

}

