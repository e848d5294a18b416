namespace Selmerel.Parsers.Atl;

/// <summary>
/// Marks a command whose expression is applied to every field of the dataset in turn; its
/// expression is checked with the single-field interpreter.
/// </summary>
public interface IAllFieldTransformation
{
}
