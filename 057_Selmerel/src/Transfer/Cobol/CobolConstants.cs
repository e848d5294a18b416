/*
 * Enumerations describing COBOL data-division syntax: CobolConstants and CobolPictureConstants
 * number the token and syntax-node kinds of record descriptions and of PICTURE strings, while the
 * remaining enums hold attribute values such as sign placement, usage, figurative constants and
 * default-value kinds. Every member of the two constant enums has an explicit number, so inserting
 * a member does not shift the others.
 */
namespace Selmerel.Transfer.Cobol;

public enum CobolConstants
{
    /// <summary>
    /// Keyword tokens take 1001 to 1080, rising in declaration order, e.g. PICTURE is 1001 and ZERO
    /// is 1080.
    /// </summary>
    PICTURE = 1001, ALL = 1002, ARE = 1003, BAD_IDENTIFIER = 1004, BAD_CCON = 1005, BINARY = 1006, BLANK = 1007,
    BLOCK = 1008, BY = 1009, CCON = 1010, CHARACTER = 1011, CHARACTERS = 1012, COMP = 1013, COMP1 = 1014,
    COMP2 = 1015, COMP3 = 1016, COMP4 = 1017, CODE = 1018, CONTAINS = 1019, CONTAINING = 1020, DATA = 1021,
    DEPENDING = 1022, EXTERNAL = 1023, F = 1024, FD = 1025, FILE1 = 1026, FILLER = 1027, FROM = 1028,
    GLOBAL = 1029, HIGHVALUE = 1030, IN = 1031, INDEXED = 1032, INDEX = 1033, IS = 1034,
    JUSTIFIED = 1035, KEY = 1036, LABEL = 1037, LEADING = 1038, LEFT = 1039, LINKAGE = 1040,
    LOWVALUE = 1041, MODE = 1042, NULL = 1043, OF = 1044, ON = 1045, OCCURS = 1046, OMITTED = 1047,
    PACKEDDECIMAL = 1048, POINTER = 1049, QUOTE = 1050, RECORD = 1051, RECORDING = 1052,
    RECORDS = 1053, REDEFINES = 1054, RENAME = 1055, RIGHT = 1056, RP = 1057, S = 1058, SD = 1059,
    SECTION = 1060, SEPARATE = 1061, SIGN = 1062, SIZE = 1063, SORTORDER = 1064, SPACE = 1065,
    STANDARD = 1066, STOP = 1067, COMMA = 1068, TIMES = 1069, TO = 1070, TRAILING = 1071, U = 1072,
    USAGE = 1073, V = 1074, VALUE = 1075, VARYING = 1076, WORKINGSTORAGE = 1077, WHEN = 1078,
    THRU = 1079, ZERO = 1080,
      
    /// <summary>
    /// Non-keyword token kinds continue the same range at 1081 to 1087, so every token value stays
    /// below 2000.
    /// </summary>
    IDENTIFIER = 1081,
    COMMENT = 1082,
    WHITESPACE = 1083,
    RCON = 1084,
    INTEGER = 1085,
    CURRENCYPIC = 1086,
    CHARPIC = 1087,
    
    /// <summary>
    /// Syntax-node kinds start at 2001, apart from the token kinds, and run to FILE = 2052.
    /// </summary>
    TOP_NODE = 2001,
    DATA_DIVISION = 2002,
    STORATE_DEFINITION = 2003,

    FILE_AND_SORT_DESCRIPTION = 2004,
    FD_OR_SD = 2005,
    FILE_AND_SORT_DESCRIPTION_CLAUSE = 2006,
    BLOCK_CONTAINS_CLAUSE = 2007,
    INTEGER_OR_ZERO = 2008,
    CHARACTERS_OR_RECORDS = 2009,

    RECORD_CLAUSE = 2010,
    RECORD_VARYING_PHRASE = 2011,

    LABEL_RECORDS_CLAUSE = 2012,

