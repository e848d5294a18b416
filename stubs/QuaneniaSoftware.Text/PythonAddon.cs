// Stand-in for the public API of the QuaneniaSoftware suite's Python language add-on (no registry serves it):
// interfaces, enums and the AST root that the add-on's implementation parts (060/076) and the designer (029)
// call, written from those callers only, with the members they use; not the vendor's code.
using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Resolution;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal
{
    // The add-on's strings stay hidden: nothing is decoded, the id comes back as text.
    public static class CryptoHelper
    {
        public static string DecodeResourceString(int id) => id.ToString();
    }

    public static class StringTable
    {
        public static string I4y(int id) => id.ToString();
    }

    // The header of a cached package file: the package path and the hash of the folder listing it was built from.
    public class PackageHeader
    {
        public virtual string Path { get; set; }
        public virtual int GetListingHash() => 0;
    }
}

namespace QuaneniaSoftware.Text.Languages.Python
{
    public enum PythonDocstringDisplayMode { None, SummaryFromFirstBlankLine }
    public enum PythonContextKind { Standard, Implicit, Self, SelfAndSiblings, ContainingInvocation }

    public interface IPythonParseData : IParseData
    {
        IAstNode Ast { get; }
        ITextSnapshot Snapshot { get; }
    }

    public interface IPythonContextLocation
    {
        bool IsAllowed(IResolverResult result);
    }

    public interface IPythonContext
    {
        int? ArgumentIndex { get; }
        TextSnapshotOffset? ArgumentListSnapshotOffset { get; }
        TextSnapshotOffset? ArgumentSnapshotOffset { get; }
        IAstNode ContainingAstNode { get; }
        TextSnapshotRange? InitializationSnapshotRange { get; }
        PythonContextKind Kind { get; }
        IPythonContextLocation Location { get; }
        IProject Project { get; }
        IResolverResultSet Resolve();
        TextSnapshotOffset SnapshotOffset { get; }
        IAstNode TargetExpression { get; }
        TextSnapshotOffset? TargetSnapshotOffset { get; }
    }
}

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
    // The AST root; no part holds it. Its id is the one 060 names (CompilationUnitNodeId = 14000).
    // Statements are held as IAstNode here, since the statement classes live in the add-on's own part.
    public class CompilationUnit : QuaneniaSoftware.Text.Parsing.Implementation.AstNodeBase, ICompilationUnit
    {
        private readonly List<IAstNode> statements = new List<IAstNode>();
        public override int Id => 14000;
        public bool HasErrors { get; set; }
        public string SourceKey { get; set; }
        public IList<IAstNode> Statements => statements;
        public bool HasStatements => statements.Count > 0;
        protected override IEnumerator<IAstNode> GetChildrenEnumerator() => statements.GetEnumerator();
    }
}

namespace QuaneniaSoftware.Text.Languages.Python.Reflection
{
    public interface IReflectionDefinition { string Name { get; } }

    public interface IModuleReference
    {
        bool IsBuiltin { get; }
        string Name { get; }
        string PackagePath { get; }
        string Path { get; }
    }

    public interface IPackageReference
    {
        string Name { get; }
        string Path { get; }
    }

    public interface ITypeReference
    {
        IModuleReference DeclaringModule { get; }
        string Name { get; }
    }

    public interface IAliasedText
    {
        string Alias { get; }
        string Text { get; }
    }

    public interface IImportDefinition
    {
        IAliasedTextCollection MergedNames { get; }
        IAliasedText Source { get; }
    }

    public interface IAliasedTextCollection : IObservableCollection<IAliasedText> { }
    public interface IImportDefinitionCollection : IObservableCollection<IImportDefinition> { }
    public interface IPackageReferenceCollection : IObservableCollection<IPackageReference> { }
    public interface IFieldDefinitionCollection : IObservableCollection<IFieldDefinition> { IFieldDefinition this[string name] { get; } }
    public interface IFunctionDefinitionCollection : IObservableCollection<IFunctionDefinition> { IFunctionDefinition this[string fullyQualifiedName] { get; } }
    public interface IModuleDefinitionCollection : IObservableCollection<IModuleDefinition> { IModuleDefinition this[string fullyQualifiedName] { get; } }
    public interface IParameterDefinitionCollection : IObservableCollection<IParameterDefinition> { IParameterDefinition this[string name] { get; } }
    public interface ITypeDefinitionCollection : IObservableCollection<ITypeDefinition> { ITypeDefinition this[string name] { get; } }
    public interface ITypeReferenceCollection : IObservableCollection<ITypeReference> { ITypeReference this[string name] { get; } }
    public interface IVariableDefinitionCollection : IObservableCollection<IVariableDefinition> { IVariableDefinition this[string type] { get; } }

