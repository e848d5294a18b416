/*
 * Declares an interface for items with a settable Name, and an enum of tag groups for sorting
 * items into categories.
 */
using System.Text.Json.Serialization;


namespace Selmerel.Localization;

public interface ILocNamed
{
    string Name { get; set; }
}

public enum TagGroup
{
    Cloud,
    Database,
    File,
    Report,
    EDI,
    LogicalTransformation,
    DataCleansingTransformation,
    LookupTransformations,
    Resources,
    DataWarehouse,
    AI,
    HiddenFromPackagesOtherThanDataModel,
    VectorDb
}
