/*
 * Manages a flow document's clipboard copies, its compiled parameter object, its diagram views and
 * the static loaders for each document kind. A copy writes a transaction to a temp XML file and
 * keeps only that file's path on the clipboard. BuildCompilationInstance first adds each
 * variable's elements and meta, plus the config meta, to a resolution meta. It then creates a data
 * object from that meta and fills the referenced slots. It caches the result in
 * _parameterInstance. View edits go into a FlowDocumentTransaction; the public entry points notify
 * observers once per transaction, while the overloads that take a transaction leave notifying to
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Xml.Serialization;

using Selmerel.Core;

using Microsoft.Extensions.Logging;

using Selmerel.Persistence;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Versioning;
using Selmerel.Transfer.Workflow;

using Microsoft.Extensions.Logging.Abstractions;

using Selmerel.DataTransfer.REST;
using Selmerel.RulesEngine;

using Common = Selmerel.Core.Common;

namespace Selmerel.Transfer
{
    [DebuggerTypeProxy(typeof(FlowDocumentDebugView))]
    public abstract partial class FlowDocument : ObservedDocument, ILicensedObject, ISupportsToolbox, IManagesOwnDirtyFlag, IHasSharedResourcePaths, IProvidesLayout
    {
        /// <summary>
        /// The earlier file is deleted before SetData runs because its path can only be read from
        /// the clipboard entry that SetData then replaces. Without that step the old temp file
        /// would stay on disk with nothing pointing to it.
        /// </summary>
        private void AddToClipboard(FlowDocumentTransaction toRemove)
        {
            DeleteAnyPriorClipboardData();

            var path = Serialize(toRemove);

            var clipBoardData = new ClipboardData
            {
                FilePath = path
            };

            SetData(clipBoardData);
        }

        /// <summary>
        /// Returns quietly when there is no entry, its path is empty or the file is already gone. A
        /// failed delete is swallowed, so a locked file never stops a new copy.
        /// </summary>
        private void DeleteAnyPriorClipboardData()
        {
            var data = GetData();

            if (string.IsNullOrEmpty(data?.FilePath) || !FilePath.FileExists(data.FilePath))
            {
                return;
            }

            try
            {
                FilePath.DeleteFile(data.FilePath);
            }
            catch (Exception)
            {
                //unable to delete file
            }
        }

        private void SetData(ClipboardData data) => JaldaLinContext.Client.ClipboardManager.SetData(ClipboardFormat, data);

        /// <summary>
        /// Each call gets a new temp file name with the "Clipboard" prefix and returns that path. A
        /// CPException from the XML writer is rethrown as a TransferException that keeps the
        /// message and the inner exception.
        /// </summary>
        private string Serialize(FlowDocumentTransaction toRemove)
        {
            var tempPath = TempFileManager.GetTempFileName("Clipboard");

            try
            {
                XmlConverter.ClassObjectToXmlFile(toRemove, tempPath);
            }
            catch (CPException cp)
            {
                throw new TransferException(cp.Message, cp);
            }

            return tempPath;
        }

        /// <summary>
        /// Collects one entry per action whose ItemData implements ISupportsParameters2, skipping
        /// any action that returns null. With no such actions the list is empty.
        /// RestoreInterpolatedPropertyValues reads this list back, matching entries by action name.
        /// </summary>
        public ActionParameterList GetInterpolatedPropertyValues()
        {
            ActionParameterList parameters = new ActionParameterList();
            Actions.Where(action => action.ItemData is ISupportsParameters2).ForEach(action =>
            {
                var parameterInfo = (action.ItemData as ISupportsParameters2).GetInterpolatedProperties();

                if (parameterInfo == null) return;

                parameters.Add(parameterInfo);
            });

            return parameters;
        }

        /// <summary>
        /// Actions with no entry under their name are left alone. Only parameters whose
        /// PropertyInfo supports interpolation are written back, and a null PropertyInfo counts as
        /// not supporting it, so other saved values are never reapplied.
        /// </summary>
        public void RestoreInterpolatedPropertyValues(ActionParameterList parameters)
        {
            Actions.ForEach(action =>
            {
                if (!parameters.TryGet(action.Name, out var actionParam)) return;

                actionParam.Parameters.Where(item => item.PropertyInfo?.SupportsInterpolation ?? false).ForEach(item =>
                {
                    ApplyParameterValue(action, item);
                });
            });
        }


        /// <summary>
        /// Gets the variables object, which contains variables defined in the document
        /// </summary>
        /// <param name="traceWriter">The listener to be used in the case of project-wide values being used and the package isn't available.</param>
        public IDataObject GetVariables(TraceWriter traceWriter, ConfigFile configFile = null)
        {
            // Each call rebuilds the instance as a standalone CDataObject and replaces the cached
            // _parameterInstance.
            return BuildCompilationInstance(configFile, false);
        }

        /// <summary>
        /// Returns null when no action holds a DataflowItemDataParameter.
        /// </summary>
        public FlowDocumentItemAction GetVariablesAction() =>
            Actions.FirstOrDefault(item => item.ItemData is DataflowItemDataParameter);

        /// <summary>
        /// The meta must be complete before BuildParameterInstance runs, because the referenced
        /// slots filled afterwards are looked up by name through GetReferencedIndex on that meta.
        /// The config is attached before the variables, and the build time is stored next to the
        /// cached instance.
        /// </summary>
        public IDataObject BuildCompilationInstance(ConfigFile configFile = null, bool useDocumentAsInstance = false)
        {
            var resolutionMeta = GetResolutionMeta(useDocumentAsInstance);
            AddVariableObjectsToMeta(resolutionMeta);
            AddConfigObjectToMeta(configFile, resolutionMeta);

            var result = BuildParameterInstance(resolutionMeta, configFile, useDocumentAsInstance);
            AddConfigToDataObject(configFile, result);
            AddVariablesToDataObject(result.Meta, result);

            _parameterInstance = result;

            _ParameterInstanceLastBuilt = DateTime.Now;
            return _parameterInstance;
        }


        /// <summary>
        /// With useDocumentAsInstance the instance wraps this document itself; otherwise it is an
        /// independent CDataObject over the meta.
        /// </summary>
        private IDataObject BuildParameterInstance(IMetaObject meta, ConfigFile configFile = null, bool useDocumentAsInstance = false)
        {
            if (useDocumentAsInstance)
            {
                return new DocumentInstance(this, meta);
            }

            return new CDataObject(meta);
        }

        private bool ShouldRebuildParameterInstance(ConfigFile configFile) => true;

        /// <summary>
        /// Covers every values-based item, not only parameter blocks. Each item's built data object
        /// goes into the referenced slot named after the item. Instances that are neither
        /// CDataObject nor DocumentInstance get no referenced objects.
        /// </summary>
        private void AddVariablesToDataObject(IMetaObject meta, IDataObject instance)
        {
            foreach (var jsonContent in Actions.Select(item=>item.ItemData)
                         .OfType<DataflowItemDataValuesBase>().ToArray())
            {
                 // Plain values are copied to the document meta's element of the same name.
                 SetValuesFromVariable(instance, jsonContent);

                var jsonObject = jsonContent.BuildDataObject();

                if (instance is CDataObject dataObject)
                {
                    dataObject.SetReferenced(jsonObject, meta.GetReferencedIndex(jsonContent.Name));
                }
                else if (instance is DocumentInstance documentInstance)
                {
                   documentInstance.SetReferenced(jsonObject, meta.GetReferencedIndex(jsonContent.Name));
                }
            }
        }

        /// <summary>
        /// Only DataflowItemDataParameter items carry plain values, and values are written only
        /// into a CDataObject, so a DocumentInstance receives none here.
        /// </summary>
        private static void SetValuesFromVariable(IDataObject instance, DataflowItemDataValuesBase parameter)
        {
            if (parameter is DataflowItemDataParameter paramData)
            {
                var dataSource = paramData.BuildDataObject();
                // Each value is written to the document instance at the position of the element
                // with the same name, so several variables do not overwrite each other's values.
                for (int i = 0; i < dataSource.Meta.Elements.Count; i++)
                {
                    // For example, with parameter elements [A, B] and instance elements [X, A],
                    // the value at index 0 (A) is written to index 1 and B is skipped because its
                    // index is -1.
                    var target = instance.Meta.GetElementIndex(dataSource.Meta.Elements[i].Name);
                    if (target < 0) continue;
                    var val = dataSource.GetValue(i);
                    if (instance is CDataObject dataObject)
                    {
                        dataObject.SetValue(target, val);
                    }
                }
            }
        }

        [Conditional("DEBUG")]
        private static void AssertElementNamesMatch(IDataObject instance, IDataObject paramInstance)
        {
            for (var i = 0; i < instance.Meta.Elements.Count && i < paramInstance.Meta.Elements.Count; i++)
            {
                if (instance.Meta.Elements[i] is IMetaElement e1
                    && paramInstance.Meta.Elements[i] is IMetaElement e2)
                {
                    var name1 = e1.Name;
                    var name2 = e2.Name;
                }
            }
        }

        /// <summary>
        /// The slot is found by the fixed name "$Config". The config object is therefore attached
        /// only when the meta holds a referenced entry under that name, and nothing happens without
        /// a config file.
        /// </summary>
        private static void AddConfigToDataObject(ConfigFile configFile, IDataObject instance)
        {
            if (configFile == null)
            {
                return;
            }

            var configIndex = instance.Meta.GetReferencedIndex("$Config");

            if (configIndex < 0)
            {
                return;
            }

            if (instance is CDataObject dataObject)
            {
                dataObject.SetReferenced(configFile.DataObject, configIndex);
            }
            else if (instance is DocumentInstance documentInstance)
            {
                documentInstance.SetReferenced(configFile.DataObject, configIndex);
            }
        }

        /// <summary>
        /// With useDocumentAsInstance the document's own MapStartMeta is returned, so the elements
        /// and referenced metas added later stay on that shared meta. Otherwise each build starts
        /// from a new meta named "Document".
        /// </summary>
        private IMetaObject GetResolutionMeta(bool useDocumentAsInstance = false)
        {
            if (useDocumentAsInstance)
            {
                return MapStartMeta;
            }

            return new MetaObject("Document");
        }

        /// <summary>
        /// The variables are part of the meta of a CDataInstance. Once the object is created, the variables are no longer
        /// needed, but the variables must be added to the meta so that the object is created.
        /// The access to the object is as follows:
        /// <code>
        /// Document->Parameters->VariableName->PropertyName
        /// </code>
        /// While normally relationship accesses look like this:
        /// </summary>
        /// <code>
        /// Document->RelationshipMetaObject->PropertyName
        ///</code>
      
        private void AddVariableObjectsToMeta(IMetaObject meta)
        {
            var dataflowItemParameters = Actions.Select(item => item.ItemData)
                .OfType<DataflowItemDataValuesBase>().ToArray();

            // An element is added only if no element of that name is present, so on duplicate
            // names the first variable wins. For example, [Count] followed by [Count, Limit] adds
            // Count from the first variable and only Limit from the second.
            void AddElements(DataflowItemDataParameter variable)
            {
                var data = variable.BuildDataObject();
                
                foreach (MetaElement element in data.Meta.Elements)
                {
                    if (!meta.Elements.Contains(element.Name))
                    {
                        meta.Elements.Add(element);
                    }
                }
            }
            
            // Every values item's meta is added to Referenced unless a referenced meta with the
            // same name already exists, so repeated builds on MapStartMeta do not pile up
            // duplicates.
            foreach (var variable in dataflowItemParameters)
            {
                // REST Context doesn't have elements 
                if (variable is DataflowItemDataParameter values)
                {
                    AddElements(values);
                }
                
                if (!IsInMeta(variable.Meta.Name, meta))
                {
                    meta.Referenced.Add(variable.Meta);
                }
            }
        }

        /// <summary>
        /// Three cases are handled. With no entry of that name, the config meta is added. When the
        /// entry is the same meta, nothing changes. When the entry differs, it is removed and the
        /// config meta is added in its place, so the newest config always wins.
        /// </summary>
        private static void AddConfigObjectToMeta(ConfigFile configFile, IMetaObject meta)
        {
            if (configFile == null)
            {
                return;
            }

            var configmeta = configFile.DataObject.Meta;
            var index = GetrefMeta(configmeta.Name, meta);
            if (index != null && configmeta != index)
            {
                meta.Referenced.Remove(index);
            }

            if (index == null || configmeta != index)
            {
                meta.Referenced.Add(configmeta);
            }
        }

        private static bool IsInMeta(string metaName, IMetaObject metaObject)
        {
            return GetrefMeta(metaName, metaObject) != null;
        }

        /// <summary>
        /// A linear scan that returns the first referenced meta with a matching name, or null if
        /// there is none; IsInMeta only tests that result for null.
        /// </summary>
        private static IMetaObject GetrefMeta(string refMetaName, IMetaObject metaObject)
        {
            foreach (IMetaObject refMeta in metaObject.Referenced)
            {
                if (refMeta.Name == refMetaName)
                {
                    return refMeta;
                }
            }

            return null;
        }

        /// <summary>
        /// The instance is built with useDocumentAsInstance set, so the interpreter evaluates
        /// against a DocumentInstance over the extended MapStartMeta.
        /// </summary>
        public NetInterpreter CreateParameterInterpreter(bool isParameterDefault, ConfigFile configFile = null)
        {
            var expInstance = GetCompilationObjectInstace(configFile, true);

            return new NetInterpreter(expInstance, true);
        }

        /// <summary>
        /// Never reuses the cached instance: every call rebuilds it through
        /// BuildCompilationInstance.
        /// </summary>
        private IDataObject GetCompilationObjectInstace(ConfigFile configFile, bool useDocumentAsInstance = false)
        {
            _parameterInstance = BuildCompilationInstance(configFile, useDocumentAsInstance);

            return _parameterInstance;
        }

        /// <summary>
        /// Declaration order is config object, then REST context, then each values item under its
        /// meta name. The config and the REST context are always declared with the third argument
        /// false.
        /// </summary>
        public void AddParameterItems(IRuntimeInterpreter interpreter, bool isParameterDefault,
            ConfigFile configFile = null)
        {
            if (configFile != null)
            {
                interpreter.Declare(configFile.DataObject.Meta.Name, configFile.DataObject, false);
            }

            var dataflowItemParameters = Actions.Select(item => item.ItemData)
                .OfType<DataflowItemDataValuesBase>();

            var restCtx = GetRestContext();
            if (restCtx != null)
            {
                interpreter.Declare(restCtx.Meta.Name, restCtx, false);
            }

            //add the items first because we have to force them to be valid before
            //adding the parameters, since they can have default values from the base data objects.
            dataflowItemParameters.ForEach(itemData =>
            {
                var obj = itemData.BuildDataObject();
                // The third argument is true only when isParameterDefault is set and the item is a
                // DataflowItemDataParameter; other values items are always declared with false.
                interpreter.Declare(obj.Meta.Name, obj, isParameterDefault && itemData is DataflowItemDataParameter);
            });
        }

        //for now only used for Data Pilot, but should be usable for any FlowDocument
        internal bool SetParameterValue(string objectName, string parameterName, object value, TraceWriter listener = null)
        {
            // Returns true once a value is stored. It returns false when no action has that name,
            // the action's data lacks ISupportsParameters2, or the parameter name is unknown.
            var parameterBlock = Actions.FirstOrDefault(item => item.ItemData is DataflowItemDataParameter);
            // Because && binds tighter than ||, this reads as the name "Input", or a parameter
            // block exists and the name matches it.
            if (objectName == "Input" ||     //Return Block
                parameterBlock != null && objectName == parameterBlock.Name)   //DataPilot Block
            {
                // When no action holds a DataflowItemDataParameter, data is null. An object named
                // "Input" then falls through and is looked up below as an ordinary action name.
                var data = parameterBlock?.ItemData as DataflowItemDataParameter ?? 
                           Actions.Select(item => item.ItemData)
                               .OfType<DataflowItemDataParameter>().FirstOrDefault();

                if (data != null)
                {
                    data.SetParameterValue(parameterName, value);
                    return true;
                }
            }

            if (Actions.Contains(objectName))
            {
                var action = Actions[objectName];
                if(!(action.ItemData is ISupportsParameters2 node))
                    return false;

                var nodeParams = node.GetParameters();
                if (!nodeParams.Parameters.Contains(parameterName))
                    return false;

                nodeParams.SetNewValue(parameterName, value);
                // The listener falls back to TraceWriter.Null so the node update never gets a null
                // listener; it is set before UpdateParameters pushes the changed values.
                nodeParams.TraceListener = listener ?? TraceWriter.Null;
                node.UpdateParameters(nodeParams);
                return true;
            }
            
            return false;
        }

        #region Views methods

        /// <summary>
        /// Observers are notified only when Views.AddToView reports that the view changed, so an
        /// add that changes nothing sends no notification.
        /// </summary>
        public void AddToView(ActionViewInfo info, string viewName)
        {
            var txn = new FlowDocumentTransaction
            {
                Description = String.Format(Localizable.Strings.AddItemsToViewP0, viewName)
            };

            if (Views.AddToView(txn, info, viewName))
                NotifyObservers(txn);
        }

        /// <summary>
        /// Builds the view entry through the overridable CreateActionViewInfo.
        /// </summary>
        public void AddToView(FlowDocumentItemAction action, string viewName)
        {
            var txn = new FlowDocumentTransaction
            {
                Description = String.Format(Localizable.Strings.AddItemsToViewP0, viewName)
            };

            if (Views.AddToView(txn, CreateActionViewInfo(action), viewName))
                NotifyObservers(txn);
        }

        /// <summary>
        /// Records into the caller's transaction without notifying; the caller must call
        /// NotifyObservers once the batch is complete.
        /// </summary>
        public void AddToView(FlowDocumentTransaction transaction, ActionViewInfo info, string viewName)
        {
            Views.AddToView(transaction, info, viewName);
        }

        /// <summary>
        /// All items share one transaction. Observers are notified once, even when infos is empty
        /// or nothing was added.
        /// </summary>
        public void AddToView(IEnumerable<ActionViewInfo> infos, string viewName)
        {
            var txn = new FlowDocumentTransaction
            {
                Description = String.Format(Localizable.Strings.AddItemsToViewP0, viewName)
            };

            AddToView(txn, infos, viewName);
            NotifyObservers(txn);
        }

        public void AddToView(FlowDocumentTransaction transaction, IEnumerable<ActionViewInfo> infos, string viewName)
        {
            infos.ForEach(item =>
            {
                AddToView(transaction, item, viewName);
            });
        }

        /// <summary>
        /// Each action is passed to Views directly rather than through CreateActionViewInfo as the
        /// single-action overload does; observers are notified once for the whole batch.
        /// </summary>
        public void AddToView(IEnumerable<FlowDocumentItemAction> actions, string viewName)
        {
            var txn = new FlowDocumentTransaction
            {
                Description = String.Format(Localizable.Strings.AddItemsToViewP0, viewName)
            };

            actions.ForEach(item =>
            {
                AddToView(txn, item, viewName);
            });

            NotifyObservers(txn);
        }

        public void AddToView(FlowDocumentTransaction transaction, FlowDocumentItemAction action, string viewName)
        {
            Views.AddToView(transaction, action, viewName);
        }

        public void RemoveFromView(IEnumerable<ActionViewInfo> infos, string viewName)
        {
            var txn = new FlowDocumentTransaction
            {
                Description = String.Format(Localizable.Strings.RemoveItemsFromViewP0, viewName)
            };

            infos.ForEach(item => RemoveFromView(item, viewName, txn));

            NotifyObservers(txn);
        }

        /// <summary>
        /// Without a transaction the method makes its own and notifies. With one, as when the batch
        /// overload passes a shared transaction, it only records the removal, found by the entry's
        /// Name.
        /// </summary>
        public void RemoveFromView(ActionViewInfo infos, string viewName, FlowDocumentTransaction transaction = null)
        {
            var txn = transaction ?? new FlowDocumentTransaction
            {
                Description = String.Format(Localizable.Strings.RemoveItemsFromViewP0, viewName)
            };

            Views.RemoveFromView(txn, infos.Name, viewName);

            if(transaction == null) NotifyObservers(txn);
        }

        public void ChangeCurrentView(string current, string previous)
        {
            var txn = new FlowDocumentTransaction
            {
                Description = String.Format(Localizable.Strings.ChangeCurrentViewToP0, current)
            };

            ChangeCurrentView(current, previous, txn);
            NotifyObservers(txn);
        }

        /// <summary>
        /// Views builds the transaction itself; a null result means nothing was removed, and then
        /// no notification is sent.
        /// </summary>
        public void RemoveView(string viewName)
        {
            var txn = Views.RemoveView(viewName);

            if (txn == null)
                return;

            NotifyObservers(txn);
        }

        public string GetNextViewName() => Views.GetNextViewName();

        /// <summary>
        /// The name is first made valid and then made unique. CheckViewsContains returns true when
        /// a name is not yet used, which is the test GetUniqueName is given.
        /// </summary>
        public void AddView(string name)
        {
            var txn = new FlowDocumentTransaction
            {
                Description = String.Format(Localizable.Strings.AddViewP0, name)
            };

            var updatedName =  Common.MakeValidName(name).GetUniqueName(CheckViewsContains);
            AddView(CreateView(updatedName), txn);

            NotifyObservers(txn);
        }

        bool CheckViewsContains(string name) => !Views.Contains(name);

        public void AddView(FlowDiagramView info)
        {
            var txn = new FlowDocumentTransaction
            {
                Description = String.Format(Localizable.Strings.AddViewP0, info.Name)
            };

            AddView(info, txn);
            NotifyObservers(txn);
        }

        /// <summary>
        /// Both steps share one transaction. SelectedView is passed before ChangeCurrentView
        /// overwrites it, so the recorded change keeps the view that was selected before.
        /// </summary>
        public void AddAndSelectView(FlowDiagramView info)
        {
            var txn = new FlowDocumentTransaction
            {
                Description = String.Format(Localizable.Strings.AddViewP0, info.Name)
            };
            AddView(info, txn);
            ChangeCurrentView(info.Name, SelectedView, txn);

            NotifyObservers(txn);
        }

        void AddView(FlowDiagramView info, FlowDocumentTransaction txn)
        {
            Views.AddView(txn, info);
        }

        /// <summary>
        /// SelectedView is set at once; the PropertyChange only records the before and after names
        /// in the transaction.
        /// </summary>
        void ChangeCurrentView(string current, string previous, FlowDocumentTransaction txn)
        {
            SelectedView = current;

            var change = new PropertyChange
            {
                NameBefore = previous,
                Name = current,
                ActionType = TransactionActionType.ChangeSelectedView
            };

            txn.Items.Add(change, TransactionActionType.ChangeSelectedView, null);
        }

        public virtual FlowDiagramView CreateView(string name) =>
            new FlowDiagramView { Name = name };
        
        /// <summary>
        /// Both UniqueId and ActionId take the action's UniqueId; the entry starts visible with
        /// default bounds.
        /// </summary>
        public virtual ActionViewInfo CreateActionViewInfo(FlowDocumentItemAction action) =>
            new ActionViewInfo
            {
                UniqueId = action.UniqueId,
                Name = action.Name,
                ActionId = action.UniqueId,
                IsVisible = true,
                BoundsInfo = new NodeBoundsInfo()
            };

        /// <summary>
        /// Note the argument order: new name first, then old name.
        /// </summary>
        public void RenameView(string newName, string oldName)
        {
            var txn = new FlowDocumentTransaction
            {
                Description = String.Format(Localizable.Strings.RenameViewP0ToP1, oldName, newName)
            };

            Views.RenameView(txn, newName, oldName);
            NotifyObservers(txn);
        }

        #endregion
        
        /// <summary>
        /// We aren't allowed to have file collisions.
        /// </summary>
        private static readonly object LockerForDp = new object();

        /// <summary>
        /// Loads the XML through DataflowPersister with the resolved server host and the caller's
        /// user, then removes invalid maps before returning.
        /// </summary>
        static FlowDocument CreateDataflow(ref DocumentLoadArguments args)
        {
            DataflowDocument inner = new DataflowPersister(args.repository, args.isRuntime, GetServerComponentHost(ref args)) { UserInfo = args.userInfo }.LoadXmlFromFile(
             args.filePath, args.context);
            inner.RemoveInvalidMaps();
            return inner;
        }

        /// <summary>
        /// The host is tried in order from the explicit argument, the repository, then the context.
        /// Only on a server with a non-empty tenant name is the tenant manager asked. When every
        /// source fails the result is null.
        /// </summary>
        static Selmerel.Core.IServerComponentHost GetServerComponentHost(ref DocumentLoadArguments args)
        {
            var server = args.host ?? (args.repository as IHasServerComponentHost)?.Host ?? (args.context as IHasServerComponentHost)?.Host;
            if(server == null)
            {
                if (JaldaLinContext.IsServer)
                {
                    var tenant = TenantContext.TenantName;
                    if(!string.IsNullOrEmpty(tenant))
                    {
                        server = JaldaLinContext.TenantManager?.GetServer(tenant);
                    }
                }
            }
            return server;
        }

        /// <summary>
        /// XML conversion errors are wrapped as they are. A persistence failure becomes a "shared
        /// connection not found" message naming only the file name, not the full path.
        /// </summary>
        static FlowDocument CreateSharedAction(ref DocumentLoadArguments args)
        {
            try
            {
                return new SharedActionPersister(args.repository, args.isRuntime, GetServerComponentHost(ref args)) { UserInfo = args.userInfo }.LoadXmlFromFile(
                 args.filePath, args.context);
            }
            catch (Selmerel.Persistence.CPPersistenceXmlConversionException ex)
            {
                throw new TransferException(ex);
            }
            catch (Selmerel.Persistence.CPObjectPersistenceException)
            {
                throw new TransferException(String.Format(Localizable.Messages.SharedConnectionP0NotFound.Text, FilePath.GetFileName(args.filePath)));
            }
        }

        static FlowDocument CreateDataprep(ref DocumentLoadArguments args)
        {
            // This is taken from a practice of the AtlVarLexerTestBase class to always lock before working on an item when running tests (and likely on the server) due to file traffic.
            lock (LockerForDp)
            {
                // At runtime the job's user is used, which is null when there is no runtime
                // context; otherwise the current user is used.
                DataprepPersister persister = new DataprepPersister(args.repository, args.isRuntime) { UserInfo = args.isRuntime ? args.runtimeContext?.Job.UserInfo : UserInfo.CurrentUser };
                DataprepDocument dataprepDocument = persister.LoadXmlFromFile(args.filePath, args.context);

                var dependencyTracker = new DependencyTracker(args.repository?.SharedItemsProvider);
                // The persisted document's Query text is parsed as a script against the project
                // archive. The dependency tracker gets a null provider when there is no
                // repository.
                AtlScriptInfo file = new AtlScriptInfo(new StringReader(dataprepDocument.Query), JaldaLinContext.ProjectController.GetArchive(), dependencyTracker);
                var dataflow = file.BuildDataflow();

                // The result wraps the built dataflow and script info rather than the loaded
                // DataprepDocument.
                var doc = new DataprepFlowDocument(dataflow, file);

                return doc;
            }
        }

        /// <summary>
        /// Same pattern as CreateDataflow, but the user is chosen as in CreateDataprep: the job's
        /// user at runtime, otherwise the current user.
        /// </summary>
        static FlowDocument CreateWorkflow(ref DocumentLoadArguments args)
        {
            WorkflowDocumentBase inner = new WorkflowPersister(args.repository, args.isRuntime, GetServerComponentHost(ref args)) { UserInfo = args.isRuntime ? args.runtimeContext?.Job.UserInfo : UserInfo.CurrentUser }.LoadXmlFromFile(
                args.filePath, args.context);
            inner.RemoveInvalidMaps();
            return inner;
        }

        /// <summary>
        /// Writes the parameter's current value into the action's ItemData through its
        /// PropertyInfo; a parameter without one is ignored.
        /// </summary>
        internal static void ApplyParameterValue(FlowDocumentItemAction action, ParameterInfoBase pib)
        {
            if (pib.PropertyInfo == null) return;
            IFlowItemData data = action.ItemData;
            pib.PropertyInfo.SetValue(data, pib.GetCurrentValue());
        }
    }
}
