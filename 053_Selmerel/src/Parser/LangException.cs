/*
 * Defines the exception type the parser raises and an extension that classifies query context
 * types. The message-based constructors record LangMessageInfo entries in LangErrorInfos and pass
 * the first entry's message to the base exception. The Token, ErrorType and LangErrorInfo
 * accessors all read from the head of that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
    /// <summary>
    /// IsExpression is true only for the five context types listed in Expressions, found by a
    /// linear scan.
    /// </summary>
    public static class AqlContextTypeExtension
    {
        private static readonly AqlContextType[] Expressions = { AqlContextType.SelectItem, AqlContextType.Where, AqlContextType.OrderByItem, AqlContextType.GroupBy, AqlContextType.WhereCondition };
        public static bool IsExpression(this AqlContextType type)
        {
            return Expressions.Contains(type);
        }
    }

    [Serializable]
    public class LangException : CPException
    {
        /// <summary>
        /// The info is built twice from the same arguments: once to supply the base message and
        /// once to be stored.
        /// </summary>
        public LangException(LangErrorType errorType, LangProcessingStep step, LexerToken? token = null, string? additionalInfo = null) :
            base(new LangMessageInfo(errorType, step,token, additionalInfo).Message)
        {
            var info = new LangMessageInfo(errorType, step,token, additionalInfo);
            LangErrorInfos.Add(info);
        }

        /// <summary>
        /// With no infos, the base message is null and the list stays empty. Token and ErrorType
        /// then return null and None, while LangErrorInfo throws because First finds no element.
        /// </summary>
        public LangException(params LangMessageInfo[] infos)
            :base(infos.FirstOrDefault()?.Message)
        {
            LangErrorInfos.AddRange(infos);
        }

        /// <summary>
        /// Wraps a plain message together with its source range; InterpolatedProcessor raises its
        /// errors in this form.
        /// </summary>
        public LangException(EditorTextRange textRange, string message) : base(message)
        {
            var info = new LangMessageInfo(message)
            {
                TextRange = textRange
            };
            LangErrorInfos.Add(info);
        }

        /// <summary>
        /// Returns the token of the first message info.
        /// </summary>
        public LexerToken? Token => LangErrorInfos.FirstOrDefault()?.Token;

        /// <summary>
        /// Returns the error type of the first message info.
        /// </summary>
        public LangErrorType ErrorType => LangErrorInfos.FirstOrDefault()?.ErrorType ?? LangErrorType.None;

        /// <summary>
        /// Returns a List of Lang exception info.
        /// </summary>
        public LangMessageInfoList LangErrorInfos { get; set; } = [];

        public LangMessageInfo LangErrorInfo => LangErrorInfos.First();

        public LangException(string message) : base(message)
        {
            var info = new LangMessageInfo(message);
            LangErrorInfos.Add(info);
        }
        public LangException(string message, Exception innerException) : base(message, innerException)
        {
            var info = new LangMessageInfo(message);
            LangErrorInfos.Add(info);
        }

        public LangException(LangErrorType errorType, LexerToken token, params IExpectedToken[] expectedTokens) : base(new LangMessageInfo(errorType, token, expectedTokens).Message)
        {
            var info = new LangMessageInfo(errorType, token, expectedTokens);
            LangErrorInfos.Add(info);
        }

        public LangException(LangErrorType errorType, LexerToken token, ParserProductType expectedProduct) :
            base(new LangMessageInfo(errorType, token, expectedProduct).Message)
        {
            var info = new LangMessageInfo(errorType, token, expectedProduct);
            LangErrorInfos.Add(info);
        }

        protected LangException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext)
        {
        }
        public AutoCompleteInfo AutoCompleteInfo { get; set; }
    }
}
