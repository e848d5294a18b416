/*
 * Holds the full-text search labels and shared values, such as the NULL literal, the default
 * separator keyword, the ellipsis suffix and the separator characters; AdvancedSearchConstants
 * inherits them.
 */
using System;

namespace Selmerel.Core
{
    public class FTSConstantsBase
    {
        public const string STR_AdvancedSearch = "Advanced Search";

        public const string STR_DBPath = "Database Path";

        public const string STR_DBName = "Database Name";

        public const string STR_TableName = "FTS Table Name";

        public const string STR_NewFileName = "New Filename";

        public const string STR_PreviousFileName = "Previous Filename";

        public const string STR_SearchString = "Searched String";

        public const string STR_Action = "Action";

        public const string STR_Document = "FlowDocument";

        public const string STR_Field = "Field";

        public const string STR_NULL = "NULL";

        public const string STR_DefaultSeparator = "default";

        public const string STR_TruncationSuffix = "...";

        /// <summary>
        /// An array cannot be const, hence static readonly; its elements can still be changed, and
        /// such a change is seen by every user of the field.
        /// </summary>
        public static readonly char[] STR_StringSeparators = new char[] { ' ', '.', ',', '/', '\\', '_', '*', '^', '"' };

        public FTSConstantsBase()
        {
        }
    }
}
