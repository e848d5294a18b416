/*
 * Collects the parameters that a flow document's actions expose. It keeps them twice: grouped by
 * action name in ActionParameters, and as one flat list in Parameters. A document is read through
 * AssignDocument, called from the constructor or from RefreshFlowDocument. SyncWithDocument later
 * merges the per-action lists of a freshly built instance into the held ones, so values set
 * earlier can survive document edits. Update pushes each group into the matching document action
 * inside one transaction and marks the document so it is not applied again. Other members build
 * MetaObject trees, drop parameters bound to deployed shared connections, and convert the object
 * to and from XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// An instance made with the parameterless constructor, as in FilterToNewValuesOnly, holds no
    /// document and no context, and both of its lists start empty.
    /// </summary>
    [Serializable]
    public class FlowDocumentParameterInfo
    {
        /// <summary>
        /// The document last assigned by AssignDocument. Update() and GetParameterMetaByCategory
        /// read it, and RefreshFlowDocument assigns a document only while this is null.
        /// </summary>
        private FlowDocument _Document;
        /// <summary>
        /// Defaults to true, so a later RefreshFlowDocument on a parameterless instance collects
        /// from document.Actions rather than from NonSharedActions.
        /// </summary>
        private bool _AllowsSharedActions = true;
        /// <summary>
        /// Set only in AssignDocument. While it is null, IsSharedConnectionDeployed reports false
        /// for every connection, so GetAuthorizedParameters keeps every parameter.
        /// </summary>
        private FlowDocumentContext _DocumentContext;

        /// <summary>
        /// Leaves both lists empty and no document assigned. FilterToNewValuesOnly uses it to build
        /// a detached copy.
        /// </summary>
        public FlowDocumentParameterInfo()
        {
        }

        /// <summary>
        /// The flags are stored before AssignDocument runs because it reads them. They decide which
        /// actions are collected and whether file sources report their iterator parameters.
        /// </summary>
        public FlowDocumentParameterInfo(FlowDocument document, bool allowFileIterators = false, bool allowsSharedActions = true)
        {
            AllowsFileIterators = allowFileIterators;
            AllowsSharedActions = allowsSharedActions;
            AssignDocument(document);
        }

        /// <summary>
        /// Gets the action parameters.
        /// </summary>
        /// <value>The action parameters.</value>
        public ActionParameterList ActionParameters { get; } = new ActionParameterList();

        [XmlIgnore]
        public ParameterInfoList Parameters { get; } = new ParameterInfoList();

        public bool AllowsSharedActions
        {
            get => _AllowsSharedActions;
            set => _AllowsSharedActions = value;
        }
        public bool AllowsReplacementCharacter { get; set; }
        /// <summary>
        /// When true, DataflowItemDataSourceFile items report GetParametersForIterators instead of
        /// GetParameters, both in ActionParameters and in the flat Parameters list.
        /// </summary>
        public bool AllowsFileIterators { get; set; }

        /// <summary>
        /// Assigns the document only when none is held yet; a later call ignores the argument and
        /// only updates AllowsReplacementCharacter. Reassigning would append the document's
        /// parameters to Parameters a second time, because AddToParameters adds them without a name
        /// check.
        /// </summary>
        public void RefreshFlowDocument(FlowDocument document, bool allowsReplacementCharacter = false)
        {
            if (_Document == null)
                AssignDocument(document);

            AllowsReplacementCharacter = allowsReplacementCharacter;
        }

        /// <summary>
        /// First fills ActionParameters from either all actions or only NonSharedActions, depending
        /// on AllowsSharedActions. It then builds the context used by the authorization checks and
        /// finally fills Parameters. The flat list is always taken from document.Actions, so with
        /// AllowsSharedActions false it can hold parameters that have no group in ActionParameters.
        /// </summary>
        protected void AssignDocument(FlowDocument document)
        {
            _Document = document;

            AddSessionParam();

            if (AllowsSharedActions)
            {
                foreach (FlowDocumentItemAction action in document.Actions)
                {
                    AddAction(action);
                }
            }
            else
            {
                foreach (FlowDocumentItemAction action in document.NonSharedActions)
                {
                    AddAction(action);
                }
            }

            // This context supplies the deployed-connection dictionaries that
            // IsSharedConnectionDeployed looks names up in.
            _DocumentContext = new FlowDocumentContext(document, string.Empty);

            AddToParameters(document, Parameters);
        }

        /// <summary>
        /// Yields every parameter of every parameter-capable action in action order. Duplicates and
        /// parameters of unnamed groups are not dropped. The iterator is lazy, so SetStrings runs
        /// on each parameter only when the caller reaches it.
        /// </summary>
        private IEnumerable<ParameterInfoBase> GetParameters(FlowDocument document)
        {
            var dataflowItemActions = document.Actions.Select(item => item.ItemData);

            foreach (var item in dataflowItemActions)
            {
                if (item is ISupportsParameters2 hasParams)
                {
                    // Same choice as in AddAction: with AllowsFileIterators set, a file source
                    // reports its iterator parameters instead of its ordinary ones.
                    var apiInfo = AllowsFileIterators && item is DataflowItemDataSourceFile sourceFile
                        ? sourceFile.GetParametersForIterators()
                        : hasParams.GetParameters();

                    foreach (ParameterInfoBase param in apiInfo.Parameters)
                    {
                        param.SetStrings();

                        yield return param;
                    }
                }
            }
        }

        /// <summary>
        /// Delegates to each per-action group in turn. The flat Parameters list is not verified
        /// here.
        /// </summary>
        public void Verify(FlowDocumentVerifier verifier)
        {
            foreach (ActionParameterInfo api in ActionParameters)
            {
                api.Verify(verifier);
            }
        }

        private void AddSessionParam()
        {
        }

        /// <summary>
        /// Turns one action into an ActionParameterInfo group. Actions whose item data does not
        /// support parameters are skipped. A group with an empty name, or with a name already
        /// present, is dropped, so when two actions report the same name only the first one is
        /// kept.
        /// </summary>
        private void AddAction(FlowDocumentItemAction action)
        {
            if (!(action.ItemData is ISupportsParameters2 hasParams))
                return;

            ActionParameterInfo apiInfo = AllowsFileIterators && action.ItemData is DataflowItemDataSourceFile src
                ? src.GetParametersForIterators() : hasParams.GetParameters();

            // Values are initialized on every parameter before the name check, even for a group
            // that is then discarded.
            foreach (ParameterInfoBase param in apiInfo.Parameters)
                param.SetValues();

            if (!string.IsNullOrEmpty(apiInfo.Name) && !ActionParameters.Contains(apiInfo.Name))
            {
                // Groups from a parameter item are flagged as external. FilterToNewValuesOnly
                // copies this flag into its result.
                if (action.ItemData is DataflowItemDataParameter)
                {
                    apiInfo.IsExternalParam = true;
                }
                ActionParameters.Add(apiInfo);
            }
        }

        private void AddToParameters(FlowDocument document, ParameterInfoList list)
        {
            foreach (ParameterInfoBase param in GetParameters(document))
            {
                // Each parameter has already received SetStrings inside GetParameters, gets
                // SetValues here, and is appended without a name check.
                param.SetValues();

                list.Add(param);
            }
        }

        /// <summary>
        /// Only database, FTP and REST API connection values are checked; any other value,
        /// including null, falls to the default arm and counts as authorized. A connection value is
        /// authorized when its shared connection name is empty or is not deployed in the document
        /// context.
        /// </summary>
        private bool IsParameterAuthorized(ParameterInfoBase parameter)
        {
            var value = parameter.GetCurrentValue();

            return value switch
            {
                DatabaseInfo dbConnection => CheckParameterAuthorization(dbConnection.SharedConnectionName,
                    ServerSharedConnectionType.Database),
                FtpConnectInfo ftpConnection => CheckParameterAuthorization(ftpConnection.sharedConnectionName,
                    ServerSharedConnectionType.CloudFile),
                RestApiConnectInfo restApiConnection => CheckParameterAuthorization(
                    restApiConnection.SharedConnectionName,
                    ServerSharedConnectionType.RestApi),
                _ => true
            };
        }

        /// <summary>
        /// Example: a database parameter whose shared connection name is Sales is rejected when
        /// DeployedDbConnections contains Sales. It is accepted when the dictionary lacks Sales or
        /// when the name is empty.
        /// </summary>
        private bool CheckParameterAuthorization(string sharedConnectionName, ServerSharedConnectionType type) =>
            string.IsNullOrEmpty(sharedConnectionName)
            || !IsSharedConnectionDeployed(sharedConnectionName, type);

        /// <summary>
        /// Looks the name up in the deployed dictionary that matches the connection type. An
        /// unlisted type, or a null context, gives false.
        /// </summary>
        private bool IsSharedConnectionDeployed(string sharedConnectionName, ServerSharedConnectionType type)
        {
            if (_DocumentContext is not null)
            {
                return type switch
                {
                    ServerSharedConnectionType.Database => _DocumentContext.DeployedDbConnections.ContainsKey(
                        sharedConnectionName),
                    ServerSharedConnectionType.CloudFile => _DocumentContext.DeployedFileConnections.ContainsKey(
                        sharedConnectionName),
                    ServerSharedConnectionType.RestApi => _DocumentContext.DeployedRestApiApiConnections.ContainsKey(
                        sharedConnectionName),
                    ServerSharedConnectionType.Email => _DocumentContext.DeployedEmailConnections.ContainsKey(
                        sharedConnectionName),
                    _ => false
                };
            }

            return false;
        }

        /// <summary>
        /// Returns a new list holding only the authorized entries of pil, in their original order.
        /// pil itself is left unchanged.
        /// </summary>
        public ParameterInfoList GetAuthorizedParameters(ParameterInfoList pil)
        {
            var list = new ParameterInfoList();
            foreach (ParameterInfoBase p in pil)
            {
                if (IsParameterAuthorized(p))
                {
                    list.Add(p);
                }
            }
            return list;
        }

        /// <summary>
        /// Walks backwards so that RemoveAt does not shift entries still waiting to be visited.
        /// </summary>
        private void RemoveItemsNotUsed(ActionParameterList existingList, ActionParameterList freshList)
        {
            for (int i = existingList.Count - 1; i >= 0; i--)
            {
                var actionParams = existingList[i];

                if (!freshList.Contains(actionParams.Name))
                {
                    existingList.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Appends the groups that exist only in the fresh list. These are the fresh objects
        /// themselves, not copies. Because the walk runs backwards, several new groups are appended
        /// in reverse of their fresh order.
        /// </summary>
        private void AddMissingItems(ActionParameterList existingList, ActionParameterList freshList)
        {
            for (int i = freshList.Count - 1; i >= 0; i--)
            {
                var item = freshList[i];

                if (!existingList.Contains(item.Name))
                {
                    existingList.Add(item);
                }
            }
        }

        /// <summary>
        /// Merges parameters for every group present in both lists. Legacy conversion runs first,
        /// so converted single-value parameters already exist by name when AddMissingParams runs,
        /// and UpdateChangedParams then compares them. Removal runs last and drops every old
        /// parameter whose name the fresh group lacks, including a converted complex one once its
        /// name is gone.
        /// </summary>
        private void UpdateChangedItems(ActionParameterList existingList, ActionParameterList freshList)
        {
            for (int i = freshList.Count - 1; i >= 0; i--)
            {
                var item = freshList[i];

                if (existingList.Contains(item.Name))
                {
                    var oldApi = existingList[item.Name];

                    ConvertLegacyParams(oldApi, item);
                    AddMissingParams(oldApi, item);

                    UpdateChangedParams(oldApi, item);
                    RemoveParamsNotUsed(oldApi, item);
                }
            }
        }

        /// <summary>
        /// Legacy parameters are old entries whose type derives directly from a closed
        /// ParameterInfoComplex&lt;T&gt;. For each one, the first fresh parameter whose property's
        /// parent type equals the legacy data type supplies the container. The legacy value is then
        /// split into single-value parameters and appended to the old group. When no fresh
        /// parameter matches, the legacy entry stays as it is.
        /// </summary>
        private void ConvertLegacyParams(ActionParameterInfo apiOld, ActionParameterInfo apiFresh)
        {
            // ToList takes a snapshot, so appending converted parameters to apiOld.Parameters
            // inside the loop does not disturb the enumeration.
            var convertibleLegacyParams = apiOld.Parameters.Where(p => IsParameterInfoComplex(p)).ToList();

            foreach (var legacyParam in convertibleLegacyParams)
            {
                // The null-conditional steps turn a missing fresh group, parameter list, match,
                // property or parent info into null, and a null result skips the conversion.
                var containerInfo = apiFresh?.Parameters?
                    .FirstOrDefault(p => MatchesLegacyParam(p, legacyParam))?
                    .PropertyInfo?.GetParentInfo();

                if (containerInfo != null)
                {
                    var convertedInfos = ConvertComplexToSingle(legacyParam, containerInfo);
                    apiOld.Parameters.AddRange(convertedInfos);
                }
            }
        }

        /// <summary>
        /// Compares the type of the property that contains p with the system type of the legacy
        /// parameter's data type. A parameter without property info or parent info never matches.
        /// </summary>
        private bool MatchesLegacyParam(ParameterInfoBase p, ParameterInfoBase legacyParam)
        {
            return p.PropertyInfo?.GetParentInfo()?.PropertyType == legacyParam.DataType.GetSystemType();
        }

        /// <summary>
        /// Only the immediate base type is inspected. A class deriving from
        /// ParameterInfoComplex&lt;T&gt; through an intermediate class is not treated as complex,
        /// and neither is ParameterInfoComplex&lt;T&gt; itself.
        /// </summary>
        private bool IsParameterInfoComplex(ParameterInfoBase parameter)
        {
            var baseType = parameter.GetType().BaseType;
            if (baseType == null)
            {
                return false;
            }
            return baseType.IsGenericType && (baseType.GetGenericTypeDefinition()
                                              == typeof(ParameterInfoComplex<>));
        }

        /// <summary>
        /// Reads the legacy parameter's NewValue object one property at a time. Each inner
        /// parameter described for that runtime type under the container receives the matching
        /// property value. A null NewValue yields an empty list. Each inner parameter must be a
        /// ParameterInfoSingleValue, or the cast throws.
        /// </summary>
        private List<ParameterInfoSingleValue> ConvertComplexToSingle(ParameterInfoBase parameter, ParameterPropertyInfo containerInfo)
        {
            var infos = new List<ParameterInfoSingleValue>();

            var newType = parameter.NewValue?.GetType();
            if (newType != null)
            {
                var parameters = ParameterPropertyInfo.GetParameters(newType, containerInfo);

                foreach (var innerParam in parameters)
                {
                    var value = innerParam.PropertyInfo?.GetPropertyValue(parameter.NewValue, true);
                    innerParam.NewValue = value;
                    infos.Add((ParameterInfoSingleValue)innerParam);
                }
            }

            return infos;
        }

        /// <summary>
        /// Walks backwards for the same reason as RemoveItemsNotUsed, matching by parameter name.
        /// </summary>
        private void RemoveParamsNotUsed(ActionParameterInfo oldApi, ActionParameterInfo newApi)
        {
            for (int i = oldApi.Parameters.Count - 1; i >= 0; i--)
            {
                var param = oldApi.Parameters[i];

                if (!newApi.Parameters.Contains(param.Name))
                {
                    oldApi.Parameters.Remove(param);
                }
            }
        }

        /// <summary>
        /// Adds the fresh parameter objects themselves. Names already present are left for
        /// UpdateChangedParams to compare.
        /// </summary>
        private void AddMissingParams(ActionParameterInfo oldApi, ActionParameterInfo newApi)
        {
            for (int i = newApi.Parameters.Count - 1; i >= 0; i--)
            {
                var item = newApi.Parameters[i];

                if (!oldApi.Parameters.Contains(item.Name))
                {
                    oldApi.Parameters.Add(item);
                }
            }
        }

        /// <summary>
        /// For each name present in both groups, decides whether the old parameter survives. When
        /// the two are compatible, or a single value replaces a file path, the old entry stays if
        /// the current values are equal. Otherwise the fresh entry replaces it and inherits the old
        /// NewValue when one was set. Any other type change replaces the old entry outright and
        /// drops its NewValue. A replaced entry moves to the end of the group because it is removed
        /// and then appended.
        /// </summary>
        private void UpdateChangedParams(ActionParameterInfo oldApi, ActionParameterInfo newApi)
        {
            for (int i = newApi.Parameters.Count - 1; i >= 0; i--)
            {
                var paramNew = newApi.Parameters[i];

                if (oldApi.Parameters.Contains(paramNew.Name))
                {
                    var paramOld = oldApi.Parameters[paramNew.Name];

                    if (AreParamsCompatible(paramNew, paramOld))
                    {
                        // Equal current values leave the old entry and its NewValue untouched.
                        if (!paramNew.CurrentValueEquals(paramOld.GetCurrentValue()))
                        {
                            // A null old NewValue leaves the fresh parameter's own NewValue as it
                            // is.
                            if (paramOld.NewValue != null)
                            {
                                paramNew.NewValue = paramOld.NewValue;
                            }

                            oldApi.Parameters.Remove(paramOld);
                            oldApi.Parameters.Add(paramNew);
                        }
                    }
                    else if (AreParamsConvertible(paramNew, paramOld))
                    {
                        if (!paramNew.CurrentValueEquals(paramOld.GetCurrentValue()))
                        {
                            if (paramOld.NewValue != null)
                            {
                                paramNew.NewValue = paramOld.NewValue;
                            }

                            oldApi.Parameters.Remove(paramOld);
                            oldApi.Parameters.Add(paramNew);
                        }
                    }
                    else
                    {
                        oldApi.Parameters.Remove(paramOld);
                        oldApi.Parameters.Add(paramNew);
                    }
                }
            }
        }

        /// <summary>
        /// Requires the same runtime type. Two single-value parameters of the same class whose
        /// DataType differs are also not compatible.
        /// </summary>
        private static bool AreParamsCompatible(ParameterInfoBase paramNew, ParameterInfoBase paramOld)
        {
            if (paramNew.GetType() != paramOld.GetType())
            {
                return false;
            }

            if (paramNew is ParameterInfoSingleValue infoSingleValue && infoSingleValue.DataType != paramOld.DataType)
                return false;

            return true;
        }

        /// <summary>
        /// The only conversion accepted is an old file-path parameter being replaced by a
        /// single-value one.
        /// </summary>
        private static bool AreParamsConvertible(ParameterInfoBase paramNew, ParameterInfoBase paramOld)
        {
            if (paramNew is ParameterInfoSingleValue)
            {
                if (paramOld is ParameterInfoFilePath)
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Merges in place: existingList is ActionParameters itself, so the three steps edit the
        /// groups that callers already hold. Afterwards the group names match those of the fresh
        /// list. Groups that existed before keep their objects and values, as far as
        /// UpdateChangedParams allows.
        /// </summary>
        public void SyncWithDocument(FlowDocument document)
        {
            var existingList = ActionParameters;
            // A throwaway instance built with this instance's flags gives the current shape of the
            // document. Its list is only used as the reference for the merge below.
            var freshList = new FlowDocumentParameterInfo(document, AllowsFileIterators, AllowsSharedActions).ActionParameters;

            RemoveItemsNotUsed(existingList, freshList);
            AddMissingItems(existingList, freshList);
            UpdateChangedItems(existingList, freshList);
        }

        /// <summary>
        /// Matches by current value rather than by name. Every parameter in any group whose current
        /// value equals paramInfo's current value receives paramInfo's NewValue, so if two actions
        /// both use that value, one call sets the new value on both.
        /// </summary>
        public void UpdateDistinct(ParameterInfoBase paramInfo)
        {
            foreach (ActionParameterInfo action in ActionParameters)
            {
                foreach (ParameterInfoBase param in action.Parameters)
                {
                    if (param.CurrentValueEquals(paramInfo.GetCurrentValue()))
                    {
                        param.NewValue = paramInfo.NewValue;
                    }
                }
            }
        }

        /// <summary>
        /// Feeds each flat-list entry that has a non-empty NewValueStr into the groups through
        /// UpdateDistinct. Entries without one are skipped, so they never copy their NewValue onto
        /// matching parameters.
        /// </summary>
        public void UpdateDistinctAll()
        {
            foreach (ParameterInfoBase param in Parameters)
            {
                if (!string.IsNullOrEmpty(param.NewValueStr))
                {
                    UpdateDistinct(param);
                }
            }
        }

        /// <summary>
        /// Changes only the first flat-list entry with the same name. The per-action groups, which
        /// Update applies to the document, are left untouched.
        /// </summary>
        public void UpdateParameter(ParameterInfoBase paramInfo)
        {
            foreach (ParameterInfoBase param in Parameters)
            {
                if (param.Name == paramInfo.Name)
                {
                    param.NewValue = paramInfo.NewValue;
                    return;
                }
            }
        }

        /// <summary>
        /// Does nothing when no group is named objectName; otherwise that group's SetNewValue
        /// handles parameterName.
        /// </summary>
        public void SetParameterValue(string objectName, string parameterName,

            object value)
        {
            // pass in the object name and param name and only set those values
            if (!ActionParameters.Contains(objectName))
                return;

            var actionParams = ActionParameters[objectName];

            actionParams.SetNewValue(parameterName, value);
        }

        /// <summary>
        /// Applies the parameters to the document held since AssignDocument, with a full sync
        /// first.
        /// </summary>
        public void Update()
        {
            Update(_Document);
        }

        [XmlIgnore]
        public TraceWriter TraceWriter { get; set; }

        /// <summary>
        /// The writer stays in the property, so later Update calls also attach it to the groups.
        /// </summary>
        public void Update(TraceWriter traceWriter)
        {
            TraceWriter = traceWriter;
            Update();
        }

        /// <summary>
        /// Runs once per document: JobParametersApplied is checked on entry and set at the end.
        /// Each group whose name matches a parameter-capable action is pushed into that action, and
        /// every update is recorded in one transaction that is applied at the end. ApplyChanges
        /// runs even when no group matched.
        /// </summary>
        public void Update(FlowDocument document, bool legacyChildDataflowOnlyNewValues = false)
        {
            if (document.JobParametersApplied)
                return;

            // HACK This function call is being made to synchronize Actions between Document and Parameter list, 
            // because Documents' actions are being updated with cmdlet code.
            // This synchronization process erases the new values of unchanged actions.
            // Therefore we do not want to sync with Document when we are updating FlowDocument from cmdlet code 
            // for child dataflows.
            if (!legacyChildDataflowOnlyNewValues)
                SyncWithDocument(document);

            // tracking the actual type of the dataflow item that uses parameters.
            var transaction = new FlowDocumentTransaction
            {
                Description = Strings.ReplaceParameters
            };

            foreach (ActionParameterInfo param in ActionParameters)
            {
                // Groups whose action is no longer in the document are skipped.
                if (document.Actions.Contains(param.Name))
                {
                    var api = document.Actions[param.Name].ItemData as ISupportsParameters2;

                    if (api != null)
                    {
                        // The listener is attached only when a writer is set, so a listener
                        // already on a group is not replaced by null.
                        if (TraceWriter != null)
                            param.TraceListener = TraceWriter;

                        // The copy is taken before UpdateParameters changes the action, so the
                        // transaction holds the prior state next to the updated action.
                        var oldAction = new FlowDocumentItemAction(document.Actions[param.Name]);
                        api.UpdateParameters(param);
                        transaction.Items.Add(document.Actions[param.Name], TransactionActionType.Update, oldAction);
                    }
                }
            }

            document.ApplyChanges(transaction);
            document.JobParametersApplied = true;
        }

        /// <summary>
        /// Groups are keyed first by the text of the action's template type and then by action
        /// name, both in sorted collections, so categories and the actions within them come out
        /// ordered. Groups whose name is not an action of the held document are left out. Without a
        /// document the result is null.
        /// </summary>
        public MetaObject GetParameterMetaByCategory()
        {
            if (_Document == null)
                return null;

            var actionsByCategory = new SortedDictionary<string, SortedList<string, ActionParameterInfo>>();

            foreach (ActionParameterInfo actionParams in ActionParameters)
            {
                if (_Document.Actions.Contains(actionParams.Name))
                {
                    var category = _Document.Actions[actionParams.Name].ItemData.TemplateType.ToString();

                    if (!actionsByCategory.ContainsKey(category))
                    {
                        actionsByCategory.Add(category, new SortedList<string, ActionParameterInfo>());
                    }

                    actionsByCategory[category].Add(actionParams.Name, actionParams);
                }
            }

            var localSession = new MetaObject
            {
                Name = Strings.ProjectFolderParameters
            };
          
            foreach (var key in actionsByCategory.Keys)
            {
                var api = actionsByCategory[key];
                var categoryMeta = new MetaObject { Name = key };
                // Category nodes go under the root's Children, while action nodes go under each
                // category's Referenced collection through AddAction.
                localSession.Children.Add(categoryMeta);

                foreach (var actionParams in api.Values.Where(api => _Document.Actions.Contains(api.Name)))
                {
                    AddAction(categoryMeta, actionParams);
                }
            }

            return localSession;
        }

        /// <summary>
        /// Unlike the category view, this needs no document and includes every group.
        /// </summary>
        public MetaObject GetParameterMetaByActionName()
        {
            var localSession = new MetaObject
            {
                Name = Strings.ProjectFolderParameters
            };

            foreach (ActionParameterInfo api in ActionParameters)
            {
                AddAction(localSession, api);
            }

            return localSession;
        }

        /// <summary>
        /// Built from the flat Parameters list, which is empty when no document was assigned.
        /// </summary>
        public MetaObject GetParameterMetaDistinct()
        {
            return GetParameterMeta(Strings.ProjectFolderParameters, Parameters);
        }

        /// <summary>
        /// Each action node keeps its group in Tag and holds one element per parameter.
        /// </summary>
        private void AddAction(MetaObject meta, ActionParameterInfo api)
        {
            var actionParamMeta = new MetaObject { Name = api.Name, Tag = api };
            AddParameters(api.Parameters, actionParamMeta);
            meta.Referenced.Add(actionParamMeta);
        }

        public static MetaObject GetParameterMeta(string name, ParameterInfoList pil)
        {
            var localSession = new MetaObject { Name = name };

            AddParameters(pil, localSession);

            return localSession;
        }

        private static void AddParameters(IEnumerable<ParameterInfoBase> pil, MetaObject actionMeta)
        {
            foreach (var pib in pil)
            {
                AddParameter(actionMeta, pib);
            }
        }

        /// <summary>
        /// A single-value parameter shows its current value as text; any other kind shows its
        /// ToString form.
        /// </summary>
        private static void AddParameter(MetaObject actionMeta, ParameterInfoBase pib)
        {
            var pibMeta = new MetaElement
            {
                Name = pib.Name,
                DataType = pib.DataType,
                Tag = pib,
                Description = pib is ParameterInfoSingleValue
                    ? pib.CurrentValueStr
                    : pib.ToString()
            };

            actionMeta.Elements.Add(pibMeta);
        }

        /// <summary>
        /// Builds a detached copy holding only parameters with a non-empty NewValueStr, grouped as
        /// in the source and keeping each group's name and external flag. Groups left empty are
        /// omitted. If no group remains, the result is null, as it is for null input.
        /// </summary>
        public static FlowDocumentParameterInfo FilterToNewValuesOnly(FlowDocumentParameterInfo paramInfo)
        {
            if (paramInfo == null)
                return null;
            
            // The copy keeps the default flags: shared actions allowed, file iterators and
            // replacement character off. It has no document and an empty flat list.
            var retVal = new FlowDocumentParameterInfo();
            
            foreach (ActionParameterInfo apiInfo in paramInfo.ActionParameters)
            {
                var filteredList = apiInfo.Parameters.Where(p => !String.IsNullOrEmpty(p.NewValueStr)).ToList();

                if (filteredList.Count <= 0)
                    continue;

                var actionParameterInfo = new ActionParameterInfo
                {
                    Name = apiInfo.Name,
                    IsExternalParam = apiInfo.IsExternalParam
                };

                foreach (var item in filteredList)
                {
                    try
                    {
                        // converting to strings and back fixes the issue of any references
                        // that may stick around creating bad import parameter infos
                        var xml = XmlConverter.ClassObjectToXml(item);
                        // Deserializing into the item's runtime type keeps the concrete parameter
                        // class in the copy.
                        var pbiNew = (ParameterInfoBase)XmlConverter.XmlToClassObject(xml, item.GetType());
                        actionParameterInfo.Parameters.Add(pbiNew);
                    }
                    catch
                    {
                        // either works or adds old one
                        actionParameterInfo.Parameters.Add(item);
                    }
                }

                retVal.ActionParameters.Add(actionParameterInfo);
            }

            if (retVal.ActionParameters.Count <= 0)
                return null;

            return retVal;
        }

        /// <summary>
        /// Only XML conversion errors are wrapped, in a TransferException with the original as its
        /// inner exception; any other exception propagates unchanged. The returned instance holds
        /// no document, so GetParameterMetaByCategory returns null for it until one is assigned.
        /// </summary>
        public static FlowDocumentParameterInfo GetDocumentParametersFromXml(string infoXml)
        {
            try
            {
                return (FlowDocumentParameterInfo)XmlConverter.XmlToClassObject(infoXml,

                    typeof(FlowDocumentParameterInfo));
            }
            catch (CPXmlConversionException ex)
            {
                throw new TransferException(Messages.CouldNotLoadTheParameterInformation.Text, ex);
            }
        }

        /// <summary>
        /// Mirrors GetDocumentParametersFromXml in the writing direction, wrapping conversion
        /// errors the same way.
        /// </summary>
        public static string GetDocumentParameterXml(FlowDocumentParameterInfo parameterInfo)
        {
            try
            {
                return XmlConverter.ClassObjectToXml(parameterInfo);
            }
            catch (CPXmlConversionException ex)
            {
                throw new TransferException(Messages.CouldNotSerializeTheParameterInformationToXml.Text, ex);
            }
        }

        /// <summary>
        /// Hands each group whose name matches a subflow action of the document to that subflow's
        /// UpdateParameters. Other actions are ignored, and nothing is recorded in a transaction.
        /// </summary>
        internal void UpdateSubflowPaths(FlowDocument document)
        {
            foreach (ActionParameterInfo api in ActionParameters)
            {
                if (document.Actions.Contains(api.Name))
                {
                    FlowDocumentItemAction action = document.Actions[api.Name];
                    if (action.IsSubflow)
                    {
                        ((DataflowItemDataSubflow)action.ItemData).UpdateParameters(api);
                    }
                }
            }
        }
    }
}
