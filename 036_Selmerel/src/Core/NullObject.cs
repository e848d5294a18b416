namespace Selmerel.Core;

/// <summary>
///     This class was developed to replace the CDBNullValue. It simply serves as a Null value. Do not use for other
///     purposes.
/// </summary>
[Serializable]
public class NullObject
{
}
