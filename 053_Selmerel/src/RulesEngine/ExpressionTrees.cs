/*
 * Provides two helpers used around rule expressions. CompileErrorInfo turns a Grammatica parse
 * failure into a message and an editor text range by reading the token name and text out of the
 * parser's info string, and can escape its message for XML. BracketedParameteredString splits a
 * string such as Total {a+b} into a format template with numbered placeholders and a list of
 * parameter expressions. Callers Parse or Compile it, then Initialize or MakeRelativeTo the
 * parameters. GetResolved then evaluates each parameter through an interpreter and formats the
 * results into the template.
 */
using System.Text;
using Selmerel.Core;
using Selmerel.Parser;

namespace Selmerel.RulesEngine
{
    [Serializable]
    public class CompileErrorInfo
    {
        public CompileErrorType ErrorType;
        public string Message;
        public EditorTextRange TextRange;


        public CompileErrorInfo(string message)
        {
            Message = message;
        }

        public CompileErrorInfo(EditorTextRange range, string message)
        {
            TextRange = range;
            Message = message;
        }

        public CompileErrorInfo(PerCederberg.Grammatica.Runtime.ParserLogException innerException)
        {
            // Only the first logged parse error is used; with none, Message and TextRange stay
            // null.
            PerCederberg.Grammatica.Runtime.ParseException? pe = innerException.GetErrorCount() > 0
              ? innerException.GetError(0)
              : null;

            if (pe != null)
            {
                BuildCompileError(pe);
            }
        }

        public string MessageForXml
        {
            get
            {
                if (string.IsNullOrEmpty(Message))
                {
                    return string.Empty;
                }

                var result = string.Empty;
                // Each of the five XML special characters becomes its entity and every other
                // character is copied, so a<b & c becomes a&lt;b &amp; c.
                for (int i = 0; i < Message.Length; i++)
                {
                    if (Message[i] == '>')
                    {
                        result += "&gt;";
                    }
                    else if (Message[i] == '<')
                    {
                        result += "&lt;";
                    }
                    else if (Message[i] == '"')
                    {
                        result += "&quot;";
                    }
                    else if (Message[i] == '\'')
                    {
                        result += "&apos;";
                    }
                    else if (Message[i] == '&')
                    {
                        result += "&amp;";
                    }
                    else
                    {
                        result += Message[i];
                    }
                }

                return result;
            }
        }

        public void BuildCompileError(PerCederberg.Grammatica.Runtime.ParseException pe)
        {
            PerCederberg.Grammatica.Runtime.ParseException.ErrorType errType = pe.GetErrorType();
            _ = string.Empty;

            // A new range is made for every error type, but only unexpected-token errors fill it
            // in; other errors keep it as newly created and take the parser's own message.
            TextRange = new EditorTextRange();
            if (errType == PerCederberg.Grammatica.Runtime.ParseException.ErrorType.UNEXPECTED_TOKEN)
            {
                // The token name between angle brackets in the info is compared with the BAD_CCON
                // constant's name to single out unterminated strings.
                if (GetToken(pe.GetInfo()) == RulesConstants.BAD_CCON.ToString())
                {
                    Message = $"Unterminated string <{GetProcessedInfo(pe.GetInfo())}>.";
                    TextRange.StartLine = pe.GetLine();
                    TextRange.EndLine = pe.GetLine();
                    TextRange.StartColumn = pe.GetColumn() + GetProcessedInfo(pe.GetInfo()).Length;
                    TextRange.EndColumn = pe.GetColumn();
                }
                else if (pe.GetInfo() == "\";\"")
                {
                    // An info of exactly a quoted semicolon is reported as an early end, with the
                    // range type pointing at the last token instead of a line and column.
                    Message = "Unexpected end of expression found.";
                    TextRange.RangeType = TextRangeType.LastToken;
                }
                else
                {
                    // Example: an info of "foo" <IDENT> at column 5 reports foo as the unexpected
                    // token and spans columns 5 to 8, since the processed text is three characters
                    // long.
                    Message = $"Syntax Error. Unexpected token `{GetProcessedInfo(pe.GetInfo())}`.";
                    TextRange.StartLine = pe.GetLine();
                    TextRange.EndLine = pe.GetLine();
                    TextRange.StartColumn = pe.GetColumn();
                    TextRange.EndColumn = pe.GetColumn() + GetProcessedInfo(pe.GetInfo()).Length;
                }
            }
            else
            {
                Message = pe.Message;
            }
        }

        private string StripTokenQuotes(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return token;
            }

            token = token.Trim();

            if (token.Length < 2)
            {
                return token;
            }

            // Both ends are dropped when either one is a double quote, so "abc" becomes abc; a
            // token with no quote at either end is returned trimmed.
            if (token[0] != '"')
            {
                if (token[token.Length - 1] != '"')
                {
                    return token;
                }
            }

            return token.Substring(1, token.Length - 2);
        }

