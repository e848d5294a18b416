using Selmerel.Core;
using Selmerel.Localization;
using System;
using Newtonsoft.Json;

namespace Selmerel.Oql
{
    /// <summary>
    /// Represents the oQL constant class.
    /// </summary>
    public class OqlConstant : OqlBase
    {
        /// <summary>
        /// The core type is kept next to DataType (the CLR type), because the SQL dom needs the
        /// core type.
        /// </summary>
        private readonly DataType coreDataType;

        /// <summary>
        /// Gets or sets the constant token.
        /// </summary>
        public string Token;

        /// <summary>
        /// Initializes a new instance of the <see cref="OqlConstant"/> class.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="dataType"></param>
        public OqlConstant(string token, DataType dataType)
        {
            Token = token;
            DataType = dataType.GetSystemType();
            coreDataType = dataType;
        }

        /// <summary>
        /// Accepts the visitor class.
        /// </summary>
        /// <param name="visitor">Visitor implementing SelmerelQueryLanguage_Visitor Interface.</param>
        public override void Accept(OqlVisitorBase visitor)
        {
           visitor.VisitConstant(this);
        }

        #region implemented abstract members of OqlBase

        /// <summary>
        /// skips the type checking for the Expression constant.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        public override void TypeCheck(OqlDom oql)
        {
            //Nothing to check yet.
        }

        /// <summary>
        /// Returns a string that represents the current OQL Constant.
        /// </summary>
        /// <param name="spaces">The Spaces.</param>
        /// <returns>A <see cref="string"/> value that represents the current OQL Constant.</returns>
        public override string ToString(string spaces)
        {
            return Token;
        }

        /// <summary>
        /// Returns the token.
        /// </summary>
        /// <param name="oql">The Object Query Language document.</param>
        /// <returns>A <see cref="string"/> value that represents the token.</returns>
        public override string GetSQL(OqlDom oql)
        {
            // The token is written into SQL exactly as it was parsed, including any quotes, with
            // no escaping or parameterizing.
            return Token;
        }

        /// <summary>
        /// Gets a generic SQL dom element which corresponds to the constant.
        /// </summary>
        /// <param name="oql">The OQL Document.</param>
        /// <returns>Returns a SqlConstant object which corresponds to the OqlConstant.</returns>
        public override object GetSqlDom(OqlDom oql)
        {
            // The value is the raw token, including quotes. GetTokenWithoutQuotes gives the
            // unquoted form.
            return new SqlConstant()
            {
                DataType = this.coreDataType,
                Value = this.Token
            };
        }

        #endregion

        /// <summary>
        /// Returns the token without leading and ending quotes.
        /// </summary>
        /// <returns>Token without leading and ending quotes.</returns>
        public string GetTokenWithoutQuotes()
        {
            string tokenWithoutQuotes = Token;

            // Each end is stripped separately, so an unbalanced token such as "'abc" still loses
            // its one quote. A single "'" becomes an empty string.
            if (tokenWithoutQuotes.Length > 0 && tokenWithoutQuotes[0] == '\'')
            {
                tokenWithoutQuotes = tokenWithoutQuotes.Substring(1);
            }

            if (tokenWithoutQuotes.Length > 0 && tokenWithoutQuotes[tokenWithoutQuotes.Length - 1] == '\'')
            {
                // Quotes doubled inside the value are left as they are.
                tokenWithoutQuotes = tokenWithoutQuotes.Substring(0, tokenWithoutQuotes.Length - 1);
            }

            return tokenWithoutQuotes;
        }
    }
}
