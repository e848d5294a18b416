/*
 * Prepares a dataflow document whose actions read from or load into a data model before the run.
 * IsApplicable checks the document for fact, SCD and DV loaders in a supplied non-preview job, and
 * for data-model or Adm-provider sources in any job. Process walks a snapshot of the item data and
 * passes each item to a local helper. Loader helpers verify the action, then replace its layout,
 * connection and table info with those of the model entity. Sources are handed to multi-pass
 * preprocessors, and GetDataModelInfo gets the model info from the provider or from the in-process
 * server.
 */
using System.Data.Common;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow
{
	internal class DataModelActionsPreprocessor : IDocumentProcessor
	{
		public DocumentEvents ApplicableEvents => DocumentEvents.Running | DocumentEvents.RegressionBaseline | DocumentEvents.RegressionCurrent;

		public bool IsApplicable (FlowDocument document, Job job = null)
		{
			// When job is null, job?.IsPreview == false is false, so loaders make the document
			// applicable only for a non-preview job; sources need no job.
			return document.Actions.Any (item =>
				(item.ItemData is DataflowItemDataFactLoad && job?.IsPreview == false) ||
				(item.ItemData is DataflowItemDataScd && job?.IsPreview == false) ||
				(item.ItemData is DataflowItemDataDvLoad && job?.IsPreview == false) ||
				item.ItemData is DataflowItemDataSourceDataModel ||
				(item.ItemData is DataflowItemDataSourceDatabase isd && isd.DbInfo.DataProvider == DataProviderType.Adm) ||
				(item.ItemData is DataflowItemDataSourceSqlQuery sqd && sqd.DbInfo.DataProvider == DataProviderType.Adm));
		}

		public void Process (FlowDocument document, DocumentEvents documentEvent, Job job, IJobMonitoringInfo info)
		{
			bool atLeastOneSourceOrDestinationUsesDataModel = false;

			// We need the array of items since we will be updating it in the loop
			var allItems = document.Actions.Select (item => item.ItemData).ToArray ();

			foreach (var item in allItems)
			{
				switch (item)
				{
					case DataflowItemDataFactLoad fld:
					{
						// This code should never get called in preview mode.
						if (job != null && !job.IsPreview)
						{
							ProcessFactLoad (item.Name, fld.DbInfo);
							// The flag is set even when ProcessFactLoad returns early for a
							// non-Adm provider.
							atLeastOneSourceOrDestinationUsesDataModel = true;

							EnableSourcePushdown (job);
						}

						break;
					}
					case DataflowItemDataScd scd:
					{
						if (job != null && !job.IsPreview)
						{
							ProcessDimLoader (scd);

							// This runs after ProcessDimLoader, so the mappings are repaired
							// against the entity layout that the loader has just copied in.
							if (job.ProcessLineage)
								RepairMappings (document, scd);					
						}

						break;
					}
					case DataflowItemDataDvLoad dvd:
					{
						if (job != null && !job.IsPreview)
							ProcessDvLoad (dvd);
						break;
					}
					// Because of the when guards, database and SQL query sources with other
					// providers match no case and stay unchanged.
					case DataflowItemDataSourceDatabase isd when isd.DbInfo.DataProvider == DataProviderType.Adm:
					case DataflowItemDataSourceSqlQuery sqd when sqd.DbInfo.DataProvider == DataProviderType.Adm:
					case DataflowItemDataSourceDataModel:
					{
						// item.Name is used to look up the action wrapper, because the helpers
						// need the action and not its item data.
						if (job != null && job.ProcessLineage)
							ProcessDataModelSourceForLineageDocument (document.Actions[item.Name]);
						else
							ProcessDataModelSource (document.Actions[item.Name]);

						break;
					}
				}
			}

			if (atLeastOneSourceOrDestinationUsesDataModel && job != null)
				job.JobOptions.PushdownOption = PushdownOption.Source;

			if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
				FlowDocumentProcessors.WriteFlowForDebug (document, job, Strings.DataModelProcessed_df, Strings.DocumentAfterProcessingDataModelObjects);

			return;

			static void EnableSourcePushdown (Job flowJob)
			{
				flowJob.JobOptions.PushdownOption = PushdownOption.Source;
			}

			void ProcessFactLoad (string actionName, DatabaseInfo dbInfo)
			{
				VerifyAction (actionName);

				// Non-Adm fact loads are still verified but are not rebuilt.
				if (dbInfo.GetProvider().ProviderType != DataProviderType.Adm)
					return;

				var dataModelInfo = DataModelActionsPreprocessor.GetDataModelInfo (dbInfo);

				var builder = new FactLoadDataflowBuilder ((DataflowDocument)document, actionName, dataModelInfo, job);

				// This method is sensitive to being run in preview.
				builder.Build (job.ProcessLineage);
			}

			void ProcessDataModelSource (FlowDocumentItemAction source)
			{
				var dataModelInfo = DataModelActionsPreprocessor.GetDataModelInfo (CommonPushdownMethods.GetDbInfo (source));
				// The preprocessor gets a clone of the source action together with the live
				// document; the cast requires the model info to be a DataModelInfo.
				var multiPass = new DataModelSourcePreprocessor (document, source.Clone (), (DataModelInfo) dataModelInfo);

				multiPass.Process ();
			}

			void ProcessDataModelSourceForLineageDocument (FlowDocumentItemAction source)
			{
				var dataModelInfo = DataModelActionsPreprocessor.GetDataModelInfo (CommonPushdownMethods.GetDbInfo (source));
				var multiPass = new DataModelSourceLineagePreprocessor (document, source.Clone (), (DataModelInfo) dataModelInfo);

				multiPass.Process ();
			}

			void VerifyAction (string actionName)
			{
				var action = document.Actions[actionName];

				FlowDocumentVerifier verifier;

				// Verification errors are turned into an exception here, so an invalid action
				// stops processing before any of its settings are replaced.
				action.Verify (action.Name, verifier = FlowDocumentVerifier.Create (document, job));

				var exception = verifier.CreateException ();

				if (exception != null)
					throw exception;
			}

			void ProcessLoader (IHasDbLayout action)
			{
				VerifyAction (action.Name);

				if (action.DbInfo.GetProvider().ProviderType != DataProviderType.Adm)
				{
					return;
				}

				var dataModelInfo = DataModelActionsPreprocessor.GetDataModelInfo (action.DbInfo);
				var entity = dataModelInfo.GetEntityItemData (action.TableInfo.Name);

				// Layout, connection and table info are replaced first, so that the table name and
				// schema copied below come from the entity and not from the user's settings.
				action.Layout = entity.DbLayout.CloneWithXmlSerialization ();
				action.DbInfo = new DatabaseInfo (dataModelInfo.DataModel.DbInfo);
				action.TableInfo = new TableInfo (entity.TableInfo);

				action.DbLayout.TableName = action.DbInfo.TableName = action.TableInfo.Name;

				action.DbInfo.TableSchema = action.TableInfo.Schema;

				ClearParametersFromAction (action);
			}

			void ProcessDvLoad (DataflowItemDataDvLoad dvLoad)
			{
				// Workaround until we come up with something better
				dvLoad.OriginalDbInfo = dvLoad.DbInfo.CloneWithXmlSerialization();
				dvLoad.OriginalDbInfo.TableInfo = dvLoad.TableInfo.CloneWithXmlSerialization();

				ProcessLoader (dvLoad);
			}

			void ProcessDimLoader (IHasDbLayout action)
			{
				ProcessLoader (action);

				// This is set after ProcessLoader because the loader replaces the layout that
				// carries the flag.
				action.DbLayout.AllowsScd3AndScd6FieldRoles = true;
			}
		}

		private void ClearParametersFromAction (IHasDbLayout action)
		{
			// Actions that do not support parameters keep whatever they had.
			if (action is ISupportsParameters2 parameterizedAdapter)
			{
				var parameterInfo = parameterizedAdapter.GetParameters ();
				parameterInfo.Parameters.Clear ();
			}
		}

		private static void RepairMappings (FlowDocument document, DataflowItemDataScd scd)
		{
			var maps = document.Maps.GetAllIncomingForAction (scd.Name).ToArray ();

			foreach (DbLayoutField field in scd.DbLayout.Fields)
			{
				// Only the first incoming map whose last dot-separated node equals the field name
				// is used. For example, a map ending "Dim.CustKey" for a field with ColumnName
				// "cust_key" becomes "Dim.cust_key", and the field is renamed to "cust_key".
				var map = maps.FirstOrDefault (x => x.End.GetLastNode ('.') == field.Name);
				if (map != null)
				{
					map.End = map.End.StripLastNode ('.') + "." + field.ColumnName;
					field.Name = field.ColumnName;
				}
			}

			// The edited DbLayout is assigned back as the action's Layout so that the renamed
			// fields take effect.
			scd.Layout = scd.DbLayout;
		}

		internal static IDataModelInfo GetDataModelInfo (DatabaseInfo dbInfo)
		{
			// The cast requires the connection to use an Adm provider.
			var provider = (IAdmDbProvider) dbInfo.GetProvider ();

			if (!IsInprocServer (dbInfo.Server))
				return provider.GetDataModelInfo (dbInfo);

			// When the server is the in-process server, the model is looked up by database name on
			// the shared context's server instead of through the provider.
			return JaldaLinContext.GetInstance (null).AdmDbServer.GetDataModelInfo (dbInfo.Database);
		}

		internal static bool IsInprocServer (string url)
		{
			return url == Selmerel.DataContracts.ServerConstants.InprocServerName;
		}

	}
}
