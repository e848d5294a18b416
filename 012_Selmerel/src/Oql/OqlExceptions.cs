/*
 * Defines the exceptions the OQL code raises for parsing, type checking, query-by-example and
 * generation errors, all derived from OqlException. Only the parsing exception does more than pass
 * a message and inner exception to the base class. Its constructor takes the first error in a
 * Grammatica ParserLogException and copies that error's line and column into public fields. It
 * also builds a localized message that the overridden Message property returns in place of the
 * base message.
 */
using System;
using PerCederberg.Grammatica.Runtime;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Oql
{
    [Serializable]
    public class OqlParsingException : OqlException
    {
        public int Column;
        public int Line;
        public string OqlText;

        private string _Message;

        public  OqlParsingException(string message)
            : base(message)
        {
        }

        public OqlParsingException(string message, string oqlText, ParserLogException innerException)
            : base(message, innerException)
        {
            // Only the first logged error is used. With an empty log pe is null, so Line and
            // Column stay 0 and Message falls back to the message passed to the constructor.
            ParseException pe = innerException.GetErrorCount() > 0 ? innerException.GetError(0) : null;
            OqlText = oqlText;

            if (pe != null)
                BuildCompileError(pe);
        }

        public override string Message
        {
            get
            {
                // _Message is set only by BuildCompileError, so the single-argument constructor
                // always reports the base message.
                return string.IsNullOrWhiteSpace(_Message) 
					? base.Message 
					: _Message;
            }
        }

        /// <summary>
        /// Trims the token and removes one pair of enclosing double quotes. For example, ` "from" `
        /// becomes from. Text shorter than two characters, or not quoted at both ends, comes back
        /// trimmed but otherwise unchanged.
        /// </summary>
        private string StripTokenQuotes(string token)
        {
            if (string.IsNullOrEmpty(token))
                return token;

            token = token.Trim();

            if (token.Length < 2 || token[0] != '"' || token[token.Length - 1] != '"')
                return token;

            return token.Substring(1, token.Length - 2);
        }

        /// <summary>
        /// Keeps the text before the first '&lt;' and strips quotes from it, so `"where"
        /// &lt;WHERE&gt;` gives where. Text with no '&lt;' is stripped as a whole, and text
        /// starting with '&lt;' is returned untouched.
        /// </summary>
        public string GetProcessedInfo(string info)
        {
            if (string.IsNullOrEmpty(info))
                return info;

            if (!info.Contains("<"))
                return StripTokenQuotes(info);

            var offset = info.IndexOf("<", JaldaLinContext.CaseSensitiveStringComparison);

            if (offset == 0)
                return info;

            return  StripTokenQuotes(info.Substring(0, offset));
        }

        /// <summary>
        /// Returns the text between the first '&lt;' and the following '&gt;', for example WHERE
        /// from `"where" &lt;WHERE&gt;`. It returns empty when there is no '&lt;'.
        /// </summary>
        public string GetToken(string info)
        {
            if (string.IsNullOrEmpty(info))
                return string.Empty;

            var start = info.IndexOf("<", JaldaLinContext.CaseSensitiveStringComparison);

            if (start < 0)
                return string.Empty;

            var temp = info.Substring(start + 1);

            var end = temp.IndexOf(">", JaldaLinContext.CaseSensitiveStringComparison);

            return temp.Substring(0, end);
        }

        /// <summary>
        /// Public and callable later, it overwrites Line, Column and the reported message from the
        /// given error.
        /// </summary>
        public void BuildCompileError(ParseException pe)
        {
            var pt = pe.GetErrorType();

            Line = pe.GetLine();
            Column = pe.GetColumn();

            string message;

            if (pt == ParseException.ErrorType.UnexpectedToken)
            {
                // An unexpected token whose bracketed name equals the string form of
                // OqlConstants.BAD_CCON is reported as an unterminated string. Any other
                // unexpected token is reported with its quote-stripped text.
                if (GetToken(pe.GetInfo()) == OqlConstants.BAD_CCON.ToString())
                    message = string.Format(
                        Localizable.Messages.LineP0_ColumnP1_UnterminatedString.Text, Line, Column);
                else
                    message = string.Format(
                        Localizable.Messages.LineP0_ColumnP1_SyntaxError_UnexpectedTokenP2.Text, Line, Column, GetProcessedInfo(pe.GetInfo()));
            }
            else
            {
                // Every other error type keeps the parser's own message text.
                message = pe.Message;
            }

            _Message = message;
        }
     }

    [Serializable]
    public class OqlTypeCheckingException : OqlException
    {
        public OqlTypeCheckingException(string message)
            : base(message)
        {
        }

        public OqlTypeCheckingException(string message, Exception innterException)
            : base(message, innterException)
        {
        }
    }

    [Serializable]
    public class QbeException : OqlException
    {
        public QbeException(string message)
            : base(message)
        {
        }

        public QbeException(string message, Exception innterException)
            : base(message, innterException)
        {
        }
    }

    [Serializable]
    public class OqlGenerationException : OqlException
    {
        public OqlGenerationException(string message)
            : base(message)
        {
        }

        public OqlGenerationException(string message, Exception innterException)
            : base(message, innterException)
        {
        }
    }
}
