/*
 * Turns a token stream into an expression tree by recursive descent. Precedence runs Or, And,
 * Comparison, Additive, Multiplicative, Unary, Primary, from loosest to tightest; each level
 * parses the next tighter one for its operands. Every method starts on the first token of its
 * construct and leaves the lexer on the first token after it, so calls must be made in this order.
 * Binary levels read the operator, advance, call SetExpressionStart to reject a bad operand start,
 * and join both sides into a node whose text range spans both operands. Depth, isSelect and the
 * lexer's current token are shared by all levels, and failures surface as LangException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
    public abstract class ParserBase : DisposableBase
    {
        /// <summary>
        /// Limit compared against Depth in CheckForMaxDepth.
        /// </summary>
        private const int MaxDepth = 256;
        /// <summary>
        /// Set only by the string and TextReader constructors and disposed with the parser, so the
        /// parser takes ownership of a reader passed to it; it stays null for the token and lexer
        /// constructors.
        /// </summary>
        private readonly TextReader TextReader;
        /// <summary>
        /// Read only in IdentifierOrFunction; when true, a member chain may end in ".*" or ".**" as
        /// a wildcard.
        /// </summary>
        protected bool isSelect;
        protected LexerBase Lexer;

        protected ParserBase(TextReader reader, bool isQuery = false)
        {
            TextReader = reader;
            Lexer = new Lexer(reader) { IsQuery = isQuery };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParserBase" /> class from a string expression.
        /// </summary>
        /// <param name="expr">String to be parsed.</param>
        /// <param name="isQuery">Whether the expression is read as a query.</param>
        protected ParserBase(string expr, bool isQuery = false)
        {
            TextReader = new StringReader(expr);
            Lexer = new Lexer(TextReader) { IsQuery = isQuery };
        }

    
        /// <summary>
        /// No TextReader is kept here, so Dispose has nothing extra to release.
        /// </summary>
        public ParserBase(IEnumerable<LexerToken> tokens)
        {
            Lexer = new Lexer(tokens);
        }

        /// <summary>
        /// Initializes an instance of <see cref="ParserBase"/> from a provided lexer instance.
        /// </summary>
        /// <param name="lexer">The lexer that supplies the tokens.</param>
        public ParserBase(LexerBase lexer)
        {
            this.Lexer = lexer;
        }
        
        /// <summary>
        /// Current Token; alias for Lexer.Token
        /// </summary>
        public virtual LexerToken CurrentToken => Lexer.Token;

        /// <summary> Gets the current depth of the expression. </summary>
        public int Depth { get; private set; }

        /// <summary>
        /// Rejects tokens that cannot begin an operand, such as comparison or multiplicative
        /// operators. At Eof it reports SyntaxError, otherwise UnexpectedToken. The
        /// token is then flagged as an expression start.
        /// </summary>
        protected void SetExpressionStart(ParserProductType expectedProductType = ParserProductType.Expression)
        {
            // The check runs before the flag is set, so a rejected token is never marked as an
            // expression start.
            CheckForBadStartToken(expectedProductType);
            Lexer.Token.IsExpressionStart = true;
        }


        // or
        //     : and
        //     | or '||' and
        //     ;
        protected AeExpression Or()
        {
            // Operators at one level fold to the left: "a || b || c" becomes ((a || b) || c).
            var left = And();
            return Or(left);
        }

        /// <summary>
        /// Takes an operand that is already parsed and keeps folding any "||" operators that follow
        /// it.
        /// </summary>
        private AeExpression Or(AeExpression left)
        {
            while (Lexer.TokenKind == LexerTokenKind.Or)
            {
                var op = Lexer.Token;
                Lexer.Read();
                SetExpressionStart();
                var right = And();
                left = CreateBinary(left, op, right);
            }

            return left;
        }

        private AeExpression CreateBinary(
            AeExpression left,
            LexerToken op,
            AeExpression right,
            bool isNot = false)
        {
            var textRange = CreateRange(left, right);
            // IS is the only operator whose text changes with isNot; every other kind uses its
            // description, and GetBinaryOpType receives isNot for the node type.
            var opString =
                op.Kind == LexerTokenKind.Is && isNot ?
                    "IS NOT" :
                    op.Kind.GetDescription();
            return new AeBinaryOp(op.GetBinaryOpType(isNot), opString, left, right)
            {
                TextRange = textRange
            };
        }

        private static EditorTextRange CreateRange(AeExpression left, AeExpression right) =>
            EditorTextRange.CreateRange(left.TextRange, right.TextRange);
        


        // and
        //     : comparison
        //     | and '&&' comparison
        //     ;
        private AeExpression And()
        {
            // And binds tighter than Or, so "a || b && c" becomes a || (b && c).
            var left = Comparison();
            while (Lexer.Token.Kind == LexerTokenKind.And)
            {
                var op = Lexer.Token;
                Lexer.Read();
                SetExpressionStart();
                var right = Comparison();
                left = CreateBinary(left, op, right);
            }

            return left;
        }

        private AeExpression Comparison()
        {
            var left = Additive();
            // Shared by the local functions below and set either by a NOT before the keyword or,
            // for IS, by a NOT after it.
            var isNot = false;

            AeExpression In()
            {
                // Moves past IN; the list must then open with '(' or a SyntaxError is raised.
                Lexer.Read();
                if (Lexer.TokenKind != LexerTokenKind.OpenParen)
                {
                    Expect(ExpectedTokenTypes.Kind(LexerTokenKind.OpenParen));
                }
                var args = (AeArguments)Arguments();
                // "x IN ()" parses as an empty argument list but is rejected here.
                if (args.Nodes.Count == 0)
                {
                    throw ParserException(LangErrorType.InClauseMustHaveAtLeastOneArgument);
                }
                return new AeInClause(left, args, isNot)
                {
                    TextRange = CreateRange(left, args)
                };
            }

            AeExpression Like()
            {
                Lexer.Read();
                // The pattern must be a single string literal, not a general expression.
                if (Lexer.Token.Kind != LexerTokenKind.StringLiteral)
                {
                    Expect(ExpectedTokenTypes.Kind(LexerTokenKind.StringLiteral));
                }

                var op
                    = isNot ?
                        AeBinaryOpType.NotLike :
                        AeBinaryOpType.Like;

                // The quotes are removed from the pattern, unlike the text parts of an
                // interpolation, which keep them.
                var right = new AeConstant(
                    Lexer.Token.StringLiteral,
                    Lexer.Token.Text,
                    removeQuotes: true)
                {
                    TextRange = Lexer.Token.TextRange
                };

                Lexer.Read();
                var textRange = CreateRange(left, right);
                return new AeBinaryOp
                {
                    Left = left,
                    Right = right,
                    Operator = op,
                    Token = AeBinaryOp.GetOperatorString(op),
                    TextRange = textRange
                };
            }

            AeExpression Is()
            {
                // The IS token is kept so CreateBinary can take its kind and text range after the
                // lexer has moved on.
                var tmp = Lexer.Token;
                Lexer.Read();
                if (Lexer.Token.Kind == LexerTokenKind.Not)
                {
                    isNot = true;
                    Lexer.Read();
                }

                // Only NULL may follow IS or IS NOT; "x IS NOT NULL" gives a binary node with the
                // text "IS NOT" and a null constant whose range is the NULL token.
                Expect(ExpectedTokenTypes.Kind(LexerTokenKind.Null));
                left = CreateBinary(left, tmp, new AeConstant(null)
                {
                    TextRange = Lexer.Token.TextRange
                }, isNot);

                // Consumes the NULL token, since Expect checks it without advancing.
                Lexer.Read();
                return left;
            }

            // Reads "[NOT] BETWEEN from AND to". Each bound is an Additive, so the AND between them
            // is the keyword of the range and not a logical operator.
            AeExpression Between()
            {
                Lexer.Read();
                SetExpressionStart(ParserProductType.FromExpression);
                var from = Additive();
                // Consumes the range AND; any other token here raises a SyntaxError.
                Accept(ExpectedTokenTypes.Kind(LexerTokenKind.And));
                SetExpressionStart(ParserProductType.ToExpression);
                var to = Additive();
                return new AeBetween { Left = left, From = from, To = to, IsNot = isNot, TextRange = CreateRange(left, to) };
            }

            // A plain comparison operator returns at once, so "a = b IN (...)" or "a < b LIKE ..."
            // never reaches the IN, LIKE, IS or BETWEEN handling below; comparisons do not chain either,
            // since the right side is only an Additive.
            if (Lexer.Token.Kind.IsComparison())
            {
                var op = Lexer.Token;
                Lexer.Read();
                SetExpressionStart();
                return CreateBinary(left, op, Additive());
            }
            else if (Lexer.TokenKind == LexerTokenKind.Not)
            {
                // NOT is allowed only as a prefix for the keywords in the switch below.
                isNot = true;
                Lexer.Read();
            }

            switch (Lexer.TokenKind)
            {
                case LexerTokenKind.In:
                    left = In();
                    break;

                case LexerTokenKind.Like:
                    left = Like();
                    break;

                case LexerTokenKind.Is:
                    left = Is();
                    break;

                case LexerTokenKind.Between:
                    left = Between();
                    break;

                // A NOT that is not followed by IN, LIKE, IS or BETWEEN, as in "a NOT b", is an
                // error; with no NOT and no keyword, the left operand is returned unchanged.
                default:
                    if (isNot)
                    {
                        throw ParserException(LangErrorType.UnexpectedToken);
                    }
                    break;
            }

            return left;
        }

        /// <summary>
        /// Reads the token after the opening token as parts until stopToken or Eof: a bracketed
        /// part is parsed as a full Or expression and wrapped in AeBrackets, and any other token
        /// becomes a constant with its quotes kept.
        /// </summary>
        protected AeExpression Interpolated(LexerTokenKind stopToken = LexerTokenKind.None)
        {
            var node = new AeInterpolated();
            var start = Lexer.Token;
            Lexer.Read();
            while (Lexer.Token.Kind != LexerTokenKind.Eof)
            {
                AeExpression expr = null;
                // Bracket holes call Or directly and not through Process, so they do not raise
                // Depth.
                if (Lexer.Token.Kind == LexerTokenKind.OpenBracket)
                {
                    Lexer.Read();
                    SetExpressionStart();
                    expr = Or();
                    expr = new AeBrackets(expr);
                    Accept(ExpectedTokenTypes.Kind(LexerTokenKind.CloseBracket));
                }
                else if (stopToken == LexerTokenKind.None || Lexer.Token.Kind != stopToken)
                {
                    expr = new AeConstant(Lexer.Token.StringLiteral, Lexer.Token.Text, removeQuotes: false);
                    Lexer.Read();
                }

                // expr stays null when the loop starts on stopToken, so an empty interpolation
                // produces no parts.
                if (expr != null)
                {
                    node.Nodes.Add(expr);
                }

                if (Lexer.Token.Kind == LexerTokenKind.Eof || Lexer.TokenKind == stopToken)
                {
                    break;
                }
            }

            // The end token is captured before Accept consumes it, so the range runs from the
            // opening token to the closing one.
            var end = Lexer.Token;
            if (stopToken != LexerTokenKind.None)
            {
                // With a stop token, input that ends before it is reached raises a SyntaxError
                // here.
                Accept(ExpectedTokenTypes.Kind(stopToken));
            }

            var textRange = EditorTextRange.CreateRange(start?.TextRange, end?.TextRange);
            node.TextRange = textRange;
            return node;
        }

        
        /// <summary>
        /// Creates an exception of the specified <see cref="LangErrorType"/>, using the 
        /// current token unless another LexerToken is optionally specified.
        /// </summary>
        protected LangException ParserException(LangErrorType errorType, LexerToken token = null)
        {
            // Defaults to the current token, so the error points at the token being looked at when
            // the failure happens.
            return new LangException(errorType, LangProcessingStep.Parsing, token ?? Lexer.Token);
        }

        /// <summary>
        /// Ensures the current token matches expectations; throws a syntax exception if not.
        /// </summary>
        protected virtual void Expect(params IExpectedToken[] expectedTokens)
        {
            if (TokensMatchCurrentToken(expectedTokens))
                return;

            throw new LangException(LangErrorType.SyntaxError, Lexer.Token, expectedTokens);
        }

        /// <summary>
        /// Compares kinds only; the text of the token does not matter.
        /// </summary>
        protected bool TokensMatchCurrentToken(IEnumerable<IExpectedToken> expectedTokens) =>
            expectedTokens.Any(token => token.Kind == Lexer.Token.Kind);

        protected virtual void Accept(params IExpectedToken[] currentToken)
        {
            // The lexer advances only after a match, so on failure the current token stays the one
            // reported.
            Expect(currentToken);
            Lexer.Read();
        }

        protected void CheckForEofAndRaiseError(ParserProductType parserProductType)
        {
            // Lets callers report the product they were expecting, rather than a token list, when
            // the input ends early.
            if (Lexer.TokenKind == LexerTokenKind.Eof)
                throw new LangException(LangErrorType.SyntaxError, Lexer.Token, parserProductType);
        }

        private void CheckForBadStartToken(ParserProductType expectedProductType)
        {
            if (IsValidExpressionStartToken(Lexer.Token.Kind))
                return;

            // Running out of input is reported as a SyntaxError, while a wrong token in place is
            // reported as UnexpectedToken.
            var errorType = Lexer.TokenKind == LexerTokenKind.Eof ?
                LangErrorType.SyntaxError : LangErrorType.UnexpectedToken;
            throw new LangException(errorType, Lexer.Token, expectedProductType);
        }

        protected void Expect(IExpectedProduct product)
        {
            // Unlike the overload that takes a token list, the error names the expected product
            // type.
            if (Lexer.TokenKind != product.Kind)
                throw new LangException(LangErrorType.SyntaxError, Lexer.Token, product.ProductType);            
        }
        
        protected void NotExpect(IExpectedProduct product)
        {
            // Inverse of Expect(IExpectedProduct): fails when the current token has the given
            // kind.
            if (Lexer.TokenKind == product.Kind)
                throw new LangException(LangErrorType.SyntaxError, Lexer.Token, product.ProductType);            
        }

        private bool IsValidExpressionStartToken(LexerTokenKind kind) =>
            !kind.IsComparison() && !kind.IsMultiplicative() && !kind.IsBadExpressionStartToken();

        // additive
        //      : multitive
        //      | additive '+' multitive
        //      | additive '-' multitive
        //      ;
        protected AeExpression Additive()
        {
            // Multiplication binds tighter than addition: "a + b * c" becomes a + (b * c), and "a
            // - b - c" becomes ((a - b) - c).
            var left = Multiplicative();
            while (Lexer.TokenKind.IsAdditive())
            {
                var op = Lexer.Token;
                Lexer.Read();
                SetExpressionStart();
                var right = Multiplicative();
                left = CreateBinary(left, op, right);
            }

            return left;
        }


        // multitive
        //      : unary
        //      | multitive '*' unary
        //      | multitive 'div' unary
        //      | multitive 'mod' unary
        //      ;
        private AeExpression Multiplicative()
        {
            var left = Unary();
            while (Lexer.TokenKind.IsMultiplicative())
            {
                var op = Lexer.Token;
                Lexer.Read();
                SetExpressionStart();
                var right = Unary();
                left = CreateBinary(left, op, right);
            }

            return left;
        }

        // unary
        //      : primary
        //      | '-' unary
        //      ;
        private AeExpression Unary()
        {
            // Each prefix operator recurses through Process, so "- - x" adds two levels to Depth;
            // the range runs from the operator to the end of the operand.
            if (Lexer.TokenKind.IsUnary())
            {
                var opToken = Lexer.Token;
                Lexer.Read();
                SetExpressionStart();

                var expr = Process(Unary);
                return new AeUnaryOp(opToken.GetUnaryOpType(), expr)
                {
                    TextRange = EditorTextRange.CreateRange(opToken.TextRange, expr.TextRange)
                };
            }

            return Primary();
        }

        // primary
        //      : literal
        //      | identifier
        //      | function
        //      | parenthesis
        //      ;
        private AeExpression Primary()
        {
            // Checked in this order: literal, interpolation, parenthesis, and then a name, where a
            // token that cannot be a name raises a SyntaxError in IdentifierOrFunction.
            if (Lexer.TokenKind.IsLiteral())
            {
                return Literal();
            }

            if (Lexer.TokenKind == LexerTokenKind.InterpolatedStart)
            {
                return Interpolated(LexerTokenKind.InterpolatedEnd);
            }

            return Lexer.TokenKind == LexerTokenKind.OpenParen ? Parentheses() : IdentifierOrFunction();
        }

        // arguments
        //      : '(' ')'
        //      | '(' or ')'
        //      | '(' or (',' or)* ')'
        //      ;
        private AeExpression Arguments()
        {
            var start = Lexer.Token;
            // Consumes '('; the opening token is kept for the range.
            Accept(ExpectedTokenTypes.Kind(LexerTokenKind.OpenParen));
            var arguments = new AeArguments();

            do
            {
                if (Lexer.TokenKind == LexerTokenKind.CloseParen)
                {
                    // Handles both "()" and the ')' reached after the last argument, and consumes
                    // it.
                    arguments.TextRange = EditorTextRange.CreateRange(start.TextRange, Lexer.Token.TextRange);
                    Lexer.Read();
                    return arguments;
                }

                SetExpressionStart();
                // Each argument counts one Depth level, so deeply nested calls reach MaxDepth.
                var expr = Process(Or);
                arguments.Nodes.Add(new AeArgument(expr));
                if (Lexer.TokenKind == LexerTokenKind.Comma)
                {
                    Lexer.Read();
                    SetExpressionStart();
                }
                else
                {
                    // Passes only on ')', which the next pass closes; any other token after an
                    // argument raises a SyntaxError.
                    Expect(
                        ExpectedTokenTypes.Kind(LexerTokenKind.CloseParen, LexerTokenKind.Comma));
                }
            } while (Lexer.Token.Kind != LexerTokenKind.Eof);

            // Reached only when input ends right after a comma and no error was raised; the range
            // then ends at the Eof token and no ')' is consumed.
            arguments.TextRange = EditorTextRange.CreateRange(start.TextRange, Lexer.Token.TextRange);
            return arguments;
        }

        /// <summary>
        /// Depth is raised before the depth check and lowered in finally, so it stays balanced even
        /// when parsing throws. Only parentheses, argument lists and unary operators are counted;
        /// interpolation holes recurse without raising Depth.
        /// </summary>
        protected T Process<T>(Func<T> expr) where T: AlBase
        {
            try
            {
                Depth += 1;
                CheckForMaxDepth();
                return expr();
            }
            finally
            {
                Depth -= 1;
            }
        }

        private void CheckForMaxDepth()
        {
            // The check uses >=, so the 256th nested level already throws; at most 255 levels of
            // parentheses, argument lists or unary operators are accepted.
            if (Depth >= MaxDepth)
            {
                throw ParserException(LangErrorType.MaxDepthExceeded);
            }
        }

        private AeExpression Literal()
        {
            var constToken = Lexer.Token;
            // The token is read past first, so constToken still holds the literal while the node
            // is built.
            Lexer.Read();
            if (constToken.Kind != LexerTokenKind.StringLiteral)
            {
                // Non-string literals keep their raw text, with the data type and null flag taken
                // from the token.
                return new AeConstant(constToken.Text, constToken.GetLiteralDataType(), constToken.Kind.IsNullLiteral())
                { 
                    TextRange = constToken.TextRange
                };
            }

            return new AeConstant(constToken.StringLiteral, constToken.Text, removeQuotes: true)
            {
                TextRange = constToken.TextRange
            };
        }

        protected AeExpression IdentifierOrFunction()
        {
            AeIdentifier.WildCardTypes DoubleWildCard()
            {
                Lexer.Read();
                return AeIdentifier.WildCardTypes.Double;
            }

            // Tokens that may act as names are relabeled to Identifier, which mutates the token so
            // the Expect below accepts it.
            if (Lexer.TokenKind.IsValidIdentifier())
                Lexer.Token.Kind = LexerTokenKind.Identifier;

            Expect(ExpectedTokenTypes.Kind(LexerTokenKind.Identifier));
            AeExpression node = new AeIdentifier(Lexer.Token.Text)
            {
                TextRange = Lexer.Token.TextRange
            };
            
            Lexer.Read();

            // A name with the verbatim prefix is returned at once: it takes no member access and
            // no call.
            if (node is AeIdentifier { HasVerbatimPrefix: true })
                return node;

            // Dotted names nest to the left: "a.b.c" becomes an access of c on (a.b).
            while (Lexer.Token.Kind == LexerTokenKind.Dot)
            {
                Lexer.Read();

                // In select mode ".*" gives a Single wildcard and ".**" a Double one; either ends
                // the chain, so no call can follow it.
                if (isSelect && Lexer.Token.Kind == LexerTokenKind.Asterisk)
                {
                    Lexer.Read();
                    var rhs = new AeIdentifier
                    {
                        TextRange = Lexer.Token.TextRange,
                        WildCardType = Lexer.Token.Kind == LexerTokenKind.Asterisk ?
                            DoubleWildCard() :
                            AeIdentifier.WildCardTypes.Single
                    };


                    node = new AeMemberAccess(node, rhs)
                    {
                        TextRange = CreateRange(node, rhs)
                    };

                    return node;
                }

                if (Lexer.TokenKind.IsValidIdentifier())
                    Lexer.Token.Kind = LexerTokenKind.Identifier;

                Expect(ExpectedTokenTypes.Kind(LexerTokenKind.Identifier));
                var aeIdentifier = new AeIdentifier(Lexer.Token.Text) { TextRange = Lexer.Token.TextRange };

                // A verbatim prefix is allowed only on the first name of a chain.
                if (aeIdentifier.HasVerbatimPrefix)
                    throw ParserException(LangErrorType.VerbatimIdentifiersAreNotSupportedInMemberAccess);

                node = new AeMemberAccess(node, aeIdentifier)
                {
                    TextRange = CreateRange(node, aeIdentifier)
                };

                Lexer.Read();
            }

            // A '(' after the chain makes a call; a bare name is flagged IsFunction, while a
            // callee such as "a.b(x)" stays a member access inside the AeFunction.
            if (Lexer.TokenKind == LexerTokenKind.OpenParen)
            {
                if (node is AeIdentifier identifier)
                    identifier.IsFunction = true;
                var arguments = Arguments();
                node = new AeFunction(node, arguments)
                {
                    TextRange = CreateRange(node, arguments)
                };
            }

            return node;
        }
        

        private AeExpression Parentheses()
        {
            var start = Lexer.Token;
            Accept(ExpectedTokenTypes.Kind(LexerTokenKind.OpenParen));
            SetExpressionStart();
            // Each parenthesis level raises Depth through Process; the ')' token is captured
            // before Accept consumes it, so the range runs from '(' to ')'.
            var expr = Process(Or);
            var end = Lexer.Token;
            Accept(ExpectedTokenTypes.Kind(LexerTokenKind.CloseParen));
            return new AeParentheses(expr)
            {
                TextRange = EditorTextRange.CreateRange(start.TextRange, end.TextRange)
            };
        }

        protected override void Dispose(bool disposing)
        {
            // The reader is released only on explicit disposal; TextReader is null for the token
            // and lexer constructors, hence the null check.
            if (disposing)
            {
                TextReader?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
