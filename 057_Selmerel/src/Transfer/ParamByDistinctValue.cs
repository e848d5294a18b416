/*
 * Keeps one parameter per distinct current-value string and stores the info's distinct form. The
 * first info with a given string wins; later duplicates and infos whose string is null are
 * dropped.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Versioning;

namespace Selmerel.Transfer;

public class ParamByDistinctValue : Dictionary<string, ParameterInfoBase>
{
    public void Add(ParameterInfoBase info)
    {
        string distinctString = info.GetCurrentValueStringForDistinct();
        ParameterInfoBase distinct = info.GetParameterInfoForDistinct();
        if (distinctString == null) return;

        if (ContainsKey(distinctString)) return;

        Add(distinctString, distinct);
    }
}
