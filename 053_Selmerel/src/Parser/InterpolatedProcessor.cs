/*
 * Expands a template string by copying literal characters to the output and handing each bracketed
 * expression to a caller-supplied function, whose string result is spliced in. The public Process
 * walks the input one character at a time through LexerReader. On an opening bracket it sets the
 * shared start and end fields and calls the private Process, which gathers the expression text up
 * to the closing bracket and invokes the function. Doubled brackets emit one literal bracket, and
 * SkipToEndOfEscape copies text between @@ markers without interpreting it. Malformed input raises
 * LangException with a one-character text range.
 */
using System;
using System.IO;
using System.Text;
using Selmerel.Core;
using Selmerel.RulesEngine;


namespace Selmerel.Parser
{
    public class InterpolatedProcessor
    {
        /// <summary>
        /// Receives each expression's text, its start position and whether it was written in square
        /// brackets. A null return adds nothing to the output.
        /// </summary>
        private readonly Func<ExpressionInfo, string> expressionProcessor;
        /// <summary>
        /// Current delimiter pair. The outer loop sets it before each expression so the inner
        /// Process knows which character closes the expression and which one counts as forbidden
        /// nesting.
        /// </summary>
        private char start;
        private char end;
        private const char escape = '@';

        public InterpolatedProcessor(Func<ExpressionInfo, string> processor)
        {
            expressionProcessor = processor;
            start = '{';
            end = '}';
            CanProcessCollections = true;
            CanHaveDotsAndSpaces = true;
        }
        /// <summary>
        /// When false, square brackets are plain text. When true, [x] is an expression flagged as a
        /// collection, and [[ or ]] emits one literal bracket.
        /// </summary>
        public bool CanProcessCollections { get; set; }
        /// <summary>
        /// When false, a dot or space inside an expression throws instead of being passed on.
        /// </summary>
        public bool CanHaveDotsAndSpaces { get; set; }


        public string Process(string str)
        {
            var sb = new StringBuilder();
            var lexer = new LexerReader(new StringReader(str));

            while(true)
            {
                var c = lexer.Read();
                // Eof is checked after Read, so the character returned by the read that reaches
                // the end is discarded.
                if (lexer.Eof)
                    break;

                switch(c)
                {
                    // A single '@' falls through and is copied literally; only '@@' opens a
                    // verbatim section. For example, "a@@{x}@@b" yields "a{x}b" without evaluating
                    // any expression.
                    case escape:
                        if (lexer.Peek() == escape)
                        {
                            lexer.Read();
                            SkipToEndOfEscape(sb, lexer);
                            continue;
                        }

                        break;

                    case '}':
                        // A lone '}' in text is an error. '}}' consumes the second brace and emits
                        // one, so "a}}b" becomes "a}b".
                        if (lexer.Peek() != '}')
                            throw new LangException(
                                CreateSingleCharacterTextRange(GetPosition(lexer)),
                                $"{GetPositionForDisplay(lexer)}: Unmatched closing bracket.");

                        lexer.Read();
                        sb.Append(c);
                        continue;

                    case ']':
                        // With collections disabled, ']' is never an error and falls through to
                        // the append below.
                        if (lexer.Peek() != ']' && CanProcessCollections)
                            throw new LangException(
                                CreateSingleCharacterTextRange(GetPosition(lexer)),
                                $"{GetPositionForDisplay(lexer)}: Unmatched closing bracket.");

                        if (CanProcessCollections)
                        {
                            lexer.Read();
                            sb.Append(c);
                            continue;
                        }
                        break;

                    case '{':
                        // '{{' emits one literal '{'; any other '{' starts an expression that '}'
                        // closes.
                        if (lexer.Peek() == '{')
                        {
                            lexer.Read();
                            sb.Append(c);
                            continue;
                        }
                        else
                        {
                            start = '{';
                            end = '}';
                            Process(sb, lexer);
                            continue;
                        }

                    case '[':
                        if (lexer.Peek() == '[' && CanProcessCollections)
                        {
                            lexer.Read();
                            sb.Append(c);
                            continue;
                        }
                        else if (CanProcessCollections)
                        {
                            start = '[';
                            end = ']';
                            Process(sb, lexer);
                            continue;
                        }
                        break;

                }
                sb.Append(c);
            }

            return sb.ToString();
        }

