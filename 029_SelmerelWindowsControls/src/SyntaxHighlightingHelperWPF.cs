/*
 * Colours editor tokens. The constructor registers a tagger provider for
 * CustomClassificationTagger on the document's language. Each update clears that tagger and adds
 * one classification tag per token text range, with the classification type chosen from the
 * token's style. The tagger also registers a highlighting style for each classification type in
 * the ambient registry. It picks light or dark colours from the IDE colour scheme and re-registers
 * them whenever the theme changes.
 */
using System.Windows.Media;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation;
using QuaneniaSoftware.Windows.Themes;

using Selmerel.IDE;
using Selmerel.IDE.WPF;
using Selmerel.Parser;
using Selmerel.RulesEngine;

using EditorTextRange = Selmerel.RulesEngine.EditorTextRange;
using IdeForm = Selmerel.IDE.WPF.IdeForm;

namespace Selmerel.WindowsControls;

public class SyntaxHighlightingHelperWPF : EditorHelperWPF
{
    /// <summary>
    /// Names of the custom classification types. TokenStyles and both style tables build their
    /// types from these same constants.
    /// </summary>
    protected const string Enclosures = "Enclosures";
    protected const string Operators = "Operators";
    protected const string Functions = "HasFunctions";
    protected const string InvalidOrUnexpected = "InvalidOrUnexpected";

    public SyntaxHighlightingHelperWPF(LanguageEditorManagerWPF manager) :
        base(manager)
    {
        // Runs from the base constructor path. An override executes before a derived constructor's
        // body, so it cannot rely on fields set there.
        RegisterTaggers();
    }

    protected virtual void RegisterTaggers()
    {
        Editor.Document.Language
            .RegisterService(new CodeDocumentTaggerProvider<CustomClassificationTagger>(typeof(CustomClassificationTagger)));
    }

    /// <summary>
    /// Turns a token's offsets into a range on the active view's current snapshot. That range is
    /// then converted into a version range with ExpandBothEdges tracking, so the tag follows later
    /// edits at its edges.
    /// </summary>
    private ITextVersionRange GetTokenHighlightingRange(EditorTextRange range)
    {
        var start = range.StartOffset;
        var end = range.EndOffset;

        var snapshot = Editor.ActiveView.CurrentSnapshot;

        new TextRange(start, end);

        var textSnapshotRange = new TextSnapshotRange(snapshot, start, end);
        return textSnapshotRange.ToVersionRange(TextRangeTrackingModes.ExpandBothEdges);
    }

    public void ClearTagger()
    {
        GetClassificationTagger()?.Clear();
    }

    public void UpdateSpanIndicators(EditorTokenList tokens)
    {
        // Existing tags are cleared first, so each update replaces all highlighting instead of
        // adding to it.
        ClearTagger();

        var tagger = GetClassificationTagger();
        // No tagger is found among the document properties until the provider has created one.
        // Until then nothing is tagged.
        if (tagger == null)
        {
            return;
        }

        // All adds for the token list go into one batch, which ends when the using block disposes
        // it.
        using (tagger.CreateBatch())
        {
            foreach (var token in tokens)
            {
                var range = GetTokenHighlightingRange(token.TextRange);
                var tag = new ClassificationTag(GetClassificationType(token));

                tagger.Add(new TagVersionRange<IClassificationTag>(range, tag));
            }
        }
    }

    private CustomClassificationTagger? GetClassificationTagger()
    {
        var propertyDictionary = Editor.Document.Properties;

        // Scans every property value and returns the first one that is a
        // CustomClassificationTagger. The keys themselves are not checked.
        foreach (var key in propertyDictionary.Keys)
        {
            if (propertyDictionary[key] is not CustomClassificationTagger tagger)
            {
                continue;
            }

            return tagger;
        }

        return null;
    }

    private static IClassificationType GetClassificationType(LexerToken token)
    {
        return TokenStyles.GetValue(token.EditorInfo.Style);
    }

    /// <summary>
    /// The InvalidOrUnexpected style has a classification type but no entry in either style table, so it
    /// gets no custom colour.
    /// </summary>
    private static class TokenStyles
    {
        private static readonly Dictionary<TokenStyle, IClassificationType> Definitions = new()
        {
            { TokenStyle.Identifier, ClassificationTypes.Identifier },
            { TokenStyle.Comment, ClassificationTypes.Comment },
            { TokenStyle.StringLiteral, ClassificationTypes.String },
            { TokenStyle.Number, ClassificationTypes.Number },
            { TokenStyle.ReservedWord, ClassificationTypes.Keyword },
            { TokenStyle.Enclosures, new ClassificationType(Enclosures) },
            { TokenStyle.Operator, new ClassificationType(Operators) },
            { TokenStyle.Function, new ClassificationType(Functions) },
            { TokenStyle.InvalidOrUnexpected, new ClassificationType(InvalidOrUnexpected) }
        };

        public static IClassificationType? GetValue(TokenStyle tokenStyle)
        {
            // Returns null for any style that has no entry in Definitions.
            return !Definitions.TryGetValue(tokenStyle, out var classificationType) ? null : classificationType;
        }
    }

