/*
 * Base for workflow actions that run another flow file named by JobFilePath. The child document is
 * loaded on demand, and its input parameters are cached in ParameterInfo until a designer commit
 * clears them. The inbound, outbound and display metas and the run output all come from
 * DataContainer, which subclasses assign. Renaming or modifying the action resets those metas. At
 * run time, ApplyInboundMapValues sends each mapped value either to JobFilePath or into
 * MappedParameters, which MappedParametersToXml serializes; a record carrying errors stops the
 * mapping with a TransferException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using DataType = Selmerel.Core.DataType;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// Expose it's JobFilePath (mapping) if it executes Workflow2 or Dataflow2 rather than Workflow or Dataflow.
    /// </summary>
    public abstract class WorkflowItemDataStartFlowJobBase : WorkflowItemDataStartJobBase, IFlowItemDataWithDualMetas
    {
        /// <summary>
        /// Cache filled lazily by the ParameterInfo getter and cleared by
        /// InvalidateCachedChildFlowStateForDesignerCommit.
        /// </summary>
        private FlowDocumentParameterInfo _ParameterInfo;
        /// <summary>
        /// Stays null unless a subclass assigns it; while it is null, InboundMeta, OutboundMeta,
        /// DisplayMeta and CreateOutput all return null.
        /// </summary>
        internal FlowRuntimeDataContainer DataContainer;
        
        /// <summary>
        /// For rehydrating object after a dependent flow has been updated.
        /// Used to finalize data in the context of an action (possibly overridden).
        /// </summary>
        public MetaObject SavedInboundMeta;

        protected WorkflowItemDataStartFlowJobBase()
        {
            // Both types are cleared because the metas are read from DataContainer instead.
            OutboundType = null; InboundType = null;
        }

        /// <summary>
        /// For example, an action named RunA gives "_RunA".
        /// </summary>
        protected string JobFileActionName
        {
            get { return "_" + Name; }
        }

        protected string JobFileParameterName
        {
            get { return "JobFilePath"; }
        }

        /// <summary>
        /// The getter loads on first access. Any exception while loading turns into a null result,
        /// so callers must handle null. When FilePath is empty, nothing is cached and each access
        /// tries again.
        /// </summary>
        public FlowDocumentParameterInfo ParameterInfo
        {
            get
            {
                try
                {
                    if (_ParameterInfo == null)
                    {
                        LoadParameterInfo();
                    }

                    return _ParameterInfo;
                }
                catch (Exception)
                {
                    return null;
                }
            }
            set
            {
                _ParameterInfo = value;
            }
        }

        public ResumeActionType ResumeActionType { get; set; }
        public MetaObject SavedOutboundMeta { get; set; }

        public abstract FlowDocument LoadDocument();

        [XmlIgnore]
        public FlowDocument Document { get; set; }

        /// <summary>
        /// Validates the path against DisplayMeta first. The path is used both ways when it is the
        /// first referenced meta itself, lies beneath it, or equals the display meta's name. Every
        /// other path is outbound only.
        /// </summary>
        public override MetaUsage GetPathUsage(string objectPath)
        {
            var path = new ObjectPath(objectPath);
            path.Validate(DisplayMeta);
            
            if (ReferenceEquals(path.Meta, this.DisplayMeta.GetReferencedAt(0)) ||
                this.DisplayMeta.GetReferencedAt(0).IsAncestorOf(path) || 
                objectPath == DisplayMeta?.Name)
            {
                return MetaUsage.Both;
            }
            
            return MetaUsage.Outbound;
        }

        public override FlowActionTemplateType TemplateType
        {
            get
            {
                return FlowActionTemplateType.WorkflowAction;
            }
        }

        /// <summary>
        /// The metas and ErrorInfo are dropped after the base handling, so they are rebuilt from
        /// the changed settings.
        /// </summary>
        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);
            ResetMetas();
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // Skipped when no parameter info could be loaded, because there is no path or loading
            // failed.
            ParameterInfo?.Verify(verifier);

            // Validate the passed job path parameter if required.
            verifier.VerifyParameteredString(Name, JobFilePath.Path, JobFileParameterName);
        }

        public bool SupportsTreeLayout
        {
            get
            {
                return false;
            }
        }

        [XmlIgnore]
        public IMetaObject InboundMeta => DataContainer?.InboundMeta;
        
        [XmlIgnore]
        public override IMetaObject OutboundMeta => DataContainer?.OutboundMeta;
        
        [XmlIgnore]
        public IMetaObject DisplayMeta => DataContainer?.DisplayMeta;

        /// <summary>
        /// A rename also invalidates the metas, since they depend on the action.
        /// </summary>
        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);
            ResetMetas();
        }

        /// <summary>
        /// Clears ErrorInfo along with the container, so a stale error does not outlive the metas
        /// it described.
        /// </summary>
        private void ResetMetas()
        {
            DataContainer?.Reset();
            ErrorInfo = null;
        }
        
        /// <summary>
        /// Forces the next ParameterInfo or Document access to reload from the child flow file.
        /// </summary>
        internal void InvalidateCachedChildFlowStateForDesignerCommit()
        {
            _ParameterInfo = null;
            Document = null;
        }
        
        public override object CreateOutput(ITaskMonitoringInfo info)
        {
            return DataContainer?.CreateOutput(info);
        }

        /// <summary>
        /// FilePath is the job path's UNC form. LoadDocument is supplied by the subclass and may
        /// throw, which the ParameterInfo getter absorbs.
        /// </summary>
        private void LoadParameterInfo()
        {
            if (!string.IsNullOrEmpty(FilePath))
            {
                _ParameterInfo = new FlowDocumentParameterInfo(LoadDocument(), false, true);
            }
        }
        
        /// <summary>
        /// Returns null for an empty path, for a file type other than Df, Workflow2 or Wf, for a
        /// null deserialization result, or on any exception. Loading follows the file type, with no
        /// circular-dependency check.
        /// </summary>
        internal FlowDocument LoadDocumentForMetaOnly()
        {
            if (string.IsNullOrWhiteSpace(JobFilePath?.UncPath))
                return null;
            
            try
            {
                FlowDocument doc;
                var fileType = JobFilePath.UncPath.GetFileType();
                if (fileType != FileType.Df && fileType != FileType.Workflow2 &&
                    fileType != FileType.Wf)
                    return null;

                var fileStream = CPFileStream.CreateRead(JobFilePath.UncPath, FileContext);
                
                // The stream is disposed before the document's name and archive are set, so
                // deserialization must finish inside this block.
                using (fileStream)
                {
                    switch (fileType)
                    {
                        case FileType.Df:
                            doc = (DataflowDocument)XmlConverter.XmlToClassObject(fileStream, typeof(DataflowDocument));
                            break;
                        case FileType.Workflow2:
                            doc = (WorkflowDocument2) XmlConverter.XmlToClassObject(fileStream, typeof(WorkflowDocument2));
                            break;
                        case FileType.Wf:
                            doc = ((WorkflowDocument)XmlConverter.XmlToClassObject(fileStream, typeof(WorkflowDocument)));
                            break;
                        default:
                            return null;
                    }                    
                }

                if (doc == null) return null;
                // Each loaded document is named by its UNC path and tied to the job path's archive
                // when that archive is a project context.
                doc.Name = JobFilePath.UncPath;
                doc.Archive = JobFilePath.Archive as IProjectContext;
                return doc;
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        public override ActionParameterInfo GetParameters()
        {
            // This entry is added ahead of the child document's input parameters only when no job
            // path is set.
            List<ParameterInfoBase> jobPathParameter = [new ParameterInfoSingleValue("FilePath", DataType.String)];

            var actionParamInfo = new ActionParameterInfo() { Name = Name };

            // If a job file is specified in the UI, then we don't need to look inside the subflow for parameters
            if (!string.IsNullOrEmpty(JobFilePath.Path))
            {
                // The path might be a Dbp or parameterized whereas a subflow may have a dependency chain of
                // subflows and there is no simple way to resolve the Dbp. So we'll just allow them to pass
                // the path directly and let the runtime handle it.
                return actionParamInfo;
            }
            
            // A null document leaves the parameter list empty.
            var flowDoc = LoadDocument();

            if (flowDoc != null)
                actionParamInfo.Parameters.AddRange(jobPathParameter.Concat(
                    flowDoc.GetInputParameters()));

            return actionParamInfo;
        }

        #region Const and ReadOnly Fields

        /// <summary>
        /// Both names are accepted for the job path mapping.
        /// </summary>
        private const string STR_JobFilePath = "_JobFilePath";
        private const string STR_DollarJobFilePath = "$JobFilePath";

        #endregion Const and ReadOnly Fields

        /// <summary>
        /// For each mapped path, an error-bearing record stops the loop by throwing, a job path
        /// mapping on the top-level inbound object sets JobFilePath, and any other mapping is
        /// appended to MappedParameters. This method never clears that list.
        /// </summary>
        public override void ApplyInboundMapValues(object mappedValue, ObjectPathDictionary<object> mappedPaths, IFlowRuntimeContext context = null)
        {
            var inboundMappedValues =(IDataObject) mappedValue;
            foreach (var mappedPath in mappedPaths.Keys)
            {
                var referenceMappedValues = mappedPath.GetObject(inboundMappedValues);

                // Checking if the errors is a RecordObject.
                if (referenceMappedValues is RecordObject record && record.HasErrors)
                {
                    // Only the first message is reported. If the path's last node is the failing
                    // field, the full path names it; otherwise the record's path does, e.g.
                    // "Inbound.Customer - message".
                    var message = record.Messages[0];
                    var parameterName = mappedPath.LastNode.Name == message.FieldName ?
                        mappedPath.ToString() : $"{record.Path}";
                    var messageString = $"{parameterName} - {message.Message}";
                    throw new TransferException(messageString);
                }
                
                var mappedValueToApply = mappedPath.GetValue(inboundMappedValues);

                // _JobFilePath parameter is retained for backward compatibility. The new parameter name is now called $JobFilePath.
                if ((mappedPath.MetaElement.Name == STR_JobFilePath || mappedPath.MetaElement.Name == STR_DollarJobFilePath) 
                    && mappedPath.Meta.Name == inboundMappedValues.GetReferenced(0).Meta.Name)
                {
                    // A non-string value arrives as null through the as cast.
                    JobFilePath.SetPath(mappedValueToApply as string);
                }
                else
                {
                    MappedParameters.Add(new()
                    {
                        ObjectName = mappedPath.Meta.Name,
                        ParameterName = mappedPath.MetaElement.Name,   
                        Value = mappedValueToApply
                    });
                }
            }
        }

        /// <summary>
        /// Holds the mapped values for the child run. It is excluded from XML persistence.
        /// </summary>
        [XmlIgnore] 
        internal readonly List<MappedParameterInfo> MappedParameters = [];


        /// <summary>
        /// Returns an empty string, not an empty XML list, when nothing was mapped.
        /// </summary>
        public string MappedParametersToXml()
        {
            return MappedParameters.Count == 0 ? string.Empty
                : XmlConverter.ClassObjectToXml(MappedParameters);
        }
    }
    
    /// <summary>
    /// The XmlInclude attributes let XmlSerializer write the three derived kinds wherever a
    /// MappedParameter is declared, such as in MappedParameterObject.Value.
    /// </summary>
    [XmlInclude(typeof(MappedParameterInfo))]
    [XmlInclude(typeof(MappedParameterObject))]
    [XmlInclude(typeof(MappedParameterArray))]
    public class MappedParameter
    {
        public string ObjectName;
        public string ParameterName;
    }

    public class MappedParameterInfo : MappedParameter
    {
        /// <summary>
        /// Raw mapped value as returned by the path lookup.
        /// </summary>
        public object Value;
    }

    public class MappedParameterObject : MappedParameter
    {
        /// <summary>
        /// Child parameters of one mapped object.
        /// </summary>
        public List<MappedParameter> Value = [];
    }

    public class MappedParameterArray : MappedParameter
    {
        /// <summary>
        /// One entry per element of a mapped array.
        /// </summary>
        public List<MappedParameterObject> Value = [];
    }

}
