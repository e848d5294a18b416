namespace Selmerel.WindowsControls;

/// <summary>
/// Factory for creating grid for different objects
/// </summary>
public class MultiSelectGridFactory
{
    /// <summary>
    /// Creates grid based on MultiSelectGridTypes
    /// </summary>
    /// <param name="type">MultiSelectGridTypes</param>
    /// <returns>Grid based on type</returns>
    public static MultiSelectGridBaseWPF CreateMultiSelectGrid
        (MultiSelectGridTypes type)
    {
        // Database, Function, Procedure and Flow have no grid and reach the default branch.
        MultiSelectGridBaseWPF result;
        switch (type)
        {
            #region Column

            case MultiSelectGridTypes.Column:
                result = new MultiSelectGridColumnsWPF();
                break;
            #endregion
            #region Entity
            case MultiSelectGridTypes.Entity:
                result = new MultiSelectEntityGridWPF();
                break;
            #endregion
            #region Table
            case MultiSelectGridTypes.Table:
                result = new MultiSelectGridWPF();
                break;
            #endregion
            #region Default
            default:
                // Unsupported kinds throw instead of returning null.
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
                #endregion
        }
        return result;
    }
}

/// <summary>
/// Types for different grids that can be provided by factory
/// </summary>
public enum MultiSelectGridTypes
{
    /// <summary>
    /// This type of grid is used for showing lsit of columns
    /// </summary>
    Column,
    /// <summary>
    /// A grid type to show list of entities
    /// </summary>
    Entity,
    /// <summary>
    /// This type is currently not being used
    /// </summary>
    Database,
    /// <summary>
    /// This type is currently not being used
    /// </summary>
    Function,
    /// <summary>
    /// Grid type that shows a list of tables
    /// </summary>
    Table,
    /// <summary>
    /// This type is currently not being used
    /// </summary>
    Procedure,
    /// <summary>
    /// This type is currently not being used
    /// </summary>
    Flow
}
