using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Processes parameter strings: text in which expressions stand between braces, e.g.
    /// "orders_{$Config.Region}_{date:yyyyMMdd}.csv". Depending on <see cref="Operation"/> the
    /// enclosed expressions are evaluated with the interpreter, have their paths renamed, or are
    /// left as they are.
    /// </summary>
    public class ParameterContext
    {
        private NetInterpreter _Interpreter;

        public ParameterContext()
        {
        }

        public ParameterContext(string actionName, ParameterOperation operation)
        {
            ActionName = actionName;
            Operation = operation;
        }

        internal ParameterContext(FlowDocumentContext documentContext, string actionName, TraceWriter traceWriter)
        {
            DocumentContext = documentContext;
            ActionName = actionName;
            TraceWriter = traceWriter;
        }

        internal FlowDocumentContext DocumentContext { get; }

        public string ActionName { get; set; }

        public ParameterOperation Operation { get; set; }

        /// <summary>
        /// The interpreter the expressions are evaluated with. Without one, it is built from
        /// <see cref="Instance"/>, or else from the parameters of the context's document.
        /// </summary>
        public NetInterpreter Interpreter
        {
            get => _Interpreter ??= CreateInterpreter();
            set => _Interpreter = value;
        }

        public TraceWriter TraceWriter { get; set; }

        /// <summary>
        /// Old path or name to new one, for <see cref="ParameterOperation.ReplacePaths"/>.
        /// </summary>
        public Dictionary<string, string> RenameMap { get; set; }

        public string SubflowParamActionName { get; set; }

        public string ContainerParamActionName { get; set; }

        /// <summary>
        /// Object whose values the expressions read, when no interpreter is given.
        /// </summary>
        public IDataObject Instance { get; set; }

        public IDataObject RestContext { get; set; }

        public bool IsApiRuntime { get; set; }

        #region Processing
        /// <summary>
        /// Processes one parameter string and returns the new text.
        /// </summary>
        public string Process(ParameterInfo info)
        {
            var text = info?.ParameterStr;
            if (string.IsNullOrEmpty(text))
                return text;

            if (info.Processor != null)
                return ReplaceEnclosures(text, expression =>
                {
                    var value = info.Processor(new ExpressionContext(info.ItemData as IHasExpression, expression));
                    return info.KeepEnclosures ? "{" + value + "}" : Convert.ToString(value, CultureInfo.CurrentCulture);
                });

            switch (Operation)
            {
                case ParameterOperation.ResolveExpressions:
                    return ResolveExpressions(info);

                case ParameterOperation.ReplacePaths:
                    return ReplaceEnclosures(text, expression => "{" + RenamePaths(expression) + "}");

                default:
                    return text;
            }
        }

        /// <summary>
        /// Renames the paths in an expression of an action after the rename map.
        /// </summary>
        public void ReplacePaths(ExpressionWithSetter expression)
        {
            if (string.IsNullOrWhiteSpace(expression?.Expression) || RenameMap == null || RenameMap.Count == 0)
                return;

            var renamed = RenamePaths(expression.Expression);
            if (renamed == expression.Expression)
                return;

            expression.Expression = renamed;
            expression.SetValue(renamed);
        }

        private string ResolveExpressions(ParameterInfo info)
        {
            var text = info.ParameterStr;
            if (!NeedsResolving(text))
                return text;

            try
            {
                var interpreter = Interpreter;
                var result = ReplaceEnclosures(text, expression => Evaluate(interpreter, expression));

                if (!info.IsMasked)
                    TraceWriter?.WriteActionTrace(TraceEvent.ActionGeneral, info.ActionName ?? ActionName,
                        "Parameter {0}: {1} resolved to {2}", info.ParameterName, text, result);

                return result;
            }
            catch (LangException ex)
            {
                var name = string.IsNullOrEmpty(info.ParameterName) ? text : info.ParameterName;
                throw new TransferException($"{info.ActionName ?? ActionName}: parameter {name}: {ex.Message}", ex);
            }
        }

        private string RenamePaths(string expression)
        {
            if (RenameMap == null)
                return expression;

            foreach (var pair in RenameMap)
            {
                if (string.IsNullOrEmpty(pair.Key))
                    continue;

                // A name or path is replaced only where it starts a path and ends at a node
                // boundary, so "Sort" renames "Sort.score" but not "SortKey" or "x.Sort".
                var pattern = @"(?<![\w.$])" + Regex.Escape(pair.Key) + @"(?![\w])";
                expression = Regex.Replace(expression, pattern, pair.Value.Replace("$", "$$"));
            }

            return expression;
        }

        private NetInterpreter CreateInterpreter()
        {
            NetInterpreter interpreter;
            if (Instance != null)
                interpreter = new NetInterpreter(Instance);
            else if (DocumentContext?.Document != null)
                interpreter = DocumentContext.Document.CreateParameterInterpreter(true, DocumentContext.Archive?.ConfigFile);
            else
                return null;

            if (RestContext != null)
                interpreter.Declare(RestContext.Meta.Name, RestContext, false);

            return interpreter;
        }
        #endregion

        #region Static helpers
        /// <summary>
        /// Whether the text holds an enclosed expression.
        /// </summary>
        public static bool NeedsResolving(string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;

            var open = text.IndexOf('{');
            return open >= 0 && text.IndexOf('}', open + 1) > open;
        }

        /// <summary>
        /// Resolves the enclosed expressions of <paramref name="input"/> against the values of
        /// <paramref name="instance"/>.
        /// </summary>
        public static string Resolve(string input, IDataObject instance, string actionName,
            IDataObject restContext = null, bool throwExceptionOnParameterNotFound = true)
        {
            if (!NeedsResolving(input))
                return input;

            var interpreter = new NetInterpreter(instance);
            if (restContext != null)
                interpreter.Declare(restContext.Meta.Name, restContext, false);

            return Resolve(input, interpreter, actionName, throwExceptionOnParameterNotFound);
        }

        /// <summary>
        /// Resolves the enclosed expressions of <paramref name="input"/> against parameters, DB
        /// variables and the REST context. With <paramref name="throwExceptionOnParameterNotFound"/>
        /// false an expression that cannot be resolved is left in the text.
        /// </summary>
        public static object Resolve(string input, IDataObject parameters, IDataObject dbVariables = null,
            IDataObject restContext = null, bool throwExceptionOnParameterNotFound = true)
        {
            if (!NeedsResolving(input))
                return input;

            var interpreter = parameters != null ? new NetInterpreter(parameters) : new NetInterpreter();
            if (dbVariables != null)
                interpreter.Declare(dbVariables.Meta.Name, dbVariables, false);
            if (restContext != null)
                interpreter.Declare(restContext.Meta.Name, restContext, false);

            return Resolve(input, interpreter, null, throwExceptionOnParameterNotFound);
        }

        private static string Resolve(string input, NetInterpreter interpreter, string actionName, bool throwExceptionOnParameterNotFound)
        {
            return ReplaceEnclosures(input, expression =>
            {
                try
                {
                    return Evaluate(interpreter, expression);
                }
                catch (LangException) when (!throwExceptionOnParameterNotFound)
                {
                    return "{" + expression + "}";
                }
                catch (LangException ex) when (actionName != null)
                {
                    throw new TransferException($"{actionName}: {ex.Message}", ex);
                }
            });
        }

        /// <summary>
        /// Evaluates one enclosed expression; it is compiled as an interpolated string so a format
        /// after the expression ("{date:yyyyMMdd}") applies.
        /// </summary>
        private static string Evaluate(NetInterpreter interpreter, string expression)
        {
            if (interpreter == null)
                return "{" + expression + "}";

            var text = "{" + expression + "}";
            object value;
            try
            {
                value = interpreter.Generate2(text, true)(interpreter);
            }
            catch (LangException)
            {
                throw;
            }
            catch (CPException ex)
            {
                throw new LangException(ex.Message, ex);
            }

            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Replaces each enclosed expression of <paramref name="text"/> with what
        /// <paramref name="replace"/> returns for the text between the braces. Braces inside
        /// quoted strings and nested braces belong to the expression.
        /// </summary>
        private static string ReplaceEnclosures(string text, Func<string, string> replace)
        {
            var builder = new StringBuilder(text.Length);
            var index = 0;

            while (index < text.Length)
            {
                var open = text.IndexOf('{', index);
                if (open < 0)
                    break;

                var close = FindClosingBrace(text, open);
                if (close < 0)
                    break;

                builder.Append(text, index, open - index);
                builder.Append(replace(text.Substring(open + 1, close - open - 1)));
                index = close + 1;
            }

            builder.Append(text, index, text.Length - index);
            return builder.ToString();
        }

        private static int FindClosingBrace(string text, int open)
        {
            var depth = 0;
            char quote = '\0';

            for (var i = open; i < text.Length; i++)
            {
                var c = text[i];

                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                    continue;
                }

                switch (c)
                {
                    case '"':
                    case '\'':
                        quote = c;
                        break;
                    case '{':
                        depth++;
                        break;
                    case '}':
                        depth--;
                        if (depth == 0)
                            return i;
                        break;
                }
            }

            return -1;
        }
        #endregion
    }
}
