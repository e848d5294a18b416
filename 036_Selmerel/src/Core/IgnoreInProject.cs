using System;
namespace Selmerel.Core
{
    // Some properties must be set to "ignored in project
    // serialization", i.e. not being serialized into a
    // project file. They can't be marked with the
    // [IgnoreProperty] attribute because they are being serialized
    // into JSON for the UI, but when all Project Files are joined
    // into a single document, these same properties must be ignored.
    // The attribute providing said functionality is this one.
    public class IgnoreInProject: Attribute
    {
    }
}
