/*
 * Parses, type checks and compiles rule expressions against declared context objects and a
 * filtered function list. Every build entry point clears the shared Paths list, parses the text
 * through LangProcessor and runs TypeChecker on the tree. Return types, dependencies, relative
 * paths and Generate2 all build on that typed tree; Generate2 also rewrites paths relative to the
 * default context before CodeGenerator2 turns the tree into a Func. Text rewrites such as Rename
 * and MapPathToPrefix only parse and return regenerated text. Because Paths is cleared on each
 * build, path indexes from one build are not valid after the next.
 */
using System;
using System.Linq;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.Parsers.Aql;

namespace Selmerel.RulesEngine
{
    public class InterpreterOptions
    {
        public bool AllowChildrenInPaths { get; set; }
        public IMetaObject Anchor;
    }

    [DebuggerDisplay("{GetType().Name} {ContextString}")]
    public class NetInterpreter : RuntimeInterpreter, IInterpreter, IRuntimeInterpreter
    {
        /// <summary>
        /// Object paths collected during a build; the index GetPathIndex hands out for a path is
        /// its position here.
        /// </summary>
        public readonly List<ObjectPath> Paths = new List<ObjectPath>();
        public IList MetaObjects;
        public bool ExpressionMustEvaluateToAValue = true;
        private Stack _DotStack;
        public InterpreterOptions Options = new InterpreterOptions();
        internal readonly TypeChecker2 TypeChecker = new TypeChecker2();

        public NetInterpreter(bool supportsAggregate = false)
        {
            // This is set before the filter below runs, because IsFunctionSupported reads it to
            // decide whether aggregate functions are kept.
            SupportsAggregateFunctions = supportsAggregate;

            // Clone the Functions list and remove any functions that won't run in the selected environment
            var functionsCopy = (FunctionList)Configurator.Functions;
            Functions.Add(functionsCopy.Where(IsFunctionSupported));

            // Functions exposed by this interpreter instance itself are added after the configured
            // ones.
            AddFunctionList(FunctionList.GetFunctions(this));
        }

        public NetInterpreter(IDataObject obj, bool isDefault = true) : this(false)
        {
            // Declares the object under its meta name, as the default entry unless isDefault is
            // false.
            Declare(obj.Meta.Name, obj, isDefault);
        }

        public NetInterpreter(IMetaObject meta) : this(false)
        {
            // A meta object on its own is declared the same way and is always the default.
            Declare(meta.Name, meta, true);
        }

        public IFunctionManager Configurator => JaldaLinContext.Functions;

        public void Reset()
        {
            // Called at the start of each build, so path indexes restart at zero for every
            // expression.
            Paths.Clear();
        }

        /// <summary>
        /// Functions that are not IRuleFunction are dropped as well.
        /// </summary>
        private bool IsFunctionSupported(IMetaFunction function)
        {
            // If the function does not support Aggregates or Aggregates are supported, function is allowed
            return function is IRuleFunction ruleFunction &&
                   (!ruleFunction.IsAggregate ||
                    SupportsAggregateFunctions);
        }

        public FunctionListCombined Functions { get; } = new FunctionListCombined();

        public int GetPathIndex(ObjectPath path)
        {
            // Returns the position of an equal path or appends the path: starting from an empty
            // list, p gives 0, p again gives 0, then q gives 1.
            var index = Paths.IndexOf(path);
            if (index >= 0) return index;
            Paths.Add(path);
            return Paths.Count - 1;
        }

        public void AddFunctionList(IEnumerable<IRuleFunction> list)
        {
            Functions.Add(list);
        }

        public void AddFunctionList(Type type)
        {
            AddFunctionList(FunctionList.GetFunctions(type));
        }

        public void AddFunctionList(object instance)
        {
            AddFunctionList(FunctionList.GetFunctions(instance));
        }

        public bool IsObjectFunction(string functionName)
        {
            // Returns false for every name.
            return false;
        }

        public virtual bool IsFunction(string functionName)
        {
            return Functions.GetFunction(functionName, true).FirstOrDefault() != null;
        }

        public Stack DotStack
        {
            // Created on first read, and again after null is assigned, so the getter never returns
            // null.
            get => _DotStack ??= new Stack();
            set => _DotStack = value;
        }

        public void Compile(string expr, bool isInterpolated = false)
        {
            // The tree is not kept; the call throws on parse or type errors.
            var tree = isInterpolated ? BuildAndTypeCheckInterpolated(expr) : BuildAndTypeCheckExpressionTree(expr);
        }

        public string GetCompileError(string expr, bool isInterpolated = false)
        {
            try
            {
                Compile(expr, isInterpolated);
            }
            catch (System.Exception e)
            {
                // Returns the message on failure and null on success, so callers test for null.
                return e.Message;
            }

            return null;
        }

        public (string errorMessage, LangMessageInfo errorInfo) GetCompileErroInfo(string expr, bool isInterpolated = false)
        {
            try
            {
                Compile(expr, isInterpolated);
            }
            catch (LangException e)
            {
                return (e.Message, e.LangErrorInfo);
            }
            catch (System.Exception e)
            {
                return (e.Message, null);
            }

            return (null, null);
        }

        public Type GetReturnType(string expr)
        {
            // Each call parses and type checks the text again and reads the type from the root
            // node.
            var tree = BuildAndTypeCheckExpressionTree(expr);
            return tree.NetType;
        }

