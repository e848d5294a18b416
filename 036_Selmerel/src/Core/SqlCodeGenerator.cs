/*
 * Holds the generator's shared state: the output buffer, the indentation level, the provider, the
 * database info and the root node. GenerateSql optionally lets SyntaxModifier replace the root,
 * visits it once, and returns everything in the buffer.
 */
using System.Text;

namespace Selmerel.Core
{
    public abstract partial class SqlCodeGenerator : SqlVisitorBase, ISqlCodeGenerator
    {
        /// <summary>
        /// Only ever appended to, never cleared, so GenerateSql returns everything written since
        /// construction.
        /// </summary>
        protected readonly StringBuilder Builder = new();
        protected bool IncludeTableAliasInUpdateColumns;
        protected readonly DatabaseInfo DbInfo;
        protected int IndentLevel;
        protected readonly IDbProvider Provider;
        private SqlBase SqlBase;
        protected int selectColumnIndex;
        internal SqlSyntaxModifierBase SyntaxModifier;
        private int lengthAtNewline;

        /// <summary>
        /// Gives three spaces per level, so level 2 gives six spaces. A negative level would make
        /// the string constructor throw, so every increment must be matched by a decrement.
        /// </summary>
        private string IndentSpaces
        {
            get
            {
                return IndentLevel != 0 ? new string(' ', IndentLevel * 3) : string.Empty;
            }
        }

        protected string NewLine => "\n" + IndentSpaces;

        public string GenerateSql()
        {
            // The stored root is replaced by the modified tree, so a later call starts from the
            // rewritten version.
            SqlBase = SyntaxModifier != null ? SyntaxModifier.ModifySyntax(SqlBase) : SqlBase;
            SqlBase.CallAccept(this);
            return Builder.ToString();
        }

        /// <summary>
        /// Counts the characters since the last AppendNewLine. Raw "\n" or AppendLine writes do not
        /// reset it.
        /// </summary>
        private int LineLength => Builder.Length - lengthAtNewline;

        protected void AppendNewLine()
        {
            // Records the buffer length after the newline and indentation, so LineLength starts
            // counting from zero on the new line.
            Builder.Append(NewLine);
            lengthAtNewline = Builder.Length;
        }

        public string GenerateSql(IHasDynamicPushdownInfo info)
        {
            SqlBase = SyntaxModifier != null ? SyntaxModifier.ModifySyntax(SqlBase, info) : SqlBase;
            SqlBase.CallAccept(this);
            return Builder.ToString();
        }

        protected SqlCodeGenerator(SqlBase query, IDbProvider provider, DatabaseInfo dbInfo = null)
        {
            DbInfo = dbInfo;
            Provider = provider;
            SqlBase = query;
        }
    }
}
