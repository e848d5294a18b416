namespace Selmerel.Core;

/// <summary>
/// Names of the placeholder meta that RestApiLayoutHelper.CreateRestMetaPlaceHolder builds: the
/// body object and its one referenced child.
/// </summary>
public static class RestMetaPlaceHolder
{
    public const string BodyName = "Body";
    public const string RootName = "root";
}
