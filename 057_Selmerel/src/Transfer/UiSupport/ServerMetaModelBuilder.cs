/*
 * Assembles the server's metadata model: a base CPMetaModel from MetaModelBuilder is extended with
 * object descriptions for jobs, the job queue, scheduled tasks, a job filter, a sequence, virtual
 * data models and pending file drops. BuildMetaModel stores the model and a
 * PersistableObjectMetaBuilder in instance fields that the Add methods read, so those methods
 * depend on it having set them first. All but AddPendingFileDrop start from BuildBaseMeta, append
 * typed elements through AddElement where needed, and then add the object to the model's
 * MetaObjects. BuildThinClientMetaModel builds a separate model holding only the sequence object
 * and does not assign either field.
 */
using System;
using Selmerel.Core;
using Selmerel.Persistence;
using DataType = Selmerel.Core.DataType;

namespace Selmerel.Transfer.UiSupport
{
    public class ServerMetaModelBuilder
    {
        /// <summary>
        /// Used as the length of JobInfo's ErrorDetail element, far above the 1024 given to
        /// ErrorMessage.
        /// </summary>
        public const int ErrorDetailMaxLength = 1000000;
        /// <summary>
        /// Set in BuildMetaModel and read only by AddScheduledTask; the other Add methods create
        /// their own builder over Model or use static members.
        /// </summary>
        private PersistableObjectMetaBuilder Builder;
        /// <summary>
        /// Target model for the Add methods; it is replaced on each BuildMetaModel call, so a
        /// second call fills a fresh model rather than extending the earlier one.
        /// </summary>
        private CPMetaModel Model;

        /// <summary>
        /// The Add calls must run after Model and Builder are assigned, since AddScheduledTask
        /// reads Builder. Objects land in MetaObjects in call order: JobInfo, JobQueue,
        /// ScheduledTask, JobInfoFilter, LorlaviaSequence, VirtualDataModelInfo, PendingFileDrop.
        /// </summary>
        public CPMetaModel BuildMetaModel() 
        {
            MetaModelBuilder builder = new MetaModelBuilder();

            Model = builder.BuildModel();

            Builder = new PersistableObjectMetaBuilder(Model);
            AddJobInfoObject();
            AddJobQueueObject();
            AddScheduledTask("ScheduledTask");
            AddJobInfoFilter();
            AddSequenceObject();
            AddVirtualDataModel();
            AddPendingFileDrop();

            return Model;
        }

        /// <summary>
        /// Works on a local model instead of the Model field, so any model this instance built
        /// through BuildMetaModel is left unchanged.
        /// </summary>
        public CPMetaModel BuildThinClientMetaModel()
        {
            var builder = new MetaModelBuilder();

            var metModel = builder.BuildModel();

            // Assigns a static member, so the value is shared by every user of
            // PersistableObjectMetaBuilder, not only by this builder instance.
            PersistableObjectMetaBuilder._Model = metModel;
            // AddSequenceObject builds its metadata with a builder over metModel, and the final add
            // also goes to metModel.
            AddSequenceObject(metModel);

            return metModel;
        }

        /// <summary>
        /// Built directly rather than through BuildBaseMeta, so apart from the Id made by the
        /// static BuildId every element of this object is listed here.
        /// </summary>
        private void AddPendingFileDrop()
        {
            var pendingFileDropMeta = new CPMetaObject { Name = "PendingFileDrop" };

            pendingFileDropMeta.Elements.Add(PersistableObjectMetaBuilder.BuildId("Id"));
            AddElement(pendingFileDropMeta, "EventListenerId", DataType.Integer);
            AddElement(pendingFileDropMeta, "DroppedFilePath");
            AddElement(pendingFileDropMeta, "RenamedFilePath");
            AddElement(pendingFileDropMeta, "JobId", DataType.Integer);
            AddElement(pendingFileDropMeta, "ScheduledTaskId", DataType.Integer);
            AddElement(pendingFileDropMeta, "CreateDtTm", DataType.Date);
            AddElement(pendingFileDropMeta, "Status");
            AddElement(pendingFileDropMeta, "LastMonitored", DataType.Date);
            AddElement(pendingFileDropMeta, "LastMonitoringServer");
            // IsFileMissing is the only non-nullable element of this object.
            AddElement(pendingFileDropMeta, "IsFileMissing", DataType.Boolean, 0, true);
            AddElement(pendingFileDropMeta, "ErrorInfo");
            AddElement(pendingFileDropMeta, "SubmissionId", DataType.Integer);

            Model.MetaObjects.Add(pendingFileDropMeta);
        }

