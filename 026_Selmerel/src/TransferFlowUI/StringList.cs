/*
 * List of strings that adds only an empty constructor and a copying constructor.
 */
using System.Collections.Generic;

namespace Selmerel.TransferFlowUI
{
    public class StringList: List<string>
    {
        public StringList()
        {

        }
        public StringList(IEnumerable<string> collection) : base(collection)
        {

        }
    }
}
