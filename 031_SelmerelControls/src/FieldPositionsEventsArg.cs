using System;
using System.Collections.Generic;

namespace Selmerel.Controls
{
    /// <summary>
    /// Arguments class passed when the position of the markers changed
    /// </summary>
    public class FieldPositionsEventsArg : EventArgs
    {
        /// <summary>
        /// New array of positions passed via arguments. <see cref="EventArgs"/> for more
        /// details
        /// </summary>
        public List<int> FieldPositions;
    }
}
