using System;
using Selmerel.Localization;

namespace Selmerel.Core;

/// <summary>
/// Raised where a case or feature has no implementation yet.
/// </summary>
[Serializable]
public class CPNotYetImplementedException : CPException
{
    public CPNotYetImplementedException()
        : base(Localizable.Messages.NotYetImplemented.Text)
    {
    }
}
