/*
 * Records editor text changes so they can be undone and redone. A transaction holds items and each
 * item holds text changes. Toggling swaps insertions with deletions while reversing the order at
 * both levels, so replaying the toggled list reverts the original edits. Toggling again restores
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Parsers.Atl;

public class AtlEditorTransaction : DocumentTransactionBase
{
    public readonly List<AtlEditorTransactionItem> Items = new();

    public override void ToggleForUndo()
    {
        // Reversing first makes the last item revert first; each item then reverses its own
        // changes.
        Items.Reverse();
        Items.ForEach(item => item.Toggle());
    }

    public override string BuildText()
    {
        // The first item's description labels the whole transaction.
        return Items.FirstOrDefault()?.Description ?? "No description";
    }
}

public class AtlEditorTransactionItem
{
    public List<TextChangeInfo> ChangeInfos { get; } = new List<TextChangeInfo>();
    public string Description { get; set; }

    public AtlEditorTransactionItem(string description, TextChangeInfo info)
    {
        Description = description;
        ChangeInfos.Add(info);
    }

    /// <summary>
    /// A blank description keeps the current one; the change is appended either way.
    /// </summary>
    public void AddTexcChange(TextChangeInfo info, string description = null)
    {
        if (!string.IsNullOrWhiteSpace(description))
        {
            Description = description;
        }

        ChangeInfos.Add(info);
    }

    public void Toggle()
    {
        // Later changes are reverted before earlier ones, since an earlier edit's offsets assume
        // the text as it was before the later edits.
        ChangeInfos.Reverse();
        for (int i = 0; i < ChangeInfos.Count; i++)
        {
            ChangeInfos[i] = ChangeInfos[i].Toggle();
        }
    }
}

public class TextChangeInfo
{
    public TextPosition TextPosition { get; set; }
    public TextDetails Inserted { get; set; } = TextDetails.Empty;
    public TextDetails Deleted { get; set; } = TextDetails.Empty;
    public bool HasInsertion { get; set; }
    public bool HasDeletion { get; set; }

    /// <summary>
    /// Returns a new inverse change at the same position: inserting "ab" becomes deleting "ab", and
    /// the original object is left unchanged.
    /// </summary>
    public TextChangeInfo Toggle()
    {
        var textChangeInfo = new TextChangeInfo()
        {
            TextPosition = TextPosition,
            HasDeletion = HasInsertion,
            HasInsertion = HasDeletion,
        };

        var inserted = Deleted;
        var deleted = Inserted;

        textChangeInfo.Inserted = inserted;
        textChangeInfo.Deleted = deleted;
        return textChangeInfo;
    }
}

public class TextDetails
{
    public static readonly TextDetails Empty = new TextDetails();
    public string Text { get; set; } = string.Empty;
    public int EndOffset { get; set; }
    public int EndLine { get; set; }
    public int EndColumn { get; set; }
    public int Length { get; set; }
}
