// Stand-in for QuaneniaSoftware.Text (AST nodes, token tagging and language event sinks), written from the calls this product makes; not the vendor's code.
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text
{
    public interface ICodeDocumentLifecycleEventSink
    {
        void NotifyDocumentAttached(ICodeDocument document);
        void NotifyDocumentDetached(ICodeDocument document);
    }

    public interface ICodeDocumentPropertyChangeEventSink
    {
        void NotifyFileNameChanged(ICodeDocument document, StringPropertyChangedEventArgs e);
        void NotifyParseDataChanged(ICodeDocument document, ParseDataPropertyChangedEventArgs e);
    }

    public interface IExampleTextProvider { string ExampleText { get; } }
}

namespace QuaneniaSoftware.Text.Parsing
{
    public interface IAstNode
    {
        int Id { get; }
        string Value { get; }
        IAstNode Parent { get; set; }
        IAstNode Root { get; }
        IList<IAstNode> Children { get; }
        bool HasChildren { get; }
        int? StartOffset { get; set; }
        int? EndOffset { get; set; }
        int Length { get; }
        bool ContainsOffset(int offset);
        IAstNode FindDescendantNode(int offset);
    }

    public interface IAstNodeMatchCollection : IList<IAstNodeMatch>
    {
        int StartOffset { get; }
        int EndOffset { get; }
    }

    public interface ICompilationUnit : IAstNode
    {
        bool HasErrors { get; set; }
        string SourceKey { get; set; }
    }
}

namespace QuaneniaSoftware.Text.Parsing.Implementation
{
    public abstract class AstNodeBase : IAstNode
    {
        public abstract int Id { get; }
        public virtual string Value { get; set; }
        public IAstNode Parent { get; set; }
        public IAstNode Root { get { IAstNode node = this; while (node.Parent != null) node = node.Parent; return node; } }
        public virtual IList<IAstNode> Children
        {
            get { var list = new List<IAstNode>(); var e = GetChildrenEnumerator(); if (e != null) while (e.MoveNext()) if (e.Current != null) list.Add(e.Current); return list; }
        }
        public bool HasChildren => Children.Any();
        public int? StartOffset { get; set; }
        public int? EndOffset { get; set; }
        public int Length => StartOffset.HasValue && EndOffset.HasValue ? EndOffset.Value - StartOffset.Value : 0;
        public bool ContainsOffset(int offset) => StartOffset <= offset && offset < EndOffset;
        public IAstNode FindDescendantNode(int offset)
        {
            foreach (var child in Children)
                if (child.ContainsOffset(offset)) return child.FindDescendantNode(offset) ?? child;
            return null;
        }
        protected virtual IEnumerator<IAstNode> GetChildrenEnumerator() { yield break; }
        public override string ToString() => GetType().Name + (StartOffset.HasValue ? $"[{StartOffset}-{EndOffset}]" : "");
    }
}

namespace QuaneniaSoftware.Text.Lexing.Implementation
{
    public abstract class IdProviderBase
    {
        public abstract int MinId { get; }
        public abstract int MaxId { get; }
        public abstract bool ContainsId(int id);
        public abstract string GetDescription(int id);
        public abstract string GetKey(int id);
    }
    public abstract class TokenIdProviderBase : IdProviderBase { }
    public abstract class LexicalStateIdProviderBase : IdProviderBase { }
}

namespace QuaneniaSoftware.Text.Tagging
{
    public interface ITokenTag : IClassificationTag { IToken Token { get; } }
}

namespace QuaneniaSoftware.Text.Tagging.Implementation
{
    public class TokenTag : ITokenTag
    {
        public TokenTag(IToken token, IClassificationType classificationType) { Token = token; ClassificationType = classificationType; }
        public IToken Token { get; }
        public IClassificationType ClassificationType { get; }
    }

    public class TokenTagger : TaggerBase<ITokenTag>
    {
        public TokenTagger(ICodeDocument document) : base("Token", null, document) { }
        public virtual IClassificationType ClassifyToken(IToken token) => null;
        public override IEnumerable<TagSnapshotRange<ITokenTag>> GetTags(IEnumerable<TextSnapshotRange> snapshotRanges, object parameter)
        {
            foreach (var range in snapshotRanges ?? Enumerable.Empty<TextSnapshotRange>())
            {
                foreach (var token in TokenList.Lex(range.Snapshot).Where(t => t.EndOffset > range.StartOffset && t.StartOffset < range.EndOffset))
                    yield return new TagSnapshotRange<ITokenTag>(new TextSnapshotRange(range.Snapshot, token.TextRange), new TokenTag(token, ClassifyToken(token)));
            }
        }
    }

    public abstract class TaggerProviderBase<T> where T : class
    {
        protected TaggerProviderBase() { }
        public IEnumerable<Type> TagTypes => typeof(T).GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ITagger<>)).Select(i => i.GetGenericArguments()[0]);
        public object GetTagger(ICodeDocument document) => GetTaggerObject(document);
        protected virtual object GetTaggerObject(ICodeDocument document) =>
            GetType().GetMethods().FirstOrDefault(m => m.Name == "GetTagger" && m.IsGenericMethodDefinition)?.MakeGenericMethod(TagTypes.FirstOrDefault() ?? typeof(ITag)).Invoke(this, new object[] { document });
    }
}

namespace QuaneniaSoftware.Text.Languages.Python
{
    public interface IPythonClassificationTypeProvider
    {
        IClassificationType Comment { get; }
        IClassificationType Identifier { get; }
        IClassificationType Keyword { get; }
        IClassificationType Number { get; }
        IClassificationType Operator { get; }
        IClassificationType Punctuation { get; }
        IClassificationType PythonSystemIdentifier { get; }
        IClassificationType String { get; }
    }
}
