/*
 * Carries a filter name and, optionally, its expression text; after the one-argument constructor
 * FilterExressionText stays null.
 */
using System;

namespace Selmerel.WindowsControls
{
    public class FilterEventArgs : EventArgs
    {
        public string FilterExressionText;
        public string FilterName;

        public FilterEventArgs(string filterName)
        {
            FilterName = filterName;
        }

        public FilterEventArgs(string filterName, string filterExpressionText)
        {
            FilterName = filterName;
            FilterExressionText = filterExpressionText;
        }
    }
}