        /// <summary>
        /// tableName goes straight to BuildBaseMeta; BuildMetaModel passes only the name, so it
        /// stays null there.
        /// </summary>
        private CPMetaObject AddScheduledTask(string name, string tableName = null)
        {
            CPMetaObject metaObject = Builder.BuildBaseMeta(name, tableName, true);
            AddElement(metaObject, "IsActive", DataType.Boolean, 0, false);
            AddElement(metaObject, "FilePath", DataType.String, 512);
            AddElement(metaObject, "UncFilePath", DataType.String, 512);
            AddElement(metaObject, "LastStarted", DataType.DateTimeWithOffset);
            AddElement(metaObject, "NextRunTimer", DataType.DateTimeWithOffset);
            AddElement(metaObject, "UserId", DataType.String, 100);
            AddElement(metaObject, "TraceFilePath", DataType.String, 512);
            AddElement(metaObject, "TraceUncFilePath", DataType.String, 512);
            AddElement(metaObject, "TraceLevel", DataType.String, 15);
            AddElement(metaObject, "Priority", DataType.Integer);
            AddElement(metaObject, "JobGroup");
            AddElement(metaObject, "ScheduleType", DataType.String, 15);
            AddElement(metaObject, "IsFile", DataType.Boolean, 0, false);
            AddElement(metaObject, "DeploymentId", DataType.Integer);
            AddElement(metaObject, "VirtualModelId", DataType.Integer);
            AddElement(metaObject, "VirtualModelEntity");
            AddElement(metaObject, "VirtualModelCacheType");
            AddElement(metaObject, "ServerName");
            AddElement(metaObject, "ClaimedProcessId");

            // AddElement returns the element it appended, which lets flags such as IsPlaceholder
            // be set after it is already in the object's Elements.
            var tenantSubdomain = AddElement(metaObject, "TenantSubdomain");
            tenantSubdomain.IsPlaceholder = true;

            Model.MetaObjects.Add(metaObject);

            return metaObject;
        }

        /// <summary>
        /// Defaults give a nullable string of length 0, e.g. AddElement(meta, "JobGroup") equals
        /// AddElement(meta, "JobGroup", DataType.String, 0, true). The element comes from the
        /// static BuildElement, so it does not depend on which model the caller is building.
        /// </summary>
        private CPMetaElement AddElement(CPMetaObject meta, string name, DataType dataType = DataType.String, int length = 0, bool isNullable = true)
        {
            var element = PersistableObjectMetaBuilder.BuildElement(name, dataType, length, isNullable);
            
            meta.Elements.Add(element);

            return element;
        }

        private void AddJobInfoObject()
        {
            var builder = new PersistableObjectMetaBuilder(Model);
            CPMetaObject jobInfoMeta = builder.BuildBaseMeta("JobInfo");
            
            // These indexer lookups rely on BuildBaseMeta having created an element named Id; here
            // Id becomes a primary key whose values are not system generated.
            jobInfoMeta.Elements["Id"].IsSystemGenerated = false;
            jobInfoMeta.Elements["Id"].IsPrimaryKey = true;

            AddElement(jobInfoMeta, "JobSubmissionId", DataType.Guid, 0, false);
            AddElement(jobInfoMeta, "ServerName");
            AddElement(jobInfoMeta, "StartTime", DataType.Date);
            AddElement(jobInfoMeta, "EndTime", DataType.Date);
            AddElement(jobInfoMeta, "Status", DataType.String, 50);
            AddElement(jobInfoMeta, "NotificationStatus", DataType.String, 512);
            AddElement(jobInfoMeta, "UserId", DataType.String, 100);
            AddElement(jobInfoMeta, "ScheduledTaskId", DataType.Integer);
            AddElement(jobInfoMeta, "ProcessType");
            AddElement(jobInfoMeta, "LogFilePath", DataType.String, 1024);
            AddElement(jobInfoMeta, "ErrorMessage", DataType.String, 1024);
            AddElement(jobInfoMeta, "ErrorDetail", DataType.String, ErrorDetailMaxLength);
            AddElement(jobInfoMeta, "RecordsRead", DataType.Integer);
            AddElement(jobInfoMeta, "TotalRecordsWritten", DataType.Integer);
            AddElement(jobInfoMeta, "MonitoringInfo");
            AddElement(jobInfoMeta, "ParentId", DataType.Integer);
            AddElement(jobInfoMeta, "SessionId", DataType.Integer);
            AddElement(jobInfoMeta, "Priority", DataType.Integer);
            AddElement(jobInfoMeta, "JobGroup");
            AddElement(jobInfoMeta, "RecordsWithErrors", DataType.Integer);
            AddElement(jobInfoMeta, "RecordsWithWarnings", DataType.Integer);
            AddElement(jobInfoMeta, "QueuedTime", DataType.Date);

            Model.MetaObjects.Add(jobInfoMeta);
        }

