/*
 * Carries a sort order and a sort expression to event handlers; the order is fixed at
 * construction, while a handler can replace the expression.
 */
using System;

using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public class SortEventArgs : EventArgs
    {
        private readonly SortOrder _SortOrder;
        /// <summary>
        /// The constructor overwrites this initial value, so a null argument leaves it null.
        /// </summary>
        private string _SortExpression = String.Empty;

        public SortEventArgs(SortOrder sortOrder, string sortExpression)
        {
            _SortOrder = sortOrder;
            _SortExpression = sortExpression;
        }

        public SortOrder SortOrder
        {
            get { return _SortOrder; }
        }

        public string SortExpression
        {
            get { return _SortExpression; }
            set { _SortExpression = value; }
        }
    }
}
