/*
 * Wizard page for a NoSQL connection. CanMoveNext tests the connection through the inner provider
 * control and, on success, records it in the MRU list. An inner control that is not an
 * INoSqlControl blocks without a message, and any exception is shown by its message text and
 * blocks.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "NoSql", Title = "NoSql Connection", Tooltip = "NoSql Connection")]
	public class WizardPageNoSqlConnectionWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(NoSqlConnectionControlWPF);

		public override bool CanMoveNext
		{
			get
			{
				try
				{
					var noSqlConnectionControl = editorControl as NoSqlConnectionControlWPF;
					if (noSqlConnectionControl.Control is INoSqlControl noSqlControl)
					{
						noSqlControl.TestConnection();

						var mru = GetMRUString(noSqlConnectionControl);
						// Runs only after TestConnection returns, so a failed test never reaches
						// the MRU list.
						JaldaLinContext.UserContext.AddMruInstance(NoSqlConnectionControlWPF.NoSqlMru, mru,
																	XmlConverter.ClassObjectToXml(
																		noSqlConnectionControl.SharedConnectionItemData.DbInfo));

						return true;
					}

					return false;
				}
				catch (Exception exception)
				{
					InfoBoxWPF.ShowError(exception.Message);
					return false;
				}
			}
		}

		/// <summary>
		/// Builds the MRU text: DynamoDB entries list the provider, keys, region and ARN, while
		/// other providers list the provider, server and user.
		/// </summary>
		private string GetMRUString(NoSqlConnectionControlWPF Control)
		{
			if (Control.SharedConnectionItemData.DbInfo.NoSqlProvider == NoSqlProviderType.DynamoDb)
			{
				return
					$"Provider:{Control.SharedConnectionItemData.DbInfo.NoSqlProvider}; AccessKey:{Control.SharedConnectionItemData.DbInfo.DynamoDBAccessKey}; SecretKey: {Control.SharedConnectionItemData.DbInfo.DynamoDBSecretKey}; Region: {Control.SharedConnectionItemData.DbInfo.RegionEndpoint}; ARN: {Control.SharedConnectionItemData.DbInfo.DynamoDBARN};";
			}
			return
				$"Provider:{Control.SharedConnectionItemData.DbInfo.NoSqlProvider}; Server:{Control.SharedConnectionItemData.DbInfo.Server}; User:{Control.SharedConnectionItemData.DbInfo.User};";
		}
	}
}