    VALUE_OF_CLAUSE = 2013,
    VALUE_CLAUSE = 2014,

    DATA_RECORDS_CLAUSE = 2015,

    RECORDING_MODE_CLAUSE = 2016,
    RECORD_MODE = 2017,
    CODE_SET_CLAUSE = 2018,

    QUALIFIED_DATA_NAME = 2019,
    IN_OR_OF_DATA_NAME = 2020,
    IN_OR_OF = 2021,

    LITERAL = 2022,
    FIGURATIVE = 2023,

    RECORD_DESCRIPTION = 2024,
    SINGLE_RECORD_DESCRIPTION = 2025,
    DATA_NAME = 2026,
    DATA_DESCRIPTION_CLAUSES = 2027,
    REDEFINE_CLAUSE = 2028,
    BLANK_WHEN_ZERO_CLAUSE = 2029,
    EXTERNAL_CLAUSE = 2030,
    GLOBAL_CLAUSE = 2031,
    JUSTIFIED_CLAUSE = 2032,
    OCCURS_CLAUSE = 2033,
    OCCURS_RANGE = 2034,
    OCCURS_DEPENDING_ON = 2035,
    SORT_INDEX_SPEC = 2036,
    SORT_SPEC = 2037,
    INDEX_SPEC = 2038,
    PICTURE_CLAUSE = 2039,
    PICTURE_STRING = 2040,
    SIGN_CLAUSE = 2041,
    SIGN_SPEC = 2042,
    LEADING_SEPARATE = 2043,
    TRAILING_SEPARATE = 2044,
    USAGE_CLAUSE = 2045,
    USAGE_CHOICE = 2046,
    DATA_VALUE_CLAUSE = 2047,
    LITERAL_OR_RANGE = 2048,
    MULTIPLE_LITERALS = 2049,
    VALUE_RANGE = 2050,
    CONDITION_VALUE = 2051,
    FILE = 2052,
}

/// <summary>
/// PICTURE strings use the same split, tokens from 1001 to 1010 and nodes from 2001 to 2007, and
/// these numbers overlap CobolConstants values, so a raw integer alone does not tell which enum it
/// belongs to.
/// </summary>
public enum CobolPictureConstants
{
    PICTURECHAR = 1001,
    PICTURECHARS = 1002,
    IMPLIEDDECIMAL = 1003,
    LP = 1004,
    RP = 1005,
    IMPLIEDSIGN = 1006,
    EXPLICITPLUS = 1007,
    EXPLICITMINUS = 1008,
    EXPLICITDECIMAL = 1009,
    INTEGER = 1010,
    
    TOP_NODE = 2001,
    SPEC = 2002,
    SPEC_IN_PARANTHESES = 2003,
    COUNT = 2004,
    DECIMAL_SPEC = 2005,
    DECIMAL = 2006,
    
    SIGN = 2007
}

public enum CobolSign
{
    None,
    Leading,
    Trailing,
    Separate
}

public enum CobolUsage
{
    None,
    Binary,
    Comp,
    Comp1,
    Comp2,
    Comp3,
    Comp4,
    PackedDecimal,
}

public enum CobolFigurativeConstant
{
    None,
    Space,
    Zero,
    HighValue,
    LowValue,
    Quote,
    Null,
    Specified
}

/// <summary>
/// Holds the figurative names of CobolFigurativeConstant minus Zero and in another order, so equal
/// integers name different constants, e.g. 1 is Space there but HighValue here.
/// </summary>
public enum CobolDefaultValue
{
    None,
    HighValue,
    LowValue,
    Space,
    Quote,
    Null,
    Specified
}

public enum RedefineMatchType
{
    None,
    Value,
    RegularExpression
}

/// <summary>
/// Ccon and Rcon echo the CCON and RCON token names in CobolConstants.
/// </summary>
public enum DefaultValueType
{
    None,
    Icon,
    Ccon,
    Rcon,
    Figurative,
}
