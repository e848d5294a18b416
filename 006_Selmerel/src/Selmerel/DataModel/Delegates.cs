using System;

namespace Selmerel.DataModel
{
    /// <summary>
    /// Represents the method that handles the <see cref="ObjectListModified"/> event of the <see cref="DbDataModel"/> class.
    /// </summary>
    /// <param name="args">A <see cref="EventArgs"/> object that provides the event data.</param>
    public delegate void ObjectListModifiedHandler(EventArgs args);

    /// <summary>
    /// Represents the method that handles the <see cref="RelationshipListModified"/> event of the <see cref="DataModel"/> class.
    /// </summary>
    /// <param name="args">A <see cref="EventArgs"/> object that provides the event data.</param>
    public delegate void RelationshipListModifiedHandler(EventArgs args);    

    /// <summary>
    /// Represents the method that handles the <see cref="ReverseEngineerEventArgs"/> event raised while doing 
    /// database reverse engineering.
    /// </summary>
    /// <param name="args">A <see cref="ReverseEngineerEventArgs"/> object that provides information about the current table being imported and the total count of imported tables.</param>
    public delegate void ReverseEngineerEvent(ReverseEngineerEventArgs args);
}
