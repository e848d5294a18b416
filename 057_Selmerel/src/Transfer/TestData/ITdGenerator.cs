/*
 * Contract for a processor that yields count values for one IColumn, plus enums of list names and
 * of pattern kinds (Regex, List, Computed).
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.TestData
{
    public interface ITdGenerator : IProcessor
    {
        IEnumerable<object> Generate(int count, IColumn column);
    }

    public enum GenerationListType
    {
        City,
        USCity,
        USState,
        USStateCode,
        Country,
        StreetAddress,
        FirstName,
        MiddleName,
        MiddleInitial,
        LastName,
    }

    public enum GenerationPatternType
    {
        Regex,
        List,
        Computed
    }
}
