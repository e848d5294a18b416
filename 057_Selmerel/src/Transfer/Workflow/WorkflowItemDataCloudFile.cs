/*
 * Runs a cloud file operation as a workflow task. The data class stores the cloud connection,
 * local path, new file name and chosen FileAction, and creates a CloudFileSystemReader to execute
 * it. On start the reader fetches a provider from the connection, then dispatches on FileAction to
 * download, upload, rename or delete at the connection's FullPath. Any exception is recorded on
 * the task's monitoring info rather than thrown, and completion is raised in every case.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using System;

using System.Xml.Serialization;

namespace Selmerel.Transfer.Workflow
{
    [FlowTemplateName("CloudFile")]
    public class WorkflowItemDataCloudFile : WorkflowItemDataBuiltIn
    {
        [ParameterContainer(10, NoLabel = true)]
        public CloudConnection CloudConnection { get; set; } = new CloudConnection();

        [Parameterize(13)]
        public string LocalPath
        {
            get; set;
        }

        [Parameterize(15)]
        public string NewFileName
        {
            get; set;
        }

        public FtpFileAction FileAction { get; set; }

        public IFSProvider GetProvider()
        {
            return CloudConnection.GetProvider();
        }

        public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
        {
            return new CloudFileSystemReader(context, this);
        }
    }

    class CloudFileSystemReader : TaskProcessorBase
    {
        public CloudFileSystemReader(WorkflowRuntimeContext context, WorkflowItemDataCloudFile data) : base(context, data.ToString())
        {
            Context = context;
            _Data = data;
        }

        private WorkflowItemDataCloudFile _Data { get; }

        protected override void StartTask()
        {
            RunTask();
        }

        private void RunTask()
        {
            try
            {
                PerformCloudAction();
            }
            catch (Exception ex)
            {
                // Failures end here, including an unknown FileAction and the TransferExceptions
                // from each action, so the task reports an error instead of throwing out of
                // StartTask.
                TaskMonitoringInfo.ErrorInfo = new ErrorInfo(ex);
            }
            finally
            {
                // Sits in finally so the completed signal goes out whether the action succeeded or
                // failed.
                RaiseCompleted();
            }
        }

        private void PerformCloudAction()
        {
            // Must run before the switch, since every action method reads _Provider; a fresh
            // provider is fetched on each run.
            InitCloudObject();
            switch (_Data.FileAction)
            {
                case FtpFileAction.DownloadFile:
                    DownloadFiles();
                    break;
                case FtpFileAction.UploadFile:
                    UploadFiles();
                    break;
                case FtpFileAction.Rename:
                    Rename();
                    break;
                case FtpFileAction.DeleteFile:
                    DeleteFiles();
                    break;
                case FtpFileAction.RemoveDirectory:
                    break;
                case FtpFileAction.UploadFileWithUniqueName:
                    break;
                default:
                    throw new TransferException(
                        string.Format(Messages.InvalidFTPFileActionTypeP0.Text, _Data.FileAction), Name);
            }
        }

        private void InitCloudObject()
        {
            _Provider = _Data.GetProvider();
        }

        private IFSProvider _Provider;

        private void DownloadFiles()
        {
            try
            {
                // Copies from the remote FullPath to LocalPath; the upload below runs the other
                // way.
                _Provider.Download(_Data.CloudConnection.Connection, _Data.CloudConnection.FullPath, _Data.LocalPath, null);
            }
            catch (Exception exception)
            {
                // Each action wraps its error in a TransferException with a localized label for
                // that step.
                throw new TransferException(exception, Strings.Download);
            }
        }

        private void UploadFiles()
        {
            try
            {
                _Provider.Upload(_Data.CloudConnection.Connection, _Data.LocalPath, _Data.CloudConnection.FullPath, null);
            }
            catch (Exception exception)
            {
                throw new TransferException(exception, Strings.Upload);
            }
        }

        private void DeleteFiles()
        {
            try
            {
                _Provider.DeleteDirectory(_Data.CloudConnection.Connection, _Data.CloudConnection.FullPath, false);
            }
            catch (Exception exception)
            {
                throw new TransferException(exception, Strings.Delete1);
            }
        }

        private void Rename()
        {
            try
            {
                string fullpath = "";
                // Keeps every '/' segment except the last and appends NewFileName. For example,
                // "in/out/a.txt" with NewFileName "b.txt" gives "in/out/b.txt". A FullPath with no
                // '/' becomes just "b.txt", and one ending in '/' gets NewFileName after that
                // slash.
                string[] parts = _Data.CloudConnection.FullPath.Split('/');
                for (int i = 0; i < parts.Length; i++)
                {
                    if (i == parts.Length - 1)
                    {
                        fullpath = fullpath + _Data.NewFileName;
                        break;
                    }
                    fullpath = fullpath + parts[i] + '/';
                }
                    // The provider gets the old full path and the rebuilt one on the same
                    // connection.
                    _Provider.Rename(_Data.CloudConnection.Connection, _Data.CloudConnection.FullPath,fullpath);
            }
            catch (Exception exception)
            {
                throw new TransferException(exception, Strings.Delete);
            }
        }
    }
}
