/*
 * Stores lineage elements under their full "document||action||element" names. It keeps two side
 * indexes, one by "document||action" and one by document, and OnInsert fills both on every
 * insertion. Get creates missing elements, GetForAction reads the action index, and RemoveDocument
 * uses the document index to drop a document's elements together with their action groups.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class LineageElementList : NamedObjectList<LineageElement>
{
    readonly Dictionary<string, List<LineageElement>> ActionHash = new Dictionary<string, List<LineageElement>>();
    readonly Dictionary<string, List<LineageElement>> DocumentHash = new Dictionary<string, List<LineageElement>>();

    public LineageElementList() : base(false)
    {
    }

    public LineageElement Get(string documentPath, FlowDocumentItemAction action, string item)
    {
        // Built the same way as LineageElement.Name, so an element added here is found again by
        // TryGet.
        var key = $"{documentPath}||{action.Name}||{item}";

        if (TryGet(key, out var element))
        {
            return element;
        }

        element = new LineageElement(documentPath, action, item)
        {
            TemplateName = action.ActionTemplateName
        };

        Add(element);
        return element;
    }

    /// <summary>
    /// Creates each bucket on first use, then appends the element to both.
    /// </summary>
    protected override void OnInsert(int index, object value)
    {
        base.OnInsert(index, value);

        var element = (LineageElement)value;

        if (!ActionHash.TryGetValue(element.PathUptoAction, out var self))
        {
            self = new List<LineageElement>();
            ActionHash.Add(element.PathUptoAction, self);
        }

        if (!DocumentHash.TryGetValue(element.Document, out var docElements))
        {
            docElements = new List<LineageElement>();
            DocumentHash.Add(element.Document, docElements);
        }

        self.Add(element);
        docElements.Add(element);
    }

    /// <summary>
    /// An unknown document does nothing. For each element, it drops that element's whole action
    /// bucket, removes the element from the list and appends it to itemsRemoved.
    /// </summary>
    public void RemoveDocument(string documentPath, List<LineageItem> itemsRemoved)
    {
        if (!DocumentHash.TryGetValue(documentPath, out var items))
        {
            return;
        }

        DocumentHash.Remove(documentPath);

        foreach (var item in items)
        {
            if (ActionHash.ContainsKey(item.PathUptoAction))
            {
                ActionHash.Remove(item.PathUptoAction);
            }

            item.Dependents.Remove(item.ElementPath);
            Remove(item);

            itemsRemoved.Add(item);
        }
    }

    /// <summary>
    /// objectPath must already hold "action||element" for the key to match an element's name.
    /// </summary>
    public LineageElement Get(string documentPath, string objectPath)
    {
        var key = documentPath + "||" + objectPath;
        return this[key];
    }

    /// <summary>
    /// A deferred iterator: nothing runs until it is enumerated, and an action with no elements
    /// yields an empty sequence.
    /// </summary>
    public IEnumerable<LineageElement> GetForAction(string documentPath, string actionName)
    {
        var key = documentPath + "||" + actionName;

        if (ActionHash.TryGetValue(key, out var self))
        {
            foreach (var element in self)
            {
                yield return element;
            }
        }
    }
}
