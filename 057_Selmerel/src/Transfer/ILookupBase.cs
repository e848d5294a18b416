/*
 * Lookup settings for unmapped values and multiple matches: error-or-warning choice, default
 * value, handling option and multi-match option, plus read-only flags stating whether each
 * applies, on top of detached-mode support.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using Newtonsoft.Json;

namespace Selmerel.Transfer
{
    public interface ILookupBase : ISupportsDetached
    {
        UnmappedValueErrorWarning UnmappedValueErrorWarning { get; set; }
        string UnmappedValueDefault { get; set; }
        UnmappedValueOption UnmappedValueOption { get; set; }
        MultipleRecordsFoundOption MultipleMatchesFoundOption { get; set; }
        bool UnmappedValueApplicable { get; }
        bool SupportsMultipleMatches { get; }
    }
}
