using Selmerel.Core;
using System;

namespace Selmerel.Transfer;

/// <summary>
/// Represents a field of a file layout.
/// </summary>
/// <remarks>
/// An instance of this class stores layout information of a field in a layout.
/// Each file layout (collection/json) contains a list of fields, each of which is represented by an instance
/// of this class. The instance stores layout information of the field, such as name, data type, length
/// and various options affecting some aspects of reading or writing operations(for example, default value,
/// padding, etc.). These properties are documented below.
/// </remarks>
[Serializable]
public class JsonLayoutField : BaseField
{
    public JsonLayoutField()
    {
    }

    public JsonLayoutField(BaseField field)
        : base(field)
    {
        // The path is copied only from another JSON field; an unset path stays unset so the getter
        // keeps falling back to Name.
        if (field is JsonLayoutField jsonlf)
        {
            FieldPath = jsonlf.FieldPath;
        }
    }

    public JsonLayoutField(IMetaElement element)
        : base(element)
    {
    }

    private string _FieldPath;

    public string FieldPath
    {
        get
        {
            // An empty or null path falls back to the field name, so renaming the field changes
            // the path unless one was set.
            if (!string.IsNullOrEmpty(_FieldPath))
            {
                return _FieldPath;
            }
            return Name;
        }
        set
        {
            _FieldPath = value;
        }
    }
}
