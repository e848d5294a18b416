namespace Selmerel.Transfer.Security;

/// <summary>
/// Server-side variant that keeps all of the base scanning behaviour.
/// </summary>
public class SecurityResourceBuilderServer : SecurityResourceBuilder
{ }
