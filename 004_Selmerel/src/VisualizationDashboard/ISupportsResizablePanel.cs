/*
 * Contract with two hooks, OnBeforeDragEnter and OnAfterDragEnter, for resizable panels.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.VisualizationDashboard;
 public interface ISupportsResizablePanel
{
    void OnBeforeDragEnter();
    void OnAfterDragEnter();
}
