/*
 * Node of the tree grid's model: a view of rows plus the nodes shown beneath them.
 */
using System.Collections.Generic;
using System.Data;

namespace Selmerel.WindowsControls
{
    public class DataViewModel
    {
        public DataView View { get; set; }
        public List<DataViewModel> Children { get; set; } = new List<DataViewModel>();
    }
}
