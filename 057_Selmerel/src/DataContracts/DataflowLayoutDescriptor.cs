/*
 * Lists the field descriptors of the layout that belongs to a named action.
 */
using System.Collections.Generic;

namespace Selmerel.DataContracts
{
    public class DataflowLayoutDescriptor
    {
        public string ActionName { get; set; }
        public List<FieldDescriptor> Fields { get; set; }
    }
}
