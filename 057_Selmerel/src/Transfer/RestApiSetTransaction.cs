/*
 * Transaction type for REST API set documents, whose undo toggle does nothing and whose text is
 * empty.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class RestApiSetTransaction : DocumentTransactionBase
{
    public override void ToggleForUndo()
    {
    }
    public override string BuildText()
    {
       return "";
    }
}
