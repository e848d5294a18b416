namespace Selmerel.Core;

/// <summary>
/// Defines the load flag for loading the project
/// </summary>
public enum ObjectLoadFlag
{
    /// <summary>
    /// Defines that all model is loaded form the database
    /// </summary>
    AllFromDB,

    /// <summary>
    /// Defines that all model is loaded from the file
    /// </summary>
    AllFromFile,

    /// <summary>
    /// Defines that specified object is loaded from the database
    /// </summary>
    SpecifiedFromDB,
}
