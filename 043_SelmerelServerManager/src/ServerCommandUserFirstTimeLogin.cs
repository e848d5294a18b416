/*
 * Login command that differs from the standard one only by its descriptor, which marks it as step
 * one in cloud deployments.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
	public class ServerCommandUserFirstTimeLogin : ServerCommandUserLogin
	{
		public ServerCommandUserFirstTimeLogin()
		{
			Descriptor = JaldaLinContext.IsCloudDeployment ?
				Localizable.Commands.ServerCommandUserFirstTimeLoginAsStepOne : Localizable.Commands.ServerCommandUserFirstTimeLogin;
		}
	}
}
