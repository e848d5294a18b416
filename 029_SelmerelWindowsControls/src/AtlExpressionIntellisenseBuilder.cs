/*
 * Supplies the completion entries for an ATL expression editor, adding ATL-specific items to those
 * of the general expression builder. When the script's current command parser is the compute-all
 * parser, the list holds only a field-value placeholder. Otherwise the entries come from the
 * interpreter's context.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls;

public class AtlExpressionIntellisenseBuilder : ExpressionIntellisenseBuilder
{
    public AtlExpressionIntellisenseBuilder(LanguageEditorManagerWPF manager, NetInterpreter interpreter, bool isParentOnly, bool identifiersOnly = false)
        : base(manager, interpreter, isParentOnly, identifiersOnly)
    {
        // The cast requires the manager to be an AtlEditorManagerWPF; any other manager type
        // throws InvalidCastException during construction.
        AtlEditorManager = (AtlEditorManagerWPF) manager;
    }

    private AtlEditorManagerWPF AtlEditorManager { get; }

    protected override IEnumerable<CompletionItem> GetContextEntries()
    {
        var items = new List<CompletionItem>();

        // This branch replaces the context entries entirely: the result is the single item "$"
        // followed by the localized FieldValue text. A null Script falls through to the else
        // branch.
        if (AtlEditorManager.Script?.CurrentCommandParserType == typeof(AtlComputeAllCommandParser))
        {
            items.Add(new CompletionItem($"${Localizable.Strings.FieldValue}", new CommonImageSourceProvider(CommonImageKind.Variable)));
        }
        else
        {
            // A null interpreter or context leaves the list empty. Entries with no Meta are
            // skipped before either test below.
            Interpreter?.Context?
                .OfType<NetContextEntry>()
                .Where(entry => entry.Meta != null)
                .ForEach(entry =>
                {
                    // One entry can pass both tests and contribute both a folder item and its
                    // members.
                    if (entry.ObjectName == Localizable.Strings.Variables)
                    {
                        items.Add(new CompletionItem(entry.ObjectName, new CommonImageSourceProvider(CommonImageKind.Folder)));
                    }
                    if (entry.IsDefault)
                    {
                        items.AddRange(AddMembers(entry.Meta));
                    }
                });
        }
        return items;
    }
}
