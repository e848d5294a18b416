/*
 * Represents a literal in a rule expression, keeping the source Token beside the typed Value,
 * DataType and NetType. Constructors and Create take raw token text, or a value plus a DataType;
 * they convert the value and strip quote or bracket delimiters from string text, and conversion
 * failures are rethrown as LangException. ParseDateTime and ParseDateTimeWithOffset later
 * reinterpret the Token as a date. Visitors and rewriters treat it as a leaf.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;

namespace Selmerel.RulesEngine
{
    /// <summary>
    /// Represents a constant value in RulesEngine language.
    /// </summary>
    [Serializable]
    public class AeConstant : AeExpression
    {
        /// <summary>
        /// Constant represent a character prefixed with '@'
        /// </summary>
        public bool FirstCharIsAt;

        /// <summary>
        /// Initializes a new instance of the <see cref="AeConstant"/> class.
        /// </summary>
        public AeConstant()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AeConstant"/> class.
        /// </summary>
        public AeConstant(string token, string value, bool removeQuotes)
        {
            Token = token;
            // With removeQuotes the text goes through the string path of GetValue, which strips
            // one delimiter at each end. The constant is typed String either way.
            Value = removeQuotes ?  GetValue(value, DataType.String) : value;
            DataType = DataType.String;
            NetType = typeof(string);
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AeConstant"/> class.
        /// </summary>
        public AeConstant(object value, DataType type = DataType.String, bool isNull = false)
        {
            try
            {
                // A Null DataType or isNull stores a null Value; otherwise the value is converted
                // to the given type. Token records the raw value's text, or "null" when the value
                // is null.
                Value = isNull || type == DataType.Null ? null : GetValue(value, type);
                DataType = type;
                NetType = type == DataType.Null ? null : type.GetSystemType();
                Token = value?.ToString() ?? "null";
            }
            catch (Exception ex)
            {
                throw new LangException(TextRange, ex.Message);
            }
        }

        public object Value { get; set; }

        /// <inheritdoc/>
        internal override string ExpressionText => Token ?? this.GetLiteralStringForValue();

        /// <summary>
        /// Marks the constant as DateTime in the expression.
        /// </summary>
        public void ParseDateTime()
        {
            try
            {
                // The date is read from Token with every single and double quote removed, not from
                // Value. Any failure, including the cast, becomes a LangException naming the
                // token.
                Value = (DateTime)ValueConverter.ConvertIncomingData(Token.RemoveChars('\'', '"'), typeof(DateTime));
                DataType = DataType.Date;
                NetType = typeof(DateTime); 
            }
            catch (Exception)
            {
                throw new LangException(TextRange, string.Format(Localizable.Messages.InvalidConstantP0_ExpectdAValidDate.Text, Token));
            }
        }
        
        /// <summary>
        /// Marks the constant as DateTimeOffset in the expression.
        /// </summary>
        public void ParseDateTimeWithOffset()
        {
            try
            {
                Value = (DateTimeOffset)ValueConverter.ConvertIncomingData(Token.RemoveChars('\'', '"'), typeof(DateTimeOffset));
                DataType = DataType.DateTimeWithOffset;
                NetType = typeof(DateTimeOffset); 
            }
            catch (Exception)
            {
                throw new LangException(TextRange, string.Format(Localizable.Messages.InvalidConstantP0_ExpectdAValidDate.Text, Token));
            }
        }

        private object GetValue(object value, DataType dataType)
        {
            if (value == null)
                return null;
            // Non-string types are handed to ValueConverter.ChangeType; only string values are
            // unquoted below.
            if (dataType !=  DataType.String)
                return ValueConverter.ChangeType(value, dataType);

            // Escaped single quotes are unescaped first. Empty, blank or one-character text is
            // then returned unchanged as the original object.
            var str = value?.ToString()?.Replace("\\'", "'");
            if (string.IsNullOrWhiteSpace(str) || str.Length <= 1)
                return value;

            // Trimming runs in order: a leading '@', then one leading delimiter, then one trailing
            // delimiter, each checked on its own. Example: @'O\'Neil' becomes @'O'Neil', then
            // 'O'Neil', then O'Neil', then O'Neil.
            if (str[0] == '@')
                str = str.Substring(1);
            if (StartTrimRequired(str))
                str = str.Substring(1);
            if (EndTrimRequired(str))
                str = str.Substring(0, str.Length - 1);

            return str;
        }

        public object GetValue() => Value;

        public override void Accept(AeVisitorBase visitor)
        {
            visitor.Constant(this);
        }

        public override AeExpression Accept(AeRewriterBase rewriter)
        {
            return rewriter.Constant(this);
        }

        public static AeConstant Create(RulesConstants tokenType, string token)
        {
            // Token kinds the switch does not list, including the date constant kinds, keep
            // DataType BusinessObject.
            var dataType = DataType.BusinessObject;
            object value = null;

            try
            {
                switch (tokenType)
                {
                    case RulesConstants.ICON:
                        // Integer and real literals go through Convert.ChangeType, so text that
                        // does not fit a long or does not parse as a double fails and is rethrown
                        // as LangException.
                        value = Convert.ChangeType(token, typeof(long));
                        dataType = DataType.Integer;
                        break;
                    case RulesConstants.RCON:
                        value = Convert.ChangeType(token, typeof(double));
                        dataType = DataType.Real;
                        break;
                    case RulesConstants.DCON:
                        value = DateTime.Parse(token);
                        dataType = DataType.Date;
                        break;
                    case RulesConstants.CCON:
                    case RulesConstants.CCONWITHAT:
                        value = token;
                        dataType = DataType.String;
                        break;
                    case RulesConstants.TRUE:
                    case RulesConstants.FALSE:
                        value = bool.Parse(token);
                        dataType = DataType.Boolean;
                        break;
                    //Return .NET null for undefined constant
                    case RulesConstants.NULL:
                        dataType = DataType.Null;
                        break;
                    // The typed null kinds leave Value null but set the matching DataType, so
                    // NetType below is taken from that type.
                    case RulesConstants.NULLINTEGER:
                        dataType = DataType.Integer;
                        break;
                    case RulesConstants.NULLREAL:
                        dataType = DataType.Real;
                        break;
                    case RulesConstants.NULLSTRING:
                        dataType = DataType.String;
                        break;
                    case RulesConstants.NULLBOOLEAN:
                        dataType = DataType.Boolean;
                        break;
                    case RulesConstants.NULLDATE:
                        dataType = DataType.Date;
                        break;
                }

                var netType = Common.GetSystemType(dataType);
                
                var constant = new AeConstant
                {
                    Value = value,
                    DataType = dataType,
                    Token = token,
                    NetType = netType
                };

                var start = 1;
                // Only the date constant kinds continue past this point; every other kind is
                // returned as built.
                bool check = tokenType == RulesConstants.DATECONSTANTWITHOFFSET || tokenType == RulesConstants.DATECONSTANT; 
                if (!check)
                    return constant;
                if (token[0] == '@')
                {
                    constant.FirstCharIsAt = true;
                    start = 2;
                }

                // Value becomes the token without its opening and closing delimiters and without a
                // leading '@'. For 'abc', start is 1 and the length is 5-2=3, giving abc; for
                // @'x', start is 2 and the length is 4-3=1, giving x. DataType stays
                // BusinessObject and Value stays text.
                constant.Value = token.Substring(start, token.Length - (1 + start));
                return constant;
            }
            catch (Exception ex)
            {
                // Any conversion error, such as a bad number or date, is wrapped with its message
                // and kept as the inner exception.
                throw new LangException(ex.Message, ex);
            }
        }
        /// <summary>
        /// Compares the first character with the first character of each opening lexer token's
        /// description: single quote, double quote, bracket, parenthesis and brace.
        /// </summary>
        private bool StartTrimRequired(string token)
        {
            var singleQuote = EnumProcessor.GetDescription(LexerTokenKind.SingleQuote)[0];
            var doubleQuote = EnumProcessor.GetDescription(LexerTokenKind.DoubleQuote)[0];
            var openBracket = EnumProcessor.GetDescription(LexerTokenKind.OpenBracket)[0];
            var openParen = EnumProcessor.GetDescription(LexerTokenKind.OpenParen)[0];
            var openBrace = EnumProcessor.GetDescription(LexerTokenKind.OpenBrace)[0];
            
            return 
                token[0] == singleQuote ||
                token[0] == doubleQuote ||
                token[0] == openBracket ||
                token[0] == openParen ||
                token[0] == openBrace;
        }

        /// <summary>
        /// Runs the same test on the last character, against both quotes and the closing bracket,
        /// parenthesis and brace. The opening and closing characters need not match, so (abc] loses
        /// both ends.
        /// </summary>
        private bool EndTrimRequired(string token)
        {
            var singleQuote = EnumProcessor.GetDescription(LexerTokenKind.SingleQuote)[0];
            var doubleQuote = EnumProcessor.GetDescription(LexerTokenKind.DoubleQuote)[0];
            var openBracket = EnumProcessor.GetDescription(LexerTokenKind.CloseBracket)[0];
            var openParen = EnumProcessor.GetDescription(LexerTokenKind.CloseParen)[0];
            var openBrace = EnumProcessor.GetDescription(LexerTokenKind.CloseBrace)[0];
            
            return 
                token[token.Length - 1] == singleQuote ||
                token[token.Length - 1] == doubleQuote ||
                token[token.Length - 1] == openBracket ||
                token[token.Length - 1] == openParen ||
                token[token.Length - 1] == openBrace;
        }
    }
}
