using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Selmerel.Core
{
    /// <summary>
    /// This class carries the diagnostic information relevant to Selmerel supported data providers in the current environment.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    [Serializable]
    public class DbProviderDiagnosticInfo
    {
        /// <summary>
        /// Both lists are get-only and created empty, so callers add to them rather than replacing
        /// them.
        /// </summary>
        public List<ProviderDiagnosticInfoEntry> ProviderInfos { get; } = new List<ProviderDiagnosticInfoEntry>();
        public List<string> InstalledDrivers { get; } = new List<string>();
    }
}
