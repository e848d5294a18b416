/*
 * A name/value pair shown in the debugger as Name=Value, and HeaderList, a plain list of such
 * pairs.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Selmerel.Core
{
    [DebuggerDisplay("{Name}={Value}")]
    public class HeaderNameValue
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

	public class HeaderList : List<HeaderNameValue>
	{
	}
}
