namespace Selmerel.Transfer.Workflow;

/// <summary>
/// Numbered labels of parameters and enum values, given as (TextIndex)n; a label shows as its
/// number, since this source holds no text for the numbers.
/// </summary>
public enum TextIndex
{
}