    public interface ITypeDefinition : ITypeReference, IReflectionDefinition
    {
        new string Name { get; }
        ITypeReferenceCollection BaseTypes { get; }
        string Docstring { get; }
        IFieldDefinitionCollection Fields { get; }
        bool IsPublic { get; }
        IFunctionDefinitionCollection Methods { get; }
        ITypeDefinitionCollection NestedTypes { get; }
        TextRange TextRange { get; }
    }

    public interface IFunctionDefinition : IReflectionDefinition
    {
        IModuleReference DeclaringModule { get; }
        ITypeDefinition DeclaringType { get; }
        string Docstring { get; }
        bool IsClassMethod { get; }
        bool IsMethod { get; }
        bool IsPublic { get; }
        bool IsStaticMethod { get; }
        string Name { get; }
        IParameterDefinitionCollection Parameters { get; }
        ITypeDefinition ReturnType { get; }
        TextRange ReturnTypeExpressionTextRange { get; }
        TextRange TextRange { get; }
    }

    public interface IParameterDefinition : IReflectionDefinition
    {
        bool IsDictionary { get; }
        bool IsOptional { get; }
        bool IsTuple { get; }
        string Name { get; }
        ITypeDefinition Type { get; }
        TextRange TypeExpressionTextRange { get; }
    }

    public interface IFieldDefinition : IReflectionDefinition
    {
        IModuleReference DeclaringModule { get; }
        ITypeDefinition DeclaringType { get; }
        string Docstring { get; }
        bool IsPublic { get; }
        bool IsStatic { get; }
        string Name { get; }
        ITypeDefinition Type { get; }
        TextRange TypeExpressionTextRange { get; }
    }

    public interface IVariableDefinition : IReflectionDefinition
    {
        IModuleReference DeclaringModule { get; }
        bool IsConstant { get; }
        bool IsPublic { get; }
        string Name { get; }
        ITypeDefinition Type { get; }
        TextRange TypeExpressionTextRange { get; }
    }

    public interface IModuleDefinition : IModuleReference, IKeyedObject
    {
        IEnumerable<string> ExternalPublicNameReferences { get; }
        DateTime? FileLastModifiedDateTime { get; set; }
        long? FileSize { get; set; }
        IFunctionDefinitionCollection Functions { get; }
        IImportDefinitionCollection Imports { get; }
        IEnumerable<string> PublicNames { get; }
        ITypeDefinitionCollection Types { get; }
        IVariableDefinitionCollection Variables { get; }
    }

    public interface IPackageDefinition : IPackageReference
    {
        string Path { get; }
        IPackageReferenceCollection ChildPackages { get; }
        IModuleDefinitionCollection Modules { get; }
    }

    public interface IPackageRepository
    {
        IPackageDefinition GetPackageDefinition(string path);
        void QueuePackageCacheUpdate(string path, bool isRootPath, bool recurse);
    }

    public interface IActiveModuleCollection : IKeyedObservableCollection<IModuleDefinition>
    {
        IModuleDefinition Add(string name, QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.CompilationUnit compilationUnit);
    }

    public interface IProject
    {
        IActiveModuleCollection ActiveModules { get; }
        IResolver Resolver { get; }
        IList<string> SearchPaths { get; }
    }
}

namespace QuaneniaSoftware.Text.Languages.Python.Resolution
{
    public enum ResolverResultKind { Field, Function, Module, Package, Parameter, Type, Variable }

    public interface IResolverResult
    {
        IResolverResult Clone(string name);
        ResolverResultKind Kind { get; }
        string Name { get; }
        ITypeDefinition Type { get; }
        bool TypeIsInstance { get; }
    }

    public interface IFieldResolverResult : IResolverResult { IFieldDefinition Field { get; } }
    public interface IFunctionResolverResult : IResolverResult { IFunctionDefinition Function { get; } QuaneniaSoftware.Internal.FunctionReferenceKind ReferenceKind { get; } }
    public interface IParameterResolverResult : IResolverResult { IParameterDefinition Parameter { get; } }
    public interface ITypeResolverResult : IResolverResult { }
    public interface IVariableResolverResult : IResolverResult { IVariableDefinition Variable { get; } }

    public interface IModuleResolverResult : IResolverResult
    {
        bool FilterByPublicNames { get; }
        bool IsWithinImportStatement { get; }
        IModuleReference Module { get; }
    }

