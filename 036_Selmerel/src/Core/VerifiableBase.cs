/*
 * Supplies an empty Verify that derived types can override to report verification errors.
 */
using System;
using System.Xml.Serialization;

namespace Selmerel.Core;
[Serializable ()]
public class VerifiableBase : IVerifiable
{
    public virtual void Verify (VerificationContext context, int contextIndex = -1, object contextType = null)
    {
    }
}
