/*
 * Validates the Cassandra connection step of a transfer wizard before the user may advance,
 * filling the source item's DbInfo either from the editor control or from a named shared
 * connection. CanMoveNext drives the flow: it builds the connection info, checks credentials,
 * calls TestConnection, and for a non-shared connection records it through SaveConnectionMru.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.NoSql;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "Cassandra", Title="Cassandra Connection", Tooltip="Cassandra Connection")]
	public class WizardPageCassandraConnectionWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType
		{
			get { return typeof(CassandraConnectionEditorControlWPF); }
		}

		public override bool CanMoveNext
		{
			get
			{
				// Any exception thrown while building, checking or testing the connection is
				// caught below, shown as an error box and turned into false, so the wizard stays
				// on this page.
				try
				{
					var data = ItemData as DataflowItemDataSourceCassandra;
					if (data is null)
						return false;

					if (!data.SharingConnection)
					{
						data.DbInfo = ((CassandraConnectionEditorControlWPF)editorControl).GetConnectInfo();
						data.DbInfo.IsNoSql = true;
						if (!((CassandraConnectionEditorControlWPF)editorControl).AreCredentialsValid(data.DbInfo, true))
							return false;
						TestConnection(data.DbInfo);
						SaveConnectionMru(data.DbInfo);
					}
					else
					{
						if (string.IsNullOrEmpty(data.SharedConnectionName))
						{
							InfoBoxWPF.Show(Messages.PleaseSelectASharedConnection.Text);
							return false;
						}

						// A shared connection is only tested and is not added to the Mru list,
						// unlike the branch above.
						var info = new DatabaseInfo(DesignerContext.DocumentContext.NoSqlConnections[data.SharedConnectionName].DbInfo);
						data.DbInfo = info;
						TestConnection(data.DbInfo);
					}

					return true;
				}
				catch (Exception exc)
				{
					InfoBoxWPF.ShowError(exc.Message);
					return false;
				}
			}
		}

		public void TestConnection(DatabaseInfo dbInfo)
		{
			var connection = new CassandraConnection(dbInfo);

			connection.TestConnection();
		}

		public void SaveConnectionMru(DatabaseInfo dbInfo)
		{
			// The Mru entry is labelled with server, keyspace and user, and stores the whole
			// DbInfo as XML under the editor control's MruTagName.
			string mruInstanceName = string.Format(Localizable.Strings.ServerP0KeyspaceP1UserP2, dbInfo.Server, dbInfo.Keyspace, dbInfo.User);
			JaldaLinContext.UserContext.AddMruInstance(((CassandraConnectionEditorControlWPF)editorControl).MruTagName, mruInstanceName, dbInfo.ClassObjectToXml(), null);
		}
	}
}