        private static TextPosition GetPosition(LexerReader lexer)
        {
            return new TextPosition(lexer.Line, lexer.Column, lexer.Position);
        }
        private static TextPosition GetPositionForDisplay(LexerReader lexer)
        {
            return new TextPosition(lexer.Line + 1, lexer.Column + 1, lexer.Position);
        }

        /// <summary>
        /// Spans exactly one character: the end column and end offset are each one past the start.
        /// </summary>
        private static EditorTextRange CreateSingleCharacterTextRange(TextPosition position)
        {
            return new EditorTextRange
            {
                StartLine = position.Line,
                StartColumn = position.Column,
                EndLine = position.Line,
                EndColumn = position.Column + 1,
                StartOffset = position.Offset,
                EndOffset = position.Offset + 1
            };
        }

        /// <summary>
        /// Copies characters as they are until the next '@@' and consumes both markers; brackets
        /// inside are not interpreted. If the input ends first, it throws with the range at the
        /// position where the escape was entered.
        /// </summary>
        private static void SkipToEndOfEscape(StringBuilder sb, LexerReader lexer)
        {
            var startPosition = GetPosition(lexer);

            while(true)
            {
                var c = lexer.Read();
                if (lexer.Eof)
                    throw new LangException(
                        CreateSingleCharacterTextRange(startPosition),
                        $"{GetPositionForDisplay(lexer)}: Unterminated escape sequence (@@) starting.");

                if (c == escape && lexer.Peek() == escape)
                {
                    lexer.Read();
                    return;
                }

                sb.Append(c);
            }
        }
        /// <summary>
        /// Collects the text of one expression after its opening bracket has been consumed.
        /// Reaching end of input, or meeting another opening delimiter of the same kind, throws. On
        /// the closing delimiter the text goes to expressionProcessor and the loop ends, returning
        /// control to the outer Process.
        /// </summary>
        void Process(StringBuilder sb, LexerReader lexer)
        {
            var startPosition = GetPosition(lexer);
            var builder = new StringBuilder();

            while(true)
            {
                var c = lexer.Read();

                if (lexer.Eof)
                   throw new LangException(
                        CreateSingleCharacterTextRange(startPosition),
                        $"Unterminated expression starting at {GetPositionForDisplay(lexer)}.");

                // Only the current start character counts as nesting, so a '[' inside a brace
                // expression is collected as ordinary text.
                if (c == start)
                    throw new LangException(
                        CreateSingleCharacterTextRange(GetPosition(lexer)),
                        $"{GetPositionForDisplay(lexer)}: Nested expressions are not allowed.");

                if (c == end && lexer.Peek() == end)
                {
                    lexer.Read();
                    sb.Append(c);
                    continue;
                }

                if (c == end)
                {
                    try
                    {

                        // The third argument is true only for expressions written in square
                        // brackets.
                        var result = expressionProcessor(new ExpressionInfo(builder.ToString(), startPosition, start == '[' ))
                                ;
                        if (result != null)
                            sb.Append(result);
                        builder.Clear();
                    }
                    catch(CPException ex)
                    {
                        // LangException derives from CPException, so any CPException from the
                        // expression function, a LangException included, is rethrown as a new
                        // LangException whose range points at the expression start.
                        throw new LangException(CreateSingleCharacterTextRange(startPosition),
                            $"{startPosition}: {ex.Message}");
                    }

                    break;
                }

                // These checks run on each character as it is read. With CanHaveDotsAndSpaces
                // false, {a.b} fails at the dot before the closing brace is reached.
                if (c == '.' && !CanHaveDotsAndSpaces)
                   throw new LangException(
                        CreateSingleCharacterTextRange(GetPosition(lexer)),
                        $"{GetPositionForDisplay(lexer)}: Dot character is not allowed.");

                if (c == ' ' && !CanHaveDotsAndSpaces)
                   throw new LangException(
                        CreateSingleCharacterTextRange(GetPosition(lexer)),
                        $"{GetPositionForDisplay(lexer)}: Variables cannot have space is not allowed.");
                builder.Append(c);
            }
        }
    }
}
