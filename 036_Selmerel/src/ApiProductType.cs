/// <summary>
/// Product scope options, numbered 0 to 2 in declared order.
/// </summary>
public enum APIProductType
{
    All,
    Mine,
    NonActivatedOnly,
}
