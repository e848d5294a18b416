using System.Windows;
using System.Windows.Input;

namespace Selmerel.WindowsControls;

public class DiagramObjectEventArgs : EventArgs
{
     /// <summary>
     /// DocPoint and Modifiers are not set here. They stay at their defaults, a zero point and
     /// Key.None, until the raiser assigns them.
     /// </summary>
     public DiagramObjectEventArgs(IDiagramObject diagramObject, MouseButton buttons, Key key, bool doubleClick)
     {
          DiagramObject = diagramObject;
          // Buttons holds a single MouseButton value, not a combination.
          Buttons = buttons;
          Key = key;
          DoubleClick = doubleClick;
     }

     /// <summary>
     /// Gets the object that triggered the event.
     /// </summary>
     public IDiagramObject DiagramObject { get; }

     /// <summary>
     /// Gets a value that indicates which buttons are pressed.
     /// </summary>
     public MouseButton Buttons { get; }

     /// <summary>
     /// Gets a value that indicates which key is pressed.
     /// </summary>
     public Key Key { get; }

     /// <summary>
     /// Gets or sets the location (in document coordinates) of the item selected.
     /// </summary>
     public Point DocPoint { get; set; }

     /// <summary>
     /// Gets or sets whether the selected item was double-clicked.
     /// </summary>
     public bool DoubleClick { get; set; }

     /// <summary>
     /// Gets or sets the value of modifier keys when the event is fired.
     /// </summary>
     public Key Modifiers { get; set; }
}

/// <summary>
/// There is no constructor, so DiagramObject is null until it is assigned.
/// </summary>
public class DiagramSelectionEventArgs : EventArgs
{
     /// <summary>The object underneath the mouse when the event was generated.</summary>
     public IDiagramObject DiagramObject { get; set; }
}
