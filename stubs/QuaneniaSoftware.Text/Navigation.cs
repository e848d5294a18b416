// Stand-in for the outside QuaneniaSoftware text suite (navigable symbols, built-in classification types, code block
// finding, web colours), written from the calls the Python add-on (060) makes; not the vendor's code.
// The suite's editor types (IContentProvider, IHighlightingStyleRegistry) sit in the SyntaxEditor stand-in, which
// references this one, so members that hold them are typed object here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt
{
    public interface INavigableRequestContext { string Key { get; } }

    public static class NavigableRequestContexts
    {
        sealed class Context : INavigableRequestContext { public Context(string key) { Key = key; } public string Key { get; } public override string ToString() => Key; }
        public static readonly INavigableRequestContext NavigableSymbolSelector = new Context(nameof(NavigableSymbolSelector));
    }

    public interface INavigableSymbol
    {
        object ContentProvider { get; }
        int HierarchyLevel { get; }
        TextSnapshotRange SnapshotRange { get; }
    }

    public interface INavigableSymbolSet : IEnumerable<INavigableSymbol>
    {
        int Count { get; }
    }

    public interface INavigableSymbolProvider
    {
        INavigableSymbolSet GetSymbols(INavigableRequestContext context, TextSnapshotOffset snapshotOffset, INavigableSymbol parentSymbol);
    }
}

namespace QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
    public class NavigableSymbol : INavigableSymbol
    {
        public object ContentProvider { get; set; }
        public int HierarchyLevel { get; set; }
        public TextSnapshotRange SnapshotRange { get; set; }
    }

    public class NavigableSymbolSet : INavigableSymbolSet
    {
        readonly List<INavigableSymbol> symbols;
        public NavigableSymbolSet(IEnumerable<INavigableSymbol> symbols) { this.symbols = symbols?.Where(s => s != null).ToList() ?? new List<INavigableSymbol>(); }
        public int Count => symbols.Count;
        public IEnumerator<INavigableSymbol> GetEnumerator() => symbols.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace QuaneniaSoftware.Text.Implementation
{
    /// <summary>The suite's built-in classification types; the registry given is kept for the caller.</summary>
    public class BuiltInClassificationTypeProvider
    {
        public BuiltInClassificationTypeProvider() : this(null) { }
        public BuiltInClassificationTypeProvider(object registry) { Registry = registry; }
        public object Registry { get; }
        public IClassificationType Comment => ClassificationTypes.Comment;
        public IClassificationType Identifier => ClassificationTypes.Identifier;
        public IClassificationType Keyword => ClassificationTypes.Keyword;
        public IClassificationType Number => ClassificationTypes.Number;
        public IClassificationType Operator => ClassificationTypes.Operator;
        public IClassificationType Punctuation => ClassificationTypes.Punctuation;
        public IClassificationType String => ClassificationTypes.String;
    }
}

namespace QuaneniaSoftware.Text.Analysis.Implementation
{
    /// <summary>Finds code blocks from the AST nodes of LL parse data; <see cref="Filter"/> says which nodes count as blocks.</summary>
    public class LLParseDataCodeBlockFinder
    {
        public Func<IAstNode, bool> Filter { get; set; }
    }
}

namespace QuaneniaSoftware.Internal
{
    public static class ColorExtensions
    {
        /// <summary>The colour as an HTML colour, #RRGGBB.</summary>
        public static string ToWebColor(this System.Windows.Media.Color color) => $"#{color.R:X2}{color.G:X2}{color.B:X2}";
    }
}
