namespace Selmerel.Core;

/// <summary>
/// A list class for <see cref="RegressionJobInfo"/>
/// </summary>
public class RegressionJobInfoList : NamedObjectList<RegressionJobInfo>
{
}
