/*
 * Codes for QBE tokens from 1001 and grammar symbols from 2001, numbered in declaration order.
 */
namespace Selmerel.Qbe
{
    public enum QbeConstants
    {
        PLUS = 1001,
        MINUS,
        COMPARISON,
        COMMA,
        BETWEEN,
        SEMICOLON,
        NULL,
        TEE,
        LITERAL,
        WHITESPACE,
        
        QBE_EXPRESSION = 2001,
        EXPRESSION,
        LIST,
        REST_LIST,
        TERM,
        ATOM,
        ATOM_BASE
    }
}
