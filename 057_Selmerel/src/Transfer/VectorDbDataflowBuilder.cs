/*
 * Builds a dataflow that syncs ResourceCatalogArtifact rows from a source database into
 * ResourceCatalogArtifactWithEmbeddings in a destination database, adding embeddings of
 * LongDescription through a shared REST connection. Source rows pass through a change-detection
 * step keyed on Id. Its insert and update outputs each feed their own embedding action, while
 * deletes go straight to the destination's delete input. Each helper creates an action by type
 * name and configures it only when its item data has the expected type. A missing source or
 * destination, or any exception during assembly, yields null instead of a document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataSharedRestApiConnection = Selmerel.DataTransfer.REST.DataflowItemDataSharedRestApiConnection;

namespace Selmerel.Transfer
{
    public class VectorDbDataflowBuilder
    {
        /// <summary>
        /// Both parameters default to null but are required; if either is null, the method returns
        /// null before building anything.
        /// </summary>
        public async Task<DataflowDocument> CreateVectorDbSyncDataflow(DatabaseInfo sourceDbInfo = null, DatabaseInfo destDbInfo = null)
        {
            if (sourceDbInfo == null)
            {
                return null;
            }
            if (destDbInfo == null)
            {
                return null;
            }

            try
            {
                var embeddingFields = new List<string> { "LongDescription" };
                string sharedConnectionName = "OpenAiConnection";
                string sourceActionName = "Catalogs";
                string sourceDiffActionName = "SourceDiff";
                string embeddingInsertActionName = "BuildEmbeddingsInsert";
                string embeddingUpdateActionName = "BuildEmbeddingsUpdate";
                string destinationActionName = "VectorDbTable";

                var dataflowDocument = new DataflowDocument();

                // Embedding actions find this connection by sharedConnectionName, so the name
                // given here and the one passed to CreateEmbeddingAction must stay equal.
                FlowDocumentItemAction sharedConnectionAction = CreateSharedOpenAiConnection(sharedConnectionName);
                dataflowDocument.AddAction(sharedConnectionAction, false);

                FlowDocumentItemAction sourceAction = CreateSourceDatabaseAction(sourceActionName, sourceDbInfo.Schema, sourceDbInfo);
                dataflowDocument.AddAction(sourceAction, false);

                FlowDocumentItemAction sourceDiffAction = CreateSourceDiffAction(sourceDiffActionName);
                // Inserted after the action named sourceActionName, so that name must match the
                // one given to the source action.
                await dataflowDocument.InsertAction(sourceDiffAction, sourceActionName, DropAction.InsertAfter, null, true, null);

                FlowDocumentItemAction insertEmbeddingAction = CreateEmbeddingAction(embeddingInsertActionName, sharedConnectionName);
                dataflowDocument.AddAction(insertEmbeddingAction, false);
                // SetEmbeddingFields only acts on fields already in the embedding layout, and it
                // is called after this mapping.
                dataflowDocument.AutoMap($"{sourceDiffAction}.Output_Insert", embeddingInsertActionName, true, true, AutoMapperMatchType.FuzzyMatch);
                SetEmbeddingFields((DataflowItemDataBuildEmbedding)insertEmbeddingAction.ItemData, embeddingFields);

                FlowDocumentItemAction updateEmbeddingAction = CreateEmbeddingAction(embeddingUpdateActionName, sharedConnectionName);
                dataflowDocument.AddAction(updateEmbeddingAction, false);
                dataflowDocument.AutoMap($"{sourceDiffAction}.Output_Update", embeddingUpdateActionName, true, true, AutoMapperMatchType.FuzzyMatch);
                SetEmbeddingFields((DataflowItemDataBuildEmbedding)updateEmbeddingAction.ItemData, embeddingFields);

                FlowDocumentItemAction destinationAction = CreateDatabaseDestinationAction(destinationActionName, "ResourceCatalogArtifactWithEmbeddings", destDbInfo.Schema, destDbInfo);
                dataflowDocument.AddAction(destinationAction, false);
                dataflowDocument.AutoMap(embeddingInsertActionName, destinationActionName + ".Input_Insert", false, true, AutoMapperMatchType.FuzzyMatch);
                dataflowDocument.AutoMap(embeddingUpdateActionName, destinationActionName + ".Input_Update", false, true, AutoMapperMatchType.FuzzyMatch);
                // Deleted rows need no embedding, so the delete output skips both embedding
                // actions.
                dataflowDocument.AutoMap($"{sourceDiffAction}.Output_Delete", destinationActionName + ".Input_Delete", false, true, AutoMapperMatchType.FuzzyMatch);

                return dataflowDocument;
            }
            catch (Exception)
            {
                // Every failure while building yields null, including a missing vault secret at
                // the key lookup, so the caller learns nothing of the cause.
                return null;
            }
        }

        private FlowDocumentItemAction CreateSharedOpenAiConnection(string name)
        {
            var action = new FlowDocumentItemAction("SharedRestApiConnection", name);
            if (action.ItemData is DataflowItemDataSharedRestApiConnection connection)
            {
                connection.ApiConnectInfo.BaseUrl = "https://openai.com/v1";
                connection.ApiConnectInfo.AuthenticationInfo.ApiSecuritySchemeType = ApiSecuritySchemeType.ApiKey;
                // The stored key is decrypted and wrapped in an EncryptedString. If the secret
                // comes back null, the Key access throws and the builder returns null.
                VaultSecretDto secret = KeyVaultHelper.GetVaultSecret(AiServiceType.OpenAi);
                connection.ApiConnectInfo.AuthenticationInfo.ApiKeyValue = new EncryptedString { Value = KeyVaultHelper.Decrypt(secret.Key) };
            }
            return action;
        }

        private FlowDocumentItemAction CreateSourceDatabaseAction(string name, string schemaName, DatabaseInfo sourceDbInfo)
        {
            var action = new FlowDocumentItemAction("DatabaseSource", name);
            if (action.ItemData is DataflowItemDataSourceDatabase source)
            {
                source.DbInfo = sourceDbInfo;
                source.TableInfo = new TableInfo("ResourceCatalogArtifact", schemaName);
                // Called only after DbInfo and TableInfo are assigned.
                source.BuildLayout(null, LayoutBuildingModes.Default);
            }
            return action;
        }

        private FlowDocumentItemAction CreateEmbeddingAction(string name, string sharedConnectionName)
        {
            var action = new FlowDocumentItemAction("BuildEmbeddings", name);
            if (action.ItemData is DataflowItemDataBuildEmbedding embedding)
            {
                embedding.Options.ConnectionName = sharedConnectionName;
            }
            return action;
        }

        /// <summary>
        /// For each requested name, every VectorDbLayoutField with exactly that name
        /// (case-sensitive) becomes InputText. A new Vector field is then added with the Embedding
        /// role, so LongDescription gains LongDescriptionEmbedding. Names with no matching field
        /// add nothing. Layout fields of other types are ignored.
        /// </summary>
        private void SetEmbeddingFields(DataflowItemDataBuildEmbedding itemDataBuildEmbedding, List<string> embeddingFieldNames)
        {
            LayoutFieldList fields = itemDataBuildEmbedding.Layout.Fields;
            foreach (string fieldName in embeddingFieldNames)
            {
                // ToArray takes a snapshot, so adding the embedding field inside the loop does not
                // alter the sequence being enumerated.
                foreach (VectorDbLayoutField field in fields.OfType<VectorDbLayoutField>().ToArray())
                {
                    if (fieldName == field.Name)
                    {
                        field.VectorFieldRole = VectorDbFieldRole.InputText;
                        var embeddingField = new VectorDbLayoutField();
                        embeddingField.Name = fieldName + "Embedding";
                        embeddingField.DataType = DataType.Vector;
                        embeddingField.VectorFieldRole = VectorDbFieldRole.Embedding;
                        itemDataBuildEmbedding.Layout.AddField(embeddingField);
                    }
                }
            }
        }

        /// <summary>
        /// Rows are keyed on Id, so an edited row, including a changed UpdateDtTm, keeps its key
        /// and counts as an update.
        /// </summary>
        private FlowDocumentItemAction CreateSourceDiffAction(string name)
        {
            var action = new FlowDocumentItemAction("CdcHash", name);
            if (action.ItemData is DataflowItemDataCdcHash cdcHash)
            {
                cdcHash.KeyFieldNames.Add("Id");
                cdcHash.SortInput = true;
                // One output per action provides the separate insert, update and delete outputs
                // that the builder maps by name.
                cdcHash.OutputPortType = WritePortType.OneForEachAction;
                // The change-detection data is kept in a temporary file.
                cdcHash.FilePath = TempFileManager.GetTempFileName("CatalogSync", "cdc", null);
            }
            return action;
        }

        private FlowDocumentItemAction CreateDatabaseDestinationAction(string name, string tableName, string schemaName, DatabaseInfo destDbInfo)
        {
            var action = new FlowDocumentItemAction("DatabaseDest", name);
            if (action.ItemData is DataflowItemDataDestinationDatabase destination)
            {
                destination.DbInfo = destDbInfo;
                destination.TableInfo = new TableInfo(tableName, schemaName);
                // One port per action exposes the Input_Insert, Input_Update and Input_Delete
                // targets the builder maps to. WritePorts enables all three.
                destination.PortType = WritePortType.OneForEachAction;
                destination.WritePorts = WritePorts.Insert | WritePorts.Update | WritePorts.Delete;
                // Id matches the change-detection key, so updates and deletes reach the same rows
                // the source diff identified.
                destination.DbWriterOptions.KeyFields.Add("Id");
                destination.BuildLayout(null, LayoutBuildingModes.Default);
            }
            return action;
        }
    }
}