        public DataType GetReturnDataType(string expr)
        {
            var tree = BuildAndTypeCheckExpressionTree(expr);
            return tree.DataType;
        }

        public void MakeRelative(AeExpression expr, ObjectPath[] referencePaths)
        {
            var conv = new RelativePathBuilder(referencePaths);
            conv.Process(expr);
        }

        public string Rename(string expressionText, string oldName, string newName)
        {
            try
            {
                if (String.IsNullOrEmpty(expressionText))
                {
                    return expressionText;
                }

                // The tree is only parsed, not type checked, and the renamed text is read from the
                // tree after RenameObjectPath marks it.
                AeExpression tree = LangProcessor.ParseExpression(expressionText);
                RenameObjectPath conv = new RenameObjectPath(oldName, newName);
                conv.Process(tree);
                return tree.ExpressionText;
            }
            catch (CPException e)
            {
                // Parser errors reach callers as LangException, with the original as the inner
                // exception.
                throw new LangException(e.Message, e);
            }
        }

        public string MapPathToPrefix(string expressionText, string startNode, Dictionary<string, string> pathToPrefixMap)
        {
            try
            {
                if (string.IsNullOrEmpty(expressionText))
                {
                    return expressionText;
                }

                var tree = LangProcessor.ParseExpression(expressionText);
                var pathConverter = new PathToPrefixMapper(startNode, pathToPrefixMap);
                // PathToPrefixMapper is a rewriter, so the text is read from the tree it returns
                // and not from the one passed in.
                var newTree = pathConverter.Process(tree);
                return newTree.ExpressionText;
            }
            catch (CPException e)
            {
                throw new LangException(e.Message, e);
            }
        }

        public Expression MakePathsRelativeTo(string expressionText, ObjectPath[] referencePaths)
        {
            try
            {
                if (String.IsNullOrEmpty(expressionText))
                {
                    // Unlike Rename, empty input yields null here instead of the input.
                    return null;
                }

                // The tree is type checked first, so RelativePathBuilder sees a typed tree and can
                // filter its member accesses by ObjectType.
                AeExpression tree = BuildAndTypeCheckExpressionTree(expressionText);
                MakeRelative(tree, referencePaths);
                return new Expression(tree.Expression);
            }
            catch (CPException e)
            {
                throw new LangException(e.Message, e);
            }
        }

        public bool SupportsAggregateFunctions { get; set; }

        public Func<IRuntimeInterpreter, object> Generate2(string expr, bool isInterpolated = false)
        {
            // The order is build, then rewrite paths relative to the default context, then
            // generate the delegate; interpolated text goes through the interpolation parser.
            var tree = isInterpolated ? BuildAndTypeCheckInterpolated(expr) : BuildAndTypeCheckExpressionTree(expr);
            tree = ProcessForRelativeObjectPathsPaths(tree);
            var generator = new CodeGenerator2(this, tree);
            return generator.Generate();
        }

        private AeExpression ProcessForRelativeObjectPathsPaths(AeExpression tree)
        {
            // With no default context entry the tree is used as it is.
            if (Context.Default == null) return tree;
            // A lone identifier with a verbatim prefix keeps its own path as the base; otherwise
            // the base is the default object's path with its ancestor nodes added.
            var prependPath = tree as AeIdentifier is { HasVerbatimPrefix: true }
                ? tree.Path
                : new ObjectPath(Context.Default.Meta)
                    .AddAncestorNodes();

            var preprocessor = new CollectionFunctionPreprocessor(prependPath, this);

            return preprocessor.Process(tree);
        }

        public virtual AeExpression BuildAndTypeCheckExpressionTree(string expr, bool isAggregatePass = false)
        {
            try
            {
                // Clearing Paths first means the indexes handed out by GetPathIndex refer only to
                // this expression.
                Reset();
                AeExpression tree = LangProcessor.ParseExpression(expr);
                TypeChecker.Process(tree, this, isAggregatePass);
                return tree;
            }
            catch (LangException e)
            {
                // The failing text is attached to the exception, and the bare throw keeps the
                // original stack trace.
                e.AdditionalData = expr;
                throw;
            }
        }

        public virtual AeExpression BuildAndTypeCheckInterpolated(string expr)
        {
            try
            {
                Reset();
                AeExpression tree = LangProcessor.BuildInterpolatedTree(expr);
                // Interpolated text is always type checked as a non-aggregate pass.
                TypeChecker.Process(tree, this, false);
                return tree;
            }
            catch (LangException e)
            {
                e.AdditionalData = expr;
                throw;
            }
        }
        
        public virtual AeExpression BuildAndTypeCheckInterpolatedLiteral(string expr, bool isAggregatePass = false)
        {
            try
            {
                Reset();
                AeExpression tree = LangProcessor.BuildInterpolatedLiteralTree(expr);
                TypeChecker.Process(tree, this, isAggregatePass);
                return tree;
            }
            catch (LangException e)
            {
                e.AdditionalData = expr;
                throw;
            }
        }

        public DependencyList GetDependencies(string expr)
        {
            AeExpression tree = BuildAndTypeCheckExpressionTree(expr);
            return DependencyGenerator.GetDependencies(tree, this);
        }
    }
}
