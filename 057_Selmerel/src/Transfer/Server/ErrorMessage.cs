/*
 * JSON shape of a server error reply, read for its Error field.
 */
namespace Selmerel.Transfer.Server;

public class ErrorMessage
{
   public string Error { get; set; } = string.Empty;
}
