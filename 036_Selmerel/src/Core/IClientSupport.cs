/*
 * Lists the available functions and sends email from a mail setup.
 */
namespace Selmerel.Core
{
	public interface IClientSupport
	{
		FunctionInfo[] GetFunctions();
		void SendEmail(MailSetup setup);
	}
}