    /// <summary>
    /// Collection tagger for classification tags. On creation and on each theme change, it swaps
    /// the ambient registry's highlighting styles for the set that matches the current colour
    /// scheme.
    /// </summary>
    internal class CustomClassificationTagger : CollectionTagger<IClassificationTag>
    {
        private const string Highlighter = "Syntax Highlighter";

        /// <summary>
        /// The set registered most recently. It is kept so the same keys can be unregistered before
        /// a new set is registered. It is null until the first SetCustomTags call.
        /// </summary>
        private Dictionary<IClassificationType, HighlightingStyle>? CustomTags;

        /// <summary>
        /// Light colour set. It is virtual so a subclass can change the colours. Every call builds
        /// new ClassificationType objects for the custom types.
        /// </summary>
        protected virtual Dictionary<IClassificationType, HighlightingStyle> GetLightCustomTags()
        {
            return new Dictionary<IClassificationType, HighlightingStyle>
            {
                {
                    ClassificationTypes.Identifier, new HighlightingStyle(Colors.DarkCyan)
                },
                {
                    ClassificationTypes.Comment, new HighlightingStyle(Colors.DarkGray)
                },
                {
                    ClassificationTypes.Number, new HighlightingStyle(Colors.Purple)
                    {
                        Bold = true
                    }
                },
                {
                    ClassificationTypes.Keyword, new HighlightingStyle(Colors.MidnightBlue)
                },
                {
                    ClassificationTypes.String, new HighlightingStyle(Colors.Red)
                },
                {
                    new ClassificationType(Enclosures), new HighlightingStyle(Colors.DarkSlateGray)
                },
                {
                    new ClassificationType(Operators), new HighlightingStyle(Colors.Black)
                    {
                        Bold = true
                    }
                },
                {
                    new ClassificationType(Functions), new HighlightingStyle(Colors.DarkBlue)
                    {
                        Bold = true
                    }
                }
            };
        }


        /// <summary>
        /// Dark colour set, used for every scheme other than LightMode. It holds the same
        /// classification types as the light set.
        /// </summary>
        protected virtual Dictionary<IClassificationType, HighlightingStyle> GetDarkCustomTags()
        {
            return new Dictionary<IClassificationType, HighlightingStyle>
            {
                {
                    ClassificationTypes.Identifier, new HighlightingStyle(Colors.Aqua)
                },
                {
                    ClassificationTypes.Comment, new HighlightingStyle(Colors.LightGray)
                },
                {
                    ClassificationTypes.Number, new HighlightingStyle(Colors.MediumVioletRed)
                    {
                        Bold = true
                    }
                },
                {
                    ClassificationTypes.Keyword, new HighlightingStyle(Colors.White)
                },
                {
                    ClassificationTypes.String, new HighlightingStyle(Colors.OrangeRed)
                },
                {
                    new ClassificationType(Enclosures), new HighlightingStyle(Colors.LightGray)
                },
                {
                    new ClassificationType(Operators), new HighlightingStyle(Colors.LightGray)
                    {
                        Bold = true
                    }
                },
                {
                    new ClassificationType(Functions), new HighlightingStyle(Colors.DodgerBlue)
                    {
                        Bold = true
                    }
                }
            };
        }

        public CustomClassificationTagger(ICodeDocument document) :
            base(Highlighter, null, document, true)
        {
            // Each instance subscribes here and unsubscribes when it is closed.
            ThemeManager.CurrentThemeChanged += ThemeManager_CurrentThemeChanged;
            // Styles are registered at construction, so colours apply before any theme change
            // occurs.
            SetCustomTags();
        }

        protected override void OnClosed()
        {
            // The event is static. Unsubscribing on close stops it from holding this tagger and
            // re-registering styles after the document closes.
            ThemeManager.CurrentThemeChanged -= ThemeManager_CurrentThemeChanged;
            base.OnClosed();
        }

        private void SetCustomTags()
        {
            // The previous set is removed first, so no style from the old theme remains after a
            // switch.
            UnregisterCustomTags();

            // Any scheme other than LightMode takes the dark set.
            var isLightTheme = IdeForm.VisualColorSchemaType == VisualThemes.LightMode;
            CustomTags = isLightTheme ? GetLightCustomTags() : GetDarkCustomTags();
            
            RegisterCustomTags();
        }

        private void RegisterCustomTags()
        {
            foreach (var entry in CustomTags)
            {
                // Registers into the shared registry instance, so these styles apply to every view
                // that uses these classification types.
                AmbientHighlightingStyleRegistry.Instance.Register(entry.Key, entry.Value, true);
            }
        }

        private void UnregisterCustomTags()
        {
            // Null before the first registration, when there is nothing to remove.
            if (CustomTags == null)
            {
                return;
            }

            foreach (var entry in CustomTags)
            {
                AmbientHighlightingStyleRegistry.Instance.Unregister(entry.Key);
            }
        }

        private void ThemeManager_CurrentThemeChanged(object sender, EventArgs e)
        {
            // Rebuilds the set for the new scheme and replaces the registered styles.
            SetCustomTags();
        }
    }
}
