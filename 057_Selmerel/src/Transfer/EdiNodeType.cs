/*
 * EDI node kinds, from interchange and group boundaries to transactions, plus Invalid and Eof.
 */
namespace Selmerel.Transfer;

public enum EdiNodeType
{
    None,
    StartInterchange,
    StartFunctionalGroup,
    Transaction,
    EndFunctionalGroup,
    EndInterchange,
    Invalid,
    Eof
}
