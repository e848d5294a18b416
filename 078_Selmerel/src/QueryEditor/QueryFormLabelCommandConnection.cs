/*
 * Toolbar label command built from the localized shared connection strings.
 */
using Selmerel.Localization;
using Selmerel.UserInterface.WrapperContainers.Commands;

namespace Selmerel.QueryEditor
{
	public class QueryFormLabelCommandConnection : UiBarLabelCommand
		{
			public QueryFormLabelCommandConnection() : base(Localizable.Strings.SharedConnection,Localizable.Strings.SharedConnection, Localizable.Menu.SharedConnection,-1)
			{
				
			}
		}
}
