using System;
using System.Collections;
using Selmerel.Localization;

namespace Selmerel.Core
{
    public class Comparers
    {
        // The SlashInsensitiveComparer is basically a CurrentCultureIgnoreCase comparer that treats forward slash and
        // backslash as identical values. This is important for the TCreate expression evaluator, since that treats
        // file separators as identical values. Since the evaluation engine doesn't have explicit knowledge of the
        // connections used an expression parameter, it simply uses a string comparer for all objects. In the case of
        // someone trying to evaluate an expression between two recordsets, where one is an S3 file and the other a
        // local file, we'd need to be able to make slash and backslash identical. Using SlashInsensitiveComparer is
        // still case-insensitive, since that's the comparison mode used in the expression language, but it ensures
        // that forward and backward slash are also treated the same.
        public readonly StringComparer CaseInsensitiveComparer = SlashBackslashInsensitiveComparer.Instance;
        public readonly StringComparison CaseInsensitiveStringComparison = Localizable.CaseInSensitiveStringComparison;

        public readonly StringComparer CaseSensitiveComparer = Localizable.CaseSensitiveComparer;
        public readonly StringComparison CaseSensitiveStringComparison = Localizable.CaseSensitiveStringComparison;

        /// <summary>
        /// Defaults to case-sensitive; when false, metadata names also ignore slash direction.
        /// </summary>
        public bool IsMetadataCaseSensitive { get; set; } = true;

        public StringComparer MetadataComparer =>
            IsMetadataCaseSensitive ? CaseSensitiveComparer : CaseInsensitiveComparer;
    }
    /// <summary>
    /// Case-insensitive comparer under the current culture where '\\' and '/' compare equal, e.g.
    /// "A\\b" equals "a/B".
    /// </summary>
    public sealed class SlashBackslashInsensitiveComparer : StringComparer
    {
        public static readonly SlashBackslashInsensitiveComparer Instance = new();

        private static readonly StringComparer BaseComparer = StringComparer.CurrentCultureIgnoreCase;

        public override int Compare(string first, string second) =>
            BaseComparer.Compare(NormalizeSlashes(first), NormalizeSlashes(second));

        public override bool Equals(string first, string second) =>
            BaseComparer.Equals(NormalizeSlashes(first), NormalizeSlashes(second));

        /// <summary>
        /// The hash uses the same normalization as Equals, so the comparer stays consistent in
        /// dictionaries and hash sets.
        /// </summary>
        public override int GetHashCode(string obj) =>
            BaseComparer.GetHashCode(NormalizeSlashes(obj));

        /// <summary>
        /// Null stays null, so null inputs compare like they do in the base comparer.
        /// </summary>
        private static string NormalizeSlashes(string input) =>
            input?.Replace('\\', '/');
    }
}
