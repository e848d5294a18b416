/*
 * Resolves a diagram view to its view component, whether the view is the component itself or a
 * wrapper around one.
 */
using Selmerel.WindowsControls;
using System;

namespace Selmerel.TransferFlowUI
{
    internal static class DiagramExtensions
    {
        /// <summary>
        /// A wrapper whose WrappedObject is not a component yields null. Any other view, including
        /// null, throws InvalidOperationException.
        /// </summary>
        public static IDiagramViewComponent GetView(this IDiagramView view)
        {
            if (view is IDiagramViewComponent)
            {
                return view as IDiagramViewComponent;
            }
            else if (view is IDiagramWrapperObject)
            {
                return ((IDiagramWrapperObject)view).WrappedObject as IDiagramViewComponent;
            }
            else
            {
                throw new InvalidOperationException("Invalid view type");
            }
        }
    }
}
