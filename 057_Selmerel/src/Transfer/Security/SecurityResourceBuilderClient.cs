/*
 * Client-side builder that adds no members to the shared base behavior.
 */
namespace Selmerel.Transfer.Security;

public class SecurityResourceBuilderClient : SecurityResourceBuilder
{ }
