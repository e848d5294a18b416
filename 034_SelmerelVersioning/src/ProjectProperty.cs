/*
 * A named string value held in a ProjectPropertyList.
 */
using Selmerel.Core;

namespace Selmerel.Versioning
{
    public class ProjectProperty : NamedBase
    {
        public string Value { get; set; }
    }
}