    public interface IPackageResolverResult : IResolverResult
    {
        bool FilterByPublicNames { get; }
        bool IsWithinImportStatement { get; }
        IPackageReference Package { get; }
    }

    public interface IResolverResultCollection : IList<IResolverResult> { }

    public interface IResolverResultSet
    {
        IResolverResultCollection Results { get; }
    }

    public interface IResolverRequest
    {
        IPythonContext Context { get; }
        string SourceModulePath { get; }
    }

    public interface IResolver
    {
        IModuleDefinition LoadAndResolveModule(string modulePath, QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.CompilationUnit compilationUnit, bool isEnabled);
        IProject Project { get; }
        IResolverResultSet Resolve(IResolverRequest request);
    }
}

namespace QuaneniaSoftware.Text.Languages.Python.Ast
{
    public enum OperatorKind
    {
        None, Addition, BitwiseAnd, BitwiseOr, ConditionalAnd, ConditionalOr, Division, ExclusiveOr, FloorDivision,
        GreaterThan, GreaterThanOrEqual, In, LeftShift, LessThan, LessThanOrEqual, MatrixMultiplication, Modulus,
        Multiplication, Negation, NotIn, OnesComplement, Power, ReferenceEquality, ReferenceInequality, RightShift,
        Subtraction, ValueEquality, ValueInequality
    }

    public enum ArgumentKind { }

    public enum LiteralExpressionKind
    {
        AnsiStringLiteral, BinaryInteger, ByteStringLiteral, Bytes, ConcatenatedString, DecimalInteger,
        DoubleQuoteLongString, DoubleQuoteString, FormattedStringLiteral, HexadecimalInteger, Imaginary,
        ImplicitStringLiteral, OctalInteger, Real, SingleQuoteLongString, SingleQuoteString, StringLiteral,
        TripleQuotedStringLiteral, UnicodeStringLiteral, Url, VerbatimStringLiteral, VerbatimTripleQuotedStringLiteral
    }

    public enum ParameterKind { Normal, Array, Dictionary, Reference, Tuple }
}

namespace QuaneniaSoftware.Text.Languages.Python
{
    public enum PythonGrammarRootNonTerminal { CompilationUnit }

    public interface IPythonGrammarOptions
    {
        PythonGrammarRootNonTerminal RootNonTerminal { get; }
    }
}

// Namespaces the add-on's files import; the types they hold are not called.
namespace QuaneniaSoftware.Text.Languages.Python.Lexing { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.Text.Languages.Python.Lexing.Implementation { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.Text.Languages.Python.ASTNodes { internal static class NamespaceMarker { } }
namespace QuaneniaSoftware.Text.Ast { internal static class NamespaceMarker { } }

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation
{
    public class LLParseData : IParseData, IParseErrorProvider
    {
        public IAstNode Ast { get; set; }
        public ITextSnapshot Snapshot { get; set; }
        public IEnumerable<IParseError> Errors { get; set; } = new List<IParseError>();
    }
}

namespace QuaneniaSoftware.Internal
{
    public enum DirectoryKind { None, Standard, Namespace }
    public enum FunctionReferenceKind { FunctionInvocation, FunctionReference, MethodInvocation, MethodReference, DynamicMethod }
    public enum ParameterKind2 { Normal, Constant, Dictionary, Optional, PositionalOrKeyword, Tuple, VariadicKeyword, VariadicPositional }
}

namespace QuaneniaSoftware.Products.Text.Addons.Python
{
    public enum SRName
    {
        IntelliPromptCompletionFilterButtonClasses, IntelliPromptCompletionFilterButtonClassesToolTip,
        IntelliPromptCompletionFilterButtonFunctions, IntelliPromptCompletionFilterButtonFunctionsToolTip,
        IntelliPromptCompletionFilterButtonKeywords, IntelliPromptCompletionFilterButtonKeywordsToolTip,
        IntelliPromptCompletionFilterButtonModules, IntelliPromptCompletionFilterButtonModulesToolTip,
        IntelliPromptCompletionFilterButtonPackages, IntelliPromptCompletionFilterButtonPackagesToolTip,
        IntelliPromptCompletionFilterButtonVariables, IntelliPromptCompletionFilterButtonVariablesToolTip,
        IntelliPromptCompletionFilterTabAll, IntelliPromptCompletionFilterTabAllText,
        IntelliPromptCompletionFilterTabPublic, IntelliPromptCompletionFilterTabPublicText,
        IntelliPromptPopupContentConstantPrefix, IntelliPromptPopupContentParameterPrefix,
        IntelliPromptPopupContentVariablePrefix, ParseErrorMissingClosingQuote, ParseErrorMissingMethodParameter
    }
}
