// Stand-in for the QuaneniaSoftware text suite's LL parser framework (grammar, non-terminals, tree construction,
// parser state, parse request dispatch), which no registry serves. Written from the calls the Python add-on (076)
// makes, with only the members it uses; not the vendor's code. It is a plain stand-in, not a parsing engine:
// a grammar is a container of non-terminals and tree-construction nodes, and the parser sets up the language's
// token reader and parser state and yields parse data with no AST and with the errors reported.
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Text.Parsing
{
    public interface IAstNodeMatch
    {
        string Label { get; }
        IAstNode Node { get; }
    }

    public interface IParseRequestDispatcher
    {
        void QueueRequest(IParseRequest request);
    }

    public static class AmbientParseRequestDispatcherProvider
    {
        public static IParseRequestDispatcher Dispatcher { get; set; }
    }
}

namespace QuaneniaSoftware.Text.Parsing.Implementation
{
    public class AstNodeMatch : IAstNodeMatch
    {
        public AstNodeMatch(string label, IAstNode node) { Label = label; Node = node; }
        public string Label { get; }
        public IAstNode Node { get; }
    }

    public class AstNodeMatchCollection : List<IAstNodeMatch>, IAstNodeMatchCollection
    {
        public int StartOffset { get; set; }
        public int EndOffset { get; set; }
    }

    // A node with no type of its own: an id of 0, a value and a list of children.
    public class DefaultAstNode : AstNodeBase
    {
        private readonly List<IAstNode> children = new List<IAstNode>();
        public override int Id => 0;
        public override IList<IAstNode> Children => children;
        protected override IEnumerator<IAstNode> GetChildrenEnumerator() => children.GetEnumerator();
    }
}

namespace QuaneniaSoftware.Text.Parsing.LLParser
{
    public interface IParserErrorResult { bool Continue { get; } }

    public static class ParserErrorResults
    {
        private sealed class Result : IParserErrorResult
        {
            public Result(bool @continue) { Continue = @continue; }
            public bool Continue { get; }
        }

        public static readonly IParserErrorResult Continue = new Result(true);
    }

    public interface IAstNodeBuilder
    {
        IAstNodeMatchCollection Matches { get; }
    }

    public interface ITreeConstructionNode
    {
        IAstNode CreateNode(IAstNodeMatchCollection matches);
    }

    public interface ILLParser : IParser
    {
        Grammar Grammar { get; }
    }

    public interface IParserState
    {
        IAstNodeBuilder AstNodeBuilder { get; }
        ILLParser Parser { get; }
        ITextSnapshot Snapshot { get; }
        ITokenReader TokenReader { get; }
        int[] UntargetableParseErrorTokenIds { get; set; }
        IList<IParseError> Errors { get; }
        void ReportError(IParseError error);
    }
}

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation
{
    public class NonTerminal : IKeyedObject
    {
        public NonTerminal(string key) { Key = key; }
        public string Key { get; }
        // The token ids that can start a match; the stand-in holds no productions.
        public ISet<int> FirstSet { get; } = new HashSet<int>();
        public bool CanMatch(IParserState state)
        {
            var token = state?.TokenReader?.LookAheadToken;
            return token != null && FirstSet.Contains(token.Id);
        }
        public override string ToString() => Key;
    }

    public class NonTerminalCollection : Dictionary<string, NonTerminal>
    {
        public void Add(NonTerminal nonTerminal) => this[nonTerminal.Key] = nonTerminal;
    }

    public class Grammar : IKeyedObject
    {
        public Grammar() : this(null) { }
        public Grammar(string key) { Key = key; }
        public string Key { get; }
        public NonTerminalCollection NonTerminals { get; } = new NonTerminalCollection();
        public NonTerminal Root { get; set; }
    }

    public abstract class TreeConstructionNodeBase : ITreeConstructionNode
    {
        public abstract IAstNode CreateNode(IAstNodeMatchCollection matches);
    }

    public abstract class ParentTreeConstructionNodeBase : TreeConstructionNodeBase
    {
        public IList<ITreeConstructionNode> Children { get; } = new List<ITreeConstructionNode>();
    }

    public class ParserState : IParserState, IAstNodeBuilder
    {
        public ParserState(ILLParser parser, ITokenReader tokenReader, ITextSnapshot snapshot)
        {
            Parser = parser; TokenReader = tokenReader; Snapshot = snapshot;
        }
        public IAstNodeBuilder AstNodeBuilder => this;
        public IAstNodeMatchCollection Matches { get; } = new Parsing.Implementation.AstNodeMatchCollection();
        public ILLParser Parser { get; }
        public ITextSnapshot Snapshot { get; }
        public ITokenReader TokenReader { get; }
        public int[] UntargetableParseErrorTokenIds { get; set; }
        public IList<IParseError> Errors { get; } = new List<IParseError>();
        public void ReportError(IParseError error) { if (error != null) Errors.Add(error); }
    }

    public abstract class LLParserBase : ILLParser
    {
        protected LLParserBase(Grammar grammar) { Grammar = grammar; }
        public Grammar Grammar { get; }
        public string Key => Grammar?.Key;

        public abstract ITokenReader CreateTokenReader(ITextBufferReader reader);

        public virtual IParseData Parse(IParseRequest request)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            var state = new ParserState(this, CreateTokenReader(request.TextBufferReader), request.Snapshot);
            InitializeParserState(state, request);
            // No productions: no AST is built.
            return CreateParseData(request, state);
        }

        protected virtual void InitializeParserState(IParserState state, IParseRequest request) { }

        protected virtual IParseData CreateParseData(IParseRequest request, IParserState state)
        {
            var data = new LLParseData();
            InitializeParseData(data, state);
            return data;
        }

        protected void InitializeParseData(LLParseData parseData, IParserState state)
        {
            if (parseData == null || state == null) return;
            parseData.Snapshot = state.Snapshot;
            parseData.Errors = state.Errors.ToList();
        }
    }
}
