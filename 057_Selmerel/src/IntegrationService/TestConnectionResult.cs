/*
 * Reports a connection test: whether it succeeded, plus its messages.
 */
namespace Selmerel.IntegrationService
{
   public class TestConnectionResult
   {
      public string[] Messages;

      public bool CompletedSuccessfully { get; set; }
   }
}
