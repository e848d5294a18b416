using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// The saved state of one sort key of a transform.
    /// </summary>
    public class SortKeyState
    {
        public string FieldName { get; set; }

        public SortOrder SortOrder { get; set; }
    }
}
