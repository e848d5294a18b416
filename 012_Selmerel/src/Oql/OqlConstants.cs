/*
 * Numeric codes for OQL tokens and grammar symbols. Token kinds start at 1001 and grammar
 * nonterminals at 2001, which keeps the two ranges apart. Every member without an explicit value
 * takes the previous value plus one.
 */
namespace Selmerel.Oql
{
    public enum OqlConstants
    {
        /// <summary>
        /// Counting up from AND = 1001, OR is 1002 and NOT is 1003. Inserting a member moves the
        /// value of every later token, which changes any number stored or compared elsewhere.
        /// </summary>
        AND = 1001,
        OR,
        NOT,
        TRUE,
        FALSE,
        CCON,
        BAD_CCON,
        BAD_IDENTIFIER,
        ICON,
        RCON,
        LP,
        RP,
        STAR,
        COMPARISON,
        EQUAL,
        COMMA,
        SEMICOLON,
        DOT,
        BAD_TOKEN,
        WHITESPACE,
        LIKE,
        DISTINCT,
        FROM,
        AS,
        ASC,
        DESC,
        COUNT,
        ORDER,
        GROUP,
        BY,
        SELECT,
        NULL,
        IS,
        WHERE,
        IN,
        BETWEEN,

        DURING,
        DAYS,
        WEEKS,
        MONTHS,
        QUARTERS,
        YEARS,

        CURRENT,
        PREVIOUS,
        NEXT,
        FISCAL,

        TODAY,
        TOMORROW,
        YESTERDAY,

        UPDATE,
        DELETE,
        INSERT,
        UPSERT,
        VALUES,
        INTO,
        SET,

        PARAMETER,
        VARIABLE,

        TERMINALIDENTIFIER,

        /// <summary>
        /// Restarting at 2001 keeps every nonterminal code above the token codes, which end at
        /// TERMINALIDENTIFIER.
        /// </summary>
        OQLSTATEMENT = 2001,
        STATEMENT,
        QUERY,
        SELECT_CLAUSE,
        FROM_CLAUSE,
        WHERE_CLAUSE,
        ORDER_BY,
        GROUP_BY,
        ELEMENTS,
        REST_ELEMENTS,
        IDENTIFIER,
        REST_IDENTIFIER,
        ELEMENT,
        ORDER_IDENTIFIERS,
        REST_ORDER_IDENTIFIER,
        ORDER_IDENTIFIER,
        ORDER_TYPE,
        GROUP_IDENTIFIERS,
        REST_GROUP_IDENTIFIER,
        EXPRESSION,
        OR_CONDITION,
        REST_OR_CONDITION,
        AND_CONDITION,
        REST_AND_CONDITION,
        CONDITION,
        IN_LIST,
        LIST,
        REST_LIST,
        REST_CONDITION,
        ATOM,

        TIME_PERIOD,
        TIME_UNIT,
        TIME_PERIOD_TENSE,
        TIME_PERIOD_DAY,
        TIME_PERIOD2,

        INSERT_STATEMENT,
        IDENTIFIER_VALUE_LIST,
        VALUE,
        VALUE_LIST,
        REST_VALUE,
        DELETE_STATEMENT,
        UPDATE_STATEMENT,
        UPSERT_STATEMENT,
        SET_NAME_VALUES,
        REST_SET_NAME_VALUE,
        SET_NAME_VALUE,
        NAME_LIST,
        REST_NAMES
    }
}
