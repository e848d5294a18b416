/*
 * Verification hook; when omitted, contextIndex defaults to -1 and contextType to null.
 */
using Selmerel.Core;

namespace Selmerel.Core;

public interface IVerifiable
{
    void Verify(VerificationContext context, int contextIndex = -1, object contextType = null);
}
