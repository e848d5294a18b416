/*
 * Assigns numeric codes to grammar symbols, with terminal tokens in the 1000 range and grammar
 * rule names in the 2000 range, so the thousands digit tells the two groups apart.
 */
namespace Selmerel.RulesEngine
{
    public enum RulesConstants
    {
        /// <summary>
        /// Terminal tokens run from 1001 to 1038 with no gaps; a new token belongs after 1038 to
        /// keep existing codes stable.
        /// </summary>
        IN = 1001,
        NOTIN = 1002,
        AND = 1003,
        OR = 1004,
        NOT = 1005,
        TRUE = 1006,
        FALSE = 1007,
        NULL = 1008,
        /// <summary>
        /// NULLINTEGER through NULLDATE give one typed null token per value type beside the untyped
        /// NULL.
        /// </summary>
        NULLINTEGER = 1009,
        NULLREAL = 1010,
        NULLSTRING = 1011,
        NULLBOOLEAN = 1012,
        NULLDATE = 1013,
        CCON = 1014,
        CCONWITHAT = 1015,
        BAD_CCON = 1016,
        DCON = 1017,
        BAD_IDENTIFIER = 1018,
        ICON = 1019,
        RCON = 1020,
        LP = 1021,
        RP = 1022,
        MULTIPLY = 1023,
        DIVIDE = 1024,
        MODULO = 1025,
        PLUS = 1026,
        MINUS = 1027,
        COMPARISON = 1028,
        COMMA = 1029,
        SEMICOLON = 1030,
        DOT = 1031,
        /// <summary>
        /// Subtracting 1000 from a terminal code gives its place in the list; for example,
        /// BAD_TOKEN is 1032, the 32nd token.
        /// </summary>
        BAD_TOKEN = 1032,
        WHITESPACE = 1033,
        LSB = 1034,
        RSB = 1035,
        TERMINALIDENTIFIER = 1036,
        DATECONSTANT = 1037,
        DATECONSTANTWITHOFFSET = 1038,
        /// <summary>
        /// Rule symbols run from 2001 to 2021 with no gaps, and several rules have a REST_
        /// companion on the next code, as FACTOR 2011 and REST_FACTOR 2012.
        /// </summary>
        FINAL_EXPR = 2001,
        EXPRESSION = 2002,
        OR_CONDITION = 2003,
        REST_OR_CONDITION = 2004,
        AND_CONDITION = 2005,
        REST_AND_CONDITION = 2006,
        CONDITION = 2007,
        REST_CONDITION = 2008,
        TERM = 2009,
        REST_TERM = 2010,
        FACTOR = 2011,
        REST_FACTOR = 2012,
        UNARY_ATOM = 2013,
        ATOM2 = 2014,
        ATOM = 2015,
        IDENTIFIER_OR_FUNCTION = 2016,
        IDENTIFIER = 2017,
        REST_IDENTIFIER = 2018,
        ARGUMENT_LIST = 2019,
        REST_ARGUMENTS = 2020,
        INDEXER_ARGUMENT = 2021,
    }
}
