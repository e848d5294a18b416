/*
 * Runs an SAP function once per task and turns its parameters into one record tree, which it
 * raises as that task's result. InvokeFunction looks the function up once and reuses it, loads the
 * task's mapped values, invokes it and attaches display metadata to each parameter. On failure it
 * clears the cached function, so BuildObject raises null for that task. BuildObject fills one
 * record per outbound referenced meta from parameters that have no parent table. When any
 * parameter names a parent table, child-table rows are indexed by key and attached recursively
 * under rows whose parent field holds that key.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Sap.Ado.Net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
    internal class SapSetProcessor : AsyncSetProcessorBase
    {
        private readonly DataflowItemDataSourceSapBapi SapSource;
        private SapBapiFunction Function;
        /// <summary>
        /// Per parameter name, the rows of that table indexed by the string value of its child
        /// field; an entry is replaced each time a build runs.
        /// </summary>
        private readonly Dictionary<string, RadixTrie<CDataObject>> DescendentObjects = new();
        /// <summary>
        /// Set once at initialize from the source's configured parameters; when false, the
        /// descendant pass is skipped entirely.
        /// </summary>
        private bool HasHierarchy;
        private SapDestination SapBapiConnection;

        public SapSetProcessor(DataflowItemDataSourceSapBapi sap, IFlowRuntimeContext context)
            : base(sap.Name)
        {
            SapSource = sap;
            Context = context;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            SapBapiConnection = new(SapSource.DbInfo);
            // A hierarchy exists as soon as any parameter names a parent table.
            HasHierarchy = SapSource.BapiFunction.Parameters.Any(item => !string.IsNullOrWhiteSpace(item.ParentTableParameterName));
        }

        private void SetParameterMetaObjects()
        {
            foreach (SapBapiFuncParam parameter in Function.Parameters)
            {
                // Must run after each invoke, because the build steps read parameter.Meta to find
                // element, child and referenced indexes.
                parameter.Meta = SapSource.DisplayMeta.Find(parameter.Name);
            }
        }

        public override void Process(IDataflowTask task)
        {
            // The lock is static, so across all instances only one invoke-and-build runs at a
            // time, and the shared Function state is not touched concurrently.
            lock (_locker)
            {
                InvokeFunction(task);
                // The result is raised even when it is null after a failed invocation.
                RaiseTaskCompleted(BuildObject(), false);
            }
        }

        private CDataObject BuildObject()
        {
            // Function is null when the invocation for this task failed, and then no record is
            // raised beyond null.
            if (Function is null)
            {
                return null;
            }

            CDataObject result = SapBapiBuildTopLevelObjects();
            if (result is null || !HasHierarchy)
            {
                return result;
            }

            BuildDescendentCollections();

            // Null slots are skipped; each top-level record pulls in its own descendants by
            // matching its meta name against parameters' parent table names.
            foreach (IDataObject item in result.Referenced.Where(item => item is not null))
            {
                AddDescendents((CDataObject)item);
            }

            foreach (CDataObject item in result.Children.SelectMany(childCollection => childCollection.Cast<CDataObject>()))
            {
                AddDescendents(item);
            }

            return result;
        }

        /// <summary>
        /// Static, so it is shared by every SapSetProcessor, not one per instance.
        /// </summary>
        private static readonly object _locker = new();

        private void BuildDescendentCollections()
        {
            foreach (SapBapiFuncParam param in Function.Parameters.Where(item => !string.IsNullOrWhiteSpace(item.ChildFieldName)))
            {
                DescendentObjects[param.Name] = BuildDescendentCollection(param);
            }
        }

        private RadixTrie<CDataObject> BuildDescendentCollection(SapBapiFuncParam param)
        {
            var result = new RadixTrie<CDataObject>(isCaseSensitive: true);
            // Rows are keyed by the value in their child field; for example, rows holding "100",
            // "100" and "200" there are all added under their text.
            int index = param.Meta.GetElementIndex(param.ChildFieldName);
            foreach ((CDataObject obj, string key) in Function.GetDataObjects(param.Name, param.Meta)
                .Select(obj => new { obj, key = obj.GetValue(index)?.ToString() })
                .Select(a => (a.obj, a.key)))
            {
                // Rows whose key is null or blank can never match a parent, so they are left out.
                if (!string.IsNullOrWhiteSpace(key))
                {
                    result.Add(key, obj);
                }
            }

            return result;
        }

        private CDataObject SapBapiBuildTopLevelObjects()
        {
            // The outer record holds one referenced record per referenced meta, set at slots 0, 1,
            // 2 in enumeration order.
            var result = new RecordObject(SapSource.OutboundMeta);
            int index = 0;
            foreach (RecordObject record in SapSource.OutboundMeta.Referenced
                .Cast<MetaObject>()
                .Select(meta => new { meta, record = new RecordObject(meta) })
                .Select(a => a.record))
            {
                // Every record is filled from the same function output; only the fields, children
                // and references its own meta defines are kept.
                BuildObjects(record);
                result.SetReferenced(record, index++);
            }

            return result;
        }

        private void BuildObjects(RecordObject result)
        {
            // Only root parameters are placed here; parameters with a parent table are attached
            // later by AddDescendents.
            foreach (SapBapiFuncParam param in Function.Parameters.Where(item => string.IsNullOrWhiteSpace(item.ParentTableParameterName)))
            {
                if (param.DataFormat == SapDataFormat.Scalar)
                {
                    if (result?.Meta?.GetElementIndex(param.Name) != -1)
                    {
                        // For input or two-way parameters the value sent in is recorded, not one
                        // read back after the call.
                        if (param.Direction is SapParamDirection.Input or SapParamDirection.Both)
                        {
                            result.SetValue(param.Name, Function.GetInputPropValue(param.Name));
                        }
                        else
                        {
                            result.SetValue(param.Name, Function.GetValue(param.Name));
                        }
                    }
                }
                else
                {
                    BuildComplexObject(result, param);
                }
            }
        }

        private void AddDescendents(CDataObject result)
        {
            // Parameters are matched on the parent table name equalling this object's meta name,
            // so the recursion descends table by table.
            foreach (SapBapiFuncParam param in Function.Parameters.Where(item => item.ParentTableParameterName == result.Meta.Name))
            {
                AddDescendentObjects(result, param);
            }
        }

        private void AddDescendentObjects(CDataObject result, SapBapiFuncParam desParam)
        {
            int index = result.Meta.GetElementIndex(desParam.ParentFieldName);
            // Without a parent key there is nothing to match, so no descendants are attached.
            string key = result.GetValue(index)?.ToString();
            if (string.IsNullOrWhiteSpace(key))
            {
                return;
            }

            if (!DescendentObjects.TryGetValue(desParam.Name, out RadixTrie<CDataObject> descendents))
            {
                return;
            }

            foreach (CDataObject obj in descendents.FindAll(key))
            {
                // The match's own descendants are attached first, so it is complete before it
                // joins its parent.
                AddDescendents(obj);
                if (desParam.Cardinality == RelationshipCardinality.OneToMany)
                {
                    result.Children[result.Meta.GetChildIndex(desParam.Name)].Add(obj);
                }
                else
                {
                    // Every match for a non-collection relation goes into the same referenced
                    // slot.
                    result.SetReferenced(obj, result.Meta.GetReferencedIndex(desParam.Name));
                }
            }
        }

        private void BuildComplexObject(RecordObject result, SapBapiFuncParam param)
        {
            // Parameters the function cannot read are skipped without error.
            if (!Function.CanRead(param))
            {
                return;
            }

            if (param.DataFormat == SapDataFormat.Structure)
            {
                BuildStructure(result, param);
            }
            else
            {
                if (param.Cardinality == RelationshipCardinality.OneToMany)
                {
                    BuildSapBapiCollection(result, param);
                }
                else
                {
                    BuildSapBapiReferenced(result, param);
                }
            }
        }

        private void BuildSapBapiCollection(CDataObject result, SapBapiFuncParam param)
        {
            int index = result.Meta.GetChildIndex(param.Name);
            if (index == -1)
            {
                return;
            }

            foreach (CDataObject obj in Function.GetDataObjects(param.Name, param.Meta))
            {
                result.Children[index].Add(obj);
            }
        }

        private void BuildSapBapiReferenced(CDataObject result, SapBapiFuncParam param)
        {
            int index = result.Meta.GetReferencedIndex(param.Name);
            if (index == -1)
            {
                return;
            }

            // Each row is written to the same referenced slot.
            foreach (CDataObject obj in Function.GetDataObjects(param.Name, param.Meta))
            {
                result.SetReferenced(obj, index);
            }
        }

        private void BuildStructure(CDataObject result, SapBapiFuncParam param)
        {
            int index = result.Meta.GetReferencedIndex(param.Name);
            if (index == -1)
            {
                return;
            }

            IDataObject obj = Function.GetDataObjectFromStructure(param.Name, param.Meta);
            // This null check never comes into play, since result was already dereferenced when
            // the index was read.
            result?.SetReferenced(obj, index);
        }

        private void InvokeFunction(IDataflowTask task)
        {
            try
            {
                // The function is fetched only when none is cached, so after a failure the next
                // task fetches it again.
                Function ??= SapBapiMetadata.GetFunction(SapBapiConnection, SapSource.BapiFunctionName);
                // Input and output parameters are set up again before the task's values are
                // applied, so values from an earlier task do not carry over.
                Function.SetInputAndOutputParameters();
                Function.SetParameters(task.Mapped);
                Function.Invoke();
                SapSource.Properties?.PopulateProperties(Function);
                SetParameterMetaObjects();
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
                // Clearing the function makes BuildObject return null and forces a fresh lookup
                // for the next task.
                Function = null;
            }
        }
    }
}
