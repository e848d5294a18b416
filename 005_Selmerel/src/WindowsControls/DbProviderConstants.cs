/*
 * Holds string constants for a diagram name and for a change-provider name and description.
 */
namespace Selmerel.WindowsControls;

public static class DbProviderConstants
{
  public const string Diagram = nameof(Diagram);
  public const string ChangeProviderDisplayName = "ChangeProvider";
  public const string ChangeProviderDescription = "Change Provider";
}
