using System;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    public class AdvancedSearchConstants : FTSConstantsBase
    {
        /// <summary>
        /// Connection string
        /// </summary>
        public const string STR_ConnectionP = "URI=file:{0}\\{1}.db";

        /// <summary>
        /// Database file template: DatabasePath_DatabaseName
        /// </summary>
        public const string STR_DBFilePathP0DBNameP1 = @"{0}\{1}.db";

        /// <summary>  Default tokenizer for the Advanced Search  </summary>
        public const string STR_DefaultTokenizer = "unicode61";

        /// <summary>  Tokenizer separator template  </summary>
        public const string STR_TokenizerSeparatorP = @" ""separators={0}""";

        /// <summary>  Search expression template  </summary>
        public const string STR_ExactSearchP = @"'""{0}""*'";
    
        public const string STR_WildcardAfterStringP = @"{0}*";

        /// <summary>  Search expression template  </summary>
        public const string STR_NearSearchP = @"'{0}'";

        /// <summary>  Constituent for the NEAR search expresion  </summary>
        public const string STR_NearSearchP0 = " NEAR/{0} ";

        /// <summary>  Constituenr for a wild card  </summary>
        public const string STR_AsteriskWildcard = "*";

        /// <summary>  Default FTS database name  </summary>
        public const string STR_FTSDatabaseName = "AdvancedSearchIndex";

        /// <summary>  Default table on the FTS database  </summary>
        public const string STR_FTSTableName = "ProjectIndex";

        /// <summary>  No filter value  </summary>
        public const string STR_NoFilter = "None";
    
        /// <summary>  New Line search constituent  </summary>
        public const string STR_NewLineIn = "\nin ";

        /// <summary>  Exception thrown if no table  </summary>
        public const string STR_SQLNoTableException = "SQL logic error\r\nno such table: ";

        /// <summary>  Column constituents of a search result (possibly FT index type)  </summary>
        public const string STR_FieldParentActionWithTemplate = "{0}: {1}";

        /// <summary>  Field constituent of a search result  </summary>
        public const string STR_FieldParentDisplayFormat = " ({0})";

        /// <summary>  Default search result: none found  </summary>
        public const string STR_NoResult = "NR";

        /// <summary>  Column constituent defaults (derived)  </summary>
        public const string STR_Rowid = "rowid";

        /// <summary>  column constituent string  </summary>
        public const string STR_NameColumn = "Name";

        /// <summary>        /// column constituent string  </summary>
        public const string STR_TypeColumn = "Type";

        /// <summary>  column constituent string  </summary>
        public const string STR_ParentColumn = "Parent";

        /// <summary>  Column constituent string  </summary>
        public const string STR_FilePathColumn = "FilePath";

        /// <summary>  Column constituent string  </summary>
        public const string STR_KeywordsColumn = "Keywords";
    
        /// <summary>  Default error code  </summary>
        public const int INT_ColumnNotFoundExceptionCode = -2146233088;
    
        /// <summary>  Default value for search proximity  </summary>
        public const int INT_SearchProximity = 10;

        /// <summary>  Number of rows to display as default  </summary>
        public const int INT_NumberOfRowsToDisplay = 6;

        /// <summary>  Icon column for the search result grid  </summary>
        public const int IconColumn = 0;

        /// <summary>  Result column for the search result grid  </summary>
        public const int ResultColumn = 1;

        /// <summary>  Type column for the search result grid  </summary>
        public const int TypeColumn = 2;

        /// <summary>  File path column for the search result grid  </summary>
        public const int FilePathColumn = 3;

        /// <summary>  Default column value for the result's name column/  </summary>
        public const int SearchResultName = 0;

        /// <summary>  Default column value for the result's type column/  </summary>
        public const int SearchResultType = 1;

        /// <summary>  Default column value for the result's parent column/  </summary>
        public const int SearchResultParent = 2;

        /// <summary>  Default column value for the result's file path column/  </summary>
        public const int SearchResultFilePath = 3;
    }
}