        private void AddJobQueueObject()
        {
            var builder = new PersistableObjectMetaBuilder(Model);
            // Passes false as the third argument where AddScheduledTask passes true; only
            // IsPrimaryKey is changed on Id, so its system-generated setting stays as
            // BuildBaseMeta made it.
            CPMetaObject jobQueueMeta = builder.BuildBaseMeta("JobQueue", null, false);
            jobQueueMeta.Elements["Id"].IsPrimaryKey = true;

            AddElement(jobQueueMeta, "JobSubmissionId", DataType.Guid, 0, false);
            AddElement(jobQueueMeta, "ProcessType");
            AddElement(jobQueueMeta, "Status", DataType.String, 50);
            AddElement(jobQueueMeta, "ScheduledTaskId", DataType.Integer);
            AddElement(jobQueueMeta, "Priority", DataType.Integer);
            AddElement(jobQueueMeta, "QueuedTime", DataType.Date);
            AddElement(jobQueueMeta, "UserId", DataType.String, 100);
            AddElement(jobQueueMeta, "ParentId", DataType.Integer);
            AddElement(jobQueueMeta, "JobGroup");
            AddElement(jobQueueMeta, "ServerName");
            // Taken keeps AddElement's default nullability, unlike the non-nullable
            // JobSubmissionId above.
            AddElement(jobQueueMeta, "Taken", DataType.Boolean);

            Model.MetaObjects.Add(jobQueueMeta);
        }

        private void AddVirtualDataModel()
        {
            var builder = new PersistableObjectMetaBuilder(Model);
            CPMetaObject dataModelMeta = builder.BuildBaseMeta("VirtualDataModelInfo");

            AddElement(dataModelMeta, "ArchiveFilePath");
            AddElement(dataModelMeta, "PauseCaching", DataType.Boolean);
            AddElement(dataModelMeta, "CacheDbInfo", DataType.Boolean);
            AddElement(dataModelMeta, "ConfigFilePath");
            AddElement(dataModelMeta, "ServerName");

            Model.MetaObjects.Add(dataModelMeta);
        }

        /// <summary>
        /// JobInfoFilter gets only what BuildBaseMeta supplies; no extra elements are added.
        /// </summary>
        private void AddJobInfoFilter()
        {
            PersistableObjectMetaBuilder builder = new PersistableObjectMetaBuilder(Model);
            CPMetaObject jobFilterMeta = builder.BuildBaseMeta("JobInfoFilter");

            Model.MetaObjects.Add(jobFilterMeta);
        }

        private void AddSequenceObject(CPMetaModel model = null)
        {
            // BuildMetaModel calls this without a model, so the Model field is used;
            // BuildThinClientMetaModel passes its own model, which then receives the object.
            model ??= Model;

            PersistableObjectMetaBuilder builder = new PersistableObjectMetaBuilder(model);

            var sequenceMeta = builder.BuildBaseMeta("LorlaviaSequence");

            // Both elements keep the default nullable setting.
            AddElement(sequenceMeta, "CurrentValue", DataType.Integer);
            AddElement(sequenceMeta, "IsActive", DataType.Boolean);

            model.MetaObjects.Add(sequenceMeta);
        }
    }
}
