/*
 * String-keyed dictionary with no added members, used as a set of updated flow paths.
 */
using System.Collections.Generic;

namespace Selmerel.TransferFlowUI
{
    public class KeyValueDict : Dictionary<string, string>
    {
    }
}
