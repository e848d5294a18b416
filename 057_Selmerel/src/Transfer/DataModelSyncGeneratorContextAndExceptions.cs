/*
 * Prepares a data-model sync generation run: it finds or creates the project's parameter config
 * file, writes generated flow documents into the project's folders, and points source and
 * destination actions at shared database connections. LoadOrCreateParameterFile sets up the
 * parameter state that SaveParameterFile later writes back. Files are first saved to a temp path
 * and then copied into the project by AddFileToProject. When a target file already exists, a
 * subscriber to ShowConfirmation decides whether to replace it, and a Cancel answer throws
 * AbortGenerationException to stop the run.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class DataModelSyncGeneratorContext
    {
        private const string STR_Parameters         = "Parameters";
        private const string STR_Dataflows          = "Dataflows";
        public readonly DataModelSyncSetting Setting;
        /// <summary>
        /// Set only when a new parameter file is created; SaveParameterFile uses its Name as the
        /// path to save to.
        /// </summary>
        private SharedAction _parameterAction;
        /// <summary>
        /// Starts as the setting's configured path and may be filled in from the project's first
        /// .cfg file.
        /// </summary>
        private string _parameterFileName;
        private DataflowItemDataParameter _parameterItemData;

        public DataModelSyncGeneratorContext(DataModelSyncSetting setting)
        {
            Setting = setting;
            _parameterFileName = setting?.ParameterFilePath;
        }
        
        /// <summary>
        /// If no handler is attached, nobody is asked and an existing file goes through the same
        /// AddFile call as a new one.
        /// </summary>
        public event FileReplaceConfirmation ShowConfirmation;

        /// <summary>
        /// Resolved through JaldaLinContext.Client on every access rather than cached.
        /// </summary>
        private IProjectController Project => JaldaLinContext.Client.ProjectController;

        public void LoadOrCreateParameterFile()
        {
            // Uses the configured path first, otherwise the first .cfg file the project reports;
            // the assignment inside ?? keeps that lookup for later calls. When both are null, temp
            // is null and a default file is created.
            var temp = _parameterFileName 
                       ?? (_parameterFileName = Project
                                                .FindFilesForExtension(".cfg")
                                                .Select(s => s.Path)
                                                .FirstOrDefault());

            if (temp == null)
            {
                _parameterFileName = "Parameters.cfg";
                // The action's item data must be a DataflowItemDataParameter; a different type
                // makes this cast throw.
                var fileParameter = new FlowDocumentItemAction(STR_Parameters, STR_Parameters);
                _parameterItemData = (DataflowItemDataParameter)fileParameter.ItemData;

                _parameterAction = new SharedAction();
                _parameterAction.AddAction(fileParameter, true);

                // The file is saved to a temp path and added under the "Parameters" folder. The
                // project location that comes back becomes the Name used later for saving.
                _parameterAction.Name = AddToProject(STR_Parameters, _parameterFileName, _parameterAction);
            }
            else
            {
                _parameterAction.Name = temp;
            }
            
            // The as-cast yields null for other item types, and SaveParameterFile's
            // null-conditional check allows for that.
            _parameterItemData = _parameterAction.ItemData as DataflowItemDataParameter;
        }

        /// <summary>
        /// The temp copy keeps the final file name, so the existence check and the added file share
        /// that name.
        /// </summary>
        public string AddToProject(string folder, string fileName, FlowDocument document, bool addSubFolder = false)
        {
            var tempFile = FilePath.Combine(TempFileManager.GetTempPath(), fileName);
            document.Save(tempFile);
            
            return AddFileToProject(folder, tempFile, fileName, addSubFolder);
        }

        public bool FileExistsInProject(string folder, string fileName)
        {
            var projectDir = FilePath.GetDirectoryName(JaldaLinContext.Client.ProjectController.CurrentProjectPath, true);
            var projectFilePath = FilePath.Combine(projectDir, folder, fileName);

            return JaldaLinContext.Client.ProjectController.FileExists(projectFilePath);
        }

        /// <summary>
        /// When fileName is null it takes the temp file's name. In that case the existence check
        /// and the returned location use the same name.
        /// </summary>
        public string AddFileToProject(string folder, string tempFile, string fileName = null, bool addSubFolder = false)
        {
            fileName ??= FilePath.GetFileName(tempFile);
            var projDir = FilePath.GetDirectoryName(JaldaLinContext.Client.ProjectController.CurrentProjectPath, true);
            
            // Builds nested folders. For example, folder "Dataflows" and Setting.Name
            // "Orders.sync" make projDir end in "\Dataflows" and change folder to "Orders", so the
            // file lands in Dataflows\Orders.
            if(addSubFolder)
            {
                CreateFolderIfNotExists(folder, projDir);
                projDir += "\\" + folder;
                folder = Path.GetFileNameWithoutExtension(Setting.Name);
                CreateFolderIfNotExists(folder, projDir);
            }

            var fileToBeAdded = FilePath.GetFileName(tempFile);
            var projectFilePath = FilePath.Combine(projDir, folder, fileToBeAdded);
            
            // A Yes answer replaces the file and deletes the temp copy, and Cancel aborts the
            // whole run. Any other answer leaves the project file untouched, keeps the temp copy,
            // and returns the existing file's location.
            if(JaldaLinContext.Client.ProjectController.FileExists(projectFilePath) && ShowConfirmation != null)
			{
				var overWrite = ShowConfirmation?.Invoke(FilePath.GetFileName(tempFile), folder);
				
				switch (overWrite)
				{
					case ReplaceFileDialogResult.Yes:
                        JaldaLinContext.Client.ProjectController.AddFile(tempFile, folder, true, addSubFolder ? projDir : "", true);
						FilePath.DeleteFile(tempFile, null);
						break;
					case ReplaceFileDialogResult.Cancel:
						throw new AbortGenerationException();
				}
				
				// With addSubFolder, the location is looked up under the "Dataflows" constant plus
				// the subfolder, not under the folder argument.
				return JaldaLinContext.Client.ProjectController.GetFileLocation(addSubFolder ? 
                    FilePath.Combine(STR_Dataflows, folder, fileName) : 
						FilePath.Combine(folder, fileName));
			}
            
            JaldaLinContext.Client.ProjectController.AddFile(tempFile, folder, true, addSubFolder ? projDir : "", true);
            FilePath.DeleteFile(tempFile, null);
            
            return JaldaLinContext.Client.ProjectController.GetFileLocation(addSubFolder ? 
                    FilePath.Combine(STR_Dataflows, folder, fileName) : 
                    FilePath.Combine(folder, fileName));
		    
        }

        /// <summary>
        /// The existence check goes through the resource catalog context before asking the project
        /// controller to add the folder.
        /// </summary>
        private static void CreateFolderIfNotExists(string folder, string directoryName)
        {
            if (!FilePath.IsDirectoryExists(FilePath.Combine(directoryName, folder), JaldaLinContext.Client.ResourceCatalogContext))
            {
                JaldaLinContext.Client.ProjectController.AddFolder(folder, directoryName);
            }
        }

        /// <summary>
        /// Defaults are applied only when at least one parameter exists. Saving needs
        /// _parameterAction to be set by LoadOrCreateParameterFile.
        /// </summary>
        public void SaveParameterFile()
        {
            if (_parameterItemData?.Parameters is {Count: > 0})
            {
                ApplyDefaultValuesToParameters(_parameterItemData);
            }

            ConfigFile.Save(_parameterAction, _parameterAction.Name);
        }

        // adding prefix since names of referenced items might be the same as those
        // in the owner or as those of other referenced items.
        public void SetParameterReferences(FlowDocumentItemAction action, string prefix, DataModelEntitySync entity = null)
        {
        }
        
        /// <summary>
        /// Walks a data object recursively. Each element becomes a parameter under the current
        /// prefix, then each non-null referenced object is visited with a longer prefix: "Source"
        /// plus "Customer" gives "Source_Customer", and a null prefix gives just "Customer". Nested
        /// levels always pass true for setCDCAuditFields.
        /// </summary>
        private void SetParameterReferences(string prefix, ISupportsParameters2 isp, IDataObject parameters, bool setCDCAuditFields)
        {
            foreach (IMetaElement element in parameters.Meta.Elements)
            {
                AddParameterAndReference(isp, element.Name, element.DataType,
                                         parameters[parameters.Meta.GetElementIndex(element.Name)], prefix, setCDCAuditFields);
            }

            foreach (IMetaObject referenced in parameters.Meta.Referenced)
            {
                if (parameters.IsReferencedNull(referenced.Name)) continue;

                var referencedObject = parameters.GetReferenced(referenced.Name);
                var referencedPrefix = prefix == null ? referencedObject.Meta.Name : prefix + "_" + referencedObject.Meta.Name;
                SetParameterReferences(referencedPrefix, isp, referencedObject, true);
            }
        }

        private void AddParameterAndReference(ISupportsParameters2 itemData, string name, DataType dataType, object value, 
                                              string prefix = null, bool setCDCAuditFields = true)
        {
            
        }

        /// <summary>
        /// Actions are handled one after another. With an entity named "Orders", an action shown as
        /// "Load" and prefix "Source", the parameter prefix becomes "Orders_Load_Source". The
        /// connection step still gets the bare prefix.
        /// </summary>
        public async Task AddParametersAndSharedConnectionAsync(FlowDocument document, DataModelEntitySync entity = null)
        {
            foreach (FlowDocumentItemAction action in document.Actions)
            {
                var prefix = GetPrefix(action);
                var parameterPrefix = entity == null ? prefix : $"{entity.Name}_{action.DisplayName}_{prefix}";
                SetParameterReferences(action, parameterPrefix, entity);
                await SetConnectionAsync(action, prefix);
            }
        }

        /// <summary>
        /// SharingConnection is set to true even when the prefix matches no case, and then no name
        /// is assigned.
        /// </summary>
        private async Task SetConnectionAsync(FlowDocumentItemAction action, string prefix)
        {
            if (action.ItemData is not IContainsReferenceToAction sharesConnection) return;

            sharesConnection.SharingConnection = true;

            switch (prefix)
            {
                // A Source action prefers the setting's source data model and falls back to the
                // action's own DbInfo only when that model is null.
                case "Source" when Setting.SourceDataModel != null:
                    sharesConnection.SharedConnectionName = await GetConnectionNameAsync(Setting.SourceDataModel.DbInfo);
                    break;
                case "Source":
                {
                    if (action.ItemData is IHasDbInfo hasDbInfo)
                    {
                        sharesConnection.SharedConnectionName = await GetConnectionNameAsync(hasDbInfo.DbInfo);
                    }

                    break;
                }
                case "Destination":
                    sharesConnection.SharedConnectionName = await GetConnectionNameAsync(Setting.DestinationDataModel.DbInfo);
                    break;
            }
        }

        /// <summary>
        /// Without a shared connection name, it returns the friendly name, or null when dbInfo is
        /// null. Otherwise the name is reduced to its file name without extension, so
        /// "Warehouse.conn" becomes "Warehouse". A shared connection is registered only if no
        /// existing one has that name, and the name is returned either way.
        /// </summary>
        private async Task<string> GetConnectionNameAsync(DatabaseInfo dbInfo)
        {
            if (string.IsNullOrWhiteSpace(dbInfo?.SharedConnectionName))
            {
                return dbInfo?.FriendlyName;
            }

            var dbConnectionInfoName = Path.GetFileNameWithoutExtension(dbInfo?.SharedConnectionName);
            var sharedDbConnections = await Project.GetAllSharedDbConnectionsAsync();
            
            if (!sharedDbConnections.Any(filePath => 
                    Path.GetFileNameWithoutExtension(filePath?.UncPath) == dbConnectionInfoName))
            {
                Project?.AddSharedAction(new SharedConnectionOptions
                {
                    AddConnection = true,
                    DbInfo = dbInfo,
                    FileName = dbConnectionInfoName
                });
            }
            
            return dbConnectionInfoName;
        }

        /// <summary>
        /// Maps action templates to the roles SetConnectionAsync understands. Any unlisted template
        /// gives null, so it gets no connection name.
        /// </summary>
        private string GetPrefix(FlowDocumentItemAction action)
        {
            return action.ActionTemplateName switch
            {
                "DatabaseSource"        => "Source",
                "DataModelSource"        => "Source",
                "VirtualDatabaseSource" => "Source",
                "DatabaseDest"          => "Destination",
                "DBLookup2"             => "Destination",
                "Diff"                  => "Destination",
                "SCD"                   => "Destination",
                _                       => null
            };
        }
        
        /// <summary>
        /// Only blank values are filled in, so values a user has already set are kept.
        /// </summary>
        private void ApplyDefaultValuesToParameters(DataflowItemDataParameter itemDataParameter)
        {
            foreach (ParameterInfoBase parameter in itemDataParameter.Parameters)
            {
                switch (parameter.Name)
                {
                    case "CDCAuditFieldFile" when string.IsNullOrWhiteSpace(parameter.CurrentValueStr):
                        parameter.CurrentValueStr = TempFileManager.TempDirectory;
                        break;

                    case "PerformFullLoad" when string.IsNullOrWhiteSpace(parameter.CurrentValueStr):
                        parameter.CurrentValueStr = "False";
                        break;
                }
            }
        }

        public delegate ReplaceFileDialogResult FileReplaceConfirmation(string fileName, string folderName);
    }
    
    /// <summary>
    /// Thrown when the user picks Cancel on a replace prompt. It passes up through AddToProject and
    /// LoadOrCreateParameterFile to whoever started the generation.
    /// </summary>
    public class AbortGenerationException : Exception
    {
        public AbortGenerationException()
        {
            
        }
    }

    public class DataModelCollectionItem : PersistableBase
    {
        public DataModelCollectionItem()
        {
        }
    }
}