        public string GetProcessedInfo(string info)
        {
            if (string.IsNullOrEmpty(info))
            {
                return string.Empty;
            }

            if (!info.Contains("<"))
            {
                return StripTokenQuotes(info);
            }

            // An info beginning with < is returned whole; otherwise only the text before the first
            // < is kept, trimmed and unquoted.
            int pos = info.IndexOf("<");
            if (pos == 0)
            {
                return info;
            }

            return StripTokenQuotes(info.Substring(0, pos));
        }

        public string GetToken(string info)
        {
            if (string.IsNullOrEmpty(info))
            {
                return string.Empty;
            }

            // Returns the text between the first < and the next >, or empty when either is
            // missing; for example "x" <NAME> gives NAME.
            int startPos = info.IndexOf("<");

            if (startPos < 0)
            {
                return string.Empty;
            }

            var val = info.Substring(startPos + 1);
            int endPos = val.IndexOf(">");

            if (endPos < 0)
            {
                return string.Empty;
            }

            return val.Substring(0, endPos);
        }
    }

    /// <summary>
    /// Represents a string which can contain bracketed parameters that an interpreter can also parse.
    /// </summary>
    public class BracketedParameteredString
    {
        private enum State
        {
            Start,
            InParam,
            Escape
        }

        /// <summary>
        /// Statement is the source text with braces; _Parsed is the template that Parse builds from
        /// it, and stays empty until then.
        /// </summary>
        public string Statement { get; private set; }
        private string _Parsed = string.Empty;
        /// <summary>
        /// Parameters are kept in placeholder order: the n-th {...} in Statement becomes entry n
        /// and {n} in _Parsed.
        /// </summary>
        public List<Parameter> Parameters { get; } = [];

        public class Parameter
        {
            public Parameter()
            {
            }

            public Parameter(Parameter source)
            {
                // Only the text and the flag are copied, not the built expression, so the copy
                // needs Initialize or MakeRelativeTo before Run.
                ExpressionText = source.ExpressionText;
                IsSqlParameter = source.IsSqlParameter;
            }

            public bool IsSqlParameter { get; set; }
            public string ExpressionText { get; set; }
            private Core.IExpression _Expression;

            internal void Compile(NetInterpreter interpreter)
            {
                var statement = ExpressionText;
                // Empty or whitespace text, as produced by {}, is rejected before the interpreter
                // sees it.
                if (string.IsNullOrWhiteSpace(ExpressionText))
                {
                    throw new LangException("Parameter expression cannot be empty.");
                }

                try
                {
                    // Compile checks the text only; Initialize builds the expression that Run
                    // uses.
                    interpreter.Compile(statement, false);
                }
                catch (LangException e)
                {
                    // The interpreter's error is wrapped with the parameter text, so the message
                    // shows which placeholder failed; the original stays as the inner exception.
                    throw new LangException(
                        string.Format("Parameter expression <{0}>. {1}", statement, e.Message), e);
                }
            }

            internal void Initialize(NetInterpreter interpreter)
            {
                var expression = new Expression(ExpressionText);
                expression.Initialize(interpreter);
                _Expression = expression;
            }

            internal object Run(Core.IRuntimeInterpreter interpreter)
            {
                return _Expression.Run(interpreter);
            }

            internal void MakeRelativeTo(NetInterpreter interpreter, ObjectPath[] referencePaths)
            {
                // Rewrites the expression's paths relative to the given references and keeps the
                // new text, which the outer MakeRelativeTo uses to rebuild Statement.
                _Expression = interpreter.MakePathsRelativeTo(ExpressionText, referencePaths);
                ExpressionText = _Expression.Text;
            }
        }

        public BracketedParameteredString(string statement)
        {
            this.Statement = statement;
        }

        public BracketedParameteredString(BracketedParameteredString source)
        {
            this.Statement = source.Statement;
            foreach (var parameter in source.Parameters)
            {
                Parameters.Add(new Parameter(parameter));
            }

            // With an empty Statement the copied parameters stay as they are; otherwise a
            // successful Parse clears them and refills the list from Statement, and a parse error
            // is swallowed so the copy is still made.
            if (string.IsNullOrEmpty(this.Statement))
            {
                return;
            }

            try
            {
                Parse();
            }
            catch (LangException)
            {
                // do nothing, just means we couldn't parse the original this.Statement at design time
            }
        }

        public void Parse()
        {
            // State is cleared first, so a repeated parse never keeps entries from an earlier run.
            Parameters.Clear();
            _Parsed = string.Empty;
            if (string.IsNullOrEmpty(this.Statement))
            {
                throw new LangException(Localization.Localizable.Messages.StatementCannotBeNull.Text);
            }

            System.Text.StringBuilder parsedStatement = new(this.Statement.Length);
            State current = State.Start;
            // The stack records the state to return to after an escape or a closing brace; it
            // holds at most two entries, since parameters do not nest.
            Stack<State> previous = new();
            int pn = 0; // parameter number
            StringBuilder param = new();

            // Example: Total {a+b} of \{x\} becomes the template Total {0} of {{x}} with one
            // parameter a+b, and GetResolved with a+b equal to 5 then yields Total 5 of {x}.
            foreach (char c in this.Statement)
            {
                switch (current)
                {
                    case State.Start:
                        switch (c)
                        {
                            case '\\':
                                previous.Push(current);
                                current = State.Escape;
                                break;
                            case '{':
                                previous.Push(current);
                                parsedStatement.Append(c);
                                current = State.InParam;
                                break;
                            // A closing brace outside a parameter must be escaped; a bare one
                            // throws.
                            case '}':
                                throw new LangException(string.Format(Localization.Localizable.Messages
                                    .UnexpectedCharacterEncountered.Text));
                            default:
                                parsedStatement.Append(c);
                                break;
                        }

                        break;
                    case State.InParam:
                        switch (c)
                        {
                            case '\\':
                                previous.Push(current);
                                current = State.Escape;
                                break;
                            case '}':
                                parsedStatement.Append(pn.ToString()); //insert parameter number
                                pn++;
                                current = previous.Pop();
                                parsedStatement.Append(c);
                                Parameters.Add(new Parameter { ExpressionText = param.ToString() });
                                param.Length = 0;
                                break;
                            case '{':
                                // Parameters cannot nest, so an opening brace inside one throws
                                // unless it is escaped.
                                throw new LangException(string.Format(Localization.Localizable.Messages
                                    .UnexpectedCharacter.Text));
                            default:
                                param.Append(c);
                                break;
                        }

                        break;
                    // The backslash itself is dropped and the next character is taken literally:
                    // into the expression text inside a parameter, or into the template outside
                    // one.
                    case State.Escape:
                        current = previous.Pop();
                        if (current == State.InParam)
                        {
                            param.Append(c);
                        }
                        else
                        {
                            parsedStatement.Append(c);
                            if (c == '{' || c == '}')
                            {
                                parsedStatement.Append(c);
                            }
                        }

                        break;
                }
            }

            _Parsed = parsedStatement.ToString();

            // An unclosed brace or a trailing backslash leaves the machine outside Start, so the
            // statement is rejected.
            if (current != State.Start || previous.Count > 0)
            {
                throw new LangException(Localization.Localizable.Messages.UnexpectedEndOfStatement.Text);
            }
        }

        public void Compile(NetInterpreter interpreter)
        {
            // Compile reparses every time, so Parameters is refreshed from the current Statement
            // before each expression is checked.
            Parse();

            foreach (var parameter in Parameters)
            {
                parameter.Compile(interpreter);
            }
        }

        /// <summary>
        /// Builds each parameter's expression for Run; call it after MakeRelativeTo.
        /// </summary>
        public void Initialize(NetInterpreter interpreter)
        {
            // Parse runs only when no template exists yet, so parameters already rewritten by
            // MakeRelativeTo are kept.
            if (string.IsNullOrEmpty(_Parsed))
            {
                Parse();
            }

            foreach (var parameter in Parameters)
            {
                parameter.Initialize(interpreter);
            }
        }

        public string GetResolved(Core.IRuntimeInterpreter interpreter)
        {
            if (string.IsNullOrEmpty(_Parsed))
            {
                Parse();
            }

            // GetValues runs every parameter in placeholder order, so each one needs its
            // expression from Initialize or MakeRelativeTo first.
            object[] values = GetValues(interpreter);

            // The values fill the numbered placeholders in order; escaped literal braces are
            // stored doubled in _Parsed so string.Format prints them once.
            return string.Format(_Parsed, values);
        }

        public ObjectPath[] GetPaths(NetInterpreter interpreter)
        {
            // Dependencies are read from each parameter's text, so this works before Initialize;
            // the paths of all parameters are joined into one array.
            return Parameters.SelectMany(parameter => DependencyGenerator.GetDependencies(parameter.ExpressionText, interpreter).Cast<ObjectPath>()).ToArray();
        }

        public object[] GetValues(Core.IRuntimeInterpreter interpreter)
        {
            object[] values = new object[Parameters.Count];
            for (int i = 0; i < Parameters.Count; i++)
            {
                values[i] = Parameters[i].Run(interpreter);
            }

            return values;
        }

        public void MakeRelativeTo(
            NetInterpreter interpreter,
            ObjectPath[] referencePaths)
        {
            // With no parameters, Statement is left untouched.
            if (Parameters.Count == 0)
            {
                return;
            }

            foreach (var parameter in Parameters)
            {
                parameter.MakeRelativeTo(interpreter, referencePaths);
            }

            object[] rebuiltStatementParts = new object[Parameters.Count];
            for (int i = 0; i < Parameters.Count; i++)
            {
                rebuiltStatementParts[i] = "{" + Parameters[i].ExpressionText + "}";
            }

            // The rewritten expressions go back between braces through the template, so Statement
            // keeps its {expr} form, now with relative paths, while _Parsed keeps the same
            // numbering.
            this.Statement = string.Format(_Parsed, rebuiltStatementParts);
        }
    }
}
