/*
 * A string-keyed dictionary of string lists that adds no members of its own.
 */
using System.Collections.Generic;

namespace Selmerel.DataContracts.Rest_Api
{
    public class KeyedListDictionary : Dictionary<string, List<string>>
    {

    }
}
