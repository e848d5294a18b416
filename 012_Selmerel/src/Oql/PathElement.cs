using System;
using System.Collections.Generic;

namespace Selmerel.Oql
{
    /// <summary>
    /// Describes an OQL path in terms of only the element name and
    /// the name of the immediate parent. Used to store result elements 
    /// in reports exported from AW5.
    /// </summary>
    [Serializable]
    public class PathElement
    {
        /// <summary>
        /// The name of just the element itself.
        /// </summary>
        public string ElementName;
        
        /// <summary>
        /// The name of the element's parent.
        /// </summary>
        public string ObjectName;

        /// <summary>
        /// The full OQL path of the element.
        /// </summary>
        public string Path;
    }

    /// <summary>
    /// A list of <see cref="PathElement"/>s.
    /// </summary>
    [Serializable]
    public class PathElementList : List<PathElement>
    {
    }
}
