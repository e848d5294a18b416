/*
 * Handles a completed file-drop job message. Only messages whose status is Completed are acted on;
 * any other status returns at once, before a job context or database connection is created. For
 * completed jobs it opens a job context, reads the file-drop schedule from it, and renames the
 * dropped file or records its path. It then writes the drop back through a persister. A database
 * error during that update is raised as events rather than thrown, so the returned task still
 * completes normally.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.Scheduler;
using MassTransit;

namespace Selmerel.Transfer;

public class FileDropJobCompletionConsumer : IConsumer<FileDropJobCompletedMessage>
{
    private IProvidesHost _hostProvider;
    private AppConfig _appConfig;

    public FileDropJobCompletionConsumer(IProvidesHost hostProvider, AppConfig appConfig)
    {
        _hostProvider = hostProvider;
        _appConfig = appConfig;
    }

    public Task Consume(ConsumeContext<FileDropJobCompletedMessage> context)
    {
        var message = context.Message;

        if (message.JobStatus != JobStatus.Completed)
            return Task.CompletedTask;

        // Disposing the context closes the connection it opened. The deconstruction below loads
        // the scheduled item, which throws if the row is missing or is not a file-drop job.
        using var jobContext = new FileDropJobContext(_hostProvider, _appConfig, message);

        var (host, scheduledItem, _, connection) = jobContext;

        // The cast assumes a RunOnFileDropSchedule; any other IFileDropSchedule type throws
        // InvalidCastException here.
        var fileDropSchedule = (RunOnFileDropSchedule)scheduledItem.Schedule;
        var fileDrop = message.FileDrop;
        
        RenameDroppedFile(fileDropSchedule, fileDrop);

        try
        {
            var persister = new PendingFileDropPersister(host, 10);

            persister.Update(fileDrop, connection);
        }
        catch (DbProviderException ex)
        {
            JaldaLinContext.EventManager.RaiseEvent(new UnhandledExceptionEvent(ex));
            host.RaiseErrorEvent(new ErrorInfo(ex));
        }

        return Task.CompletedTask;
    }

    private void RenameDroppedFile(RunOnFileDropSchedule fileDropSchedule, PendingFileDrop completed)
    {
        // Watched submissions keep their paths and unique key unchanged.
        if (fileDropSchedule.WatchSubmission)
            return;

        completed.RenamedFilePath = fileDropSchedule.RenameDroppedFile
            ? RenameFile(completed)
            : completed.DroppedFilePath;

        // The unique key now follows the renamed path, or becomes an empty string when no path was
        // set.
        completed.UniqueKey = completed.RenamedFilePath ?? "";
    }

    private string RenameFile(PendingFileDrop completed)
    {
        var originalFilePath = completed.DroppedFilePath;
        var directoryName = FilePath.GetDirectoryName(originalFilePath, true);
        var originalFileName = FilePath.GetFileNameWithoutExtension(originalFilePath);
        var originalExtension = FilePath.GetExtension(originalFilePath);
        // For example, a drop with Id 42 at dir/data.csv is moved to dir/$PROC_42_data.csv; with
        // no directory, the bare new name is used.
        var newFileName = $"$PROC_{completed.Id}_{originalFileName}{originalExtension}";
        var filePath = directoryName == null 
            ? newFileName 
            : FilePath.Combine(directoryName, newFileName);

        try
        {
            FilePath.Move(completed.DroppedFilePath, filePath, completed.FileContext);

            return filePath;
        }
        catch (Exception ex)
        {
            // A failed move is recorded on the drop, and the original path is kept, so the
            // persister update still runs.
            completed.ErrorInfo = new ErrorInfo(ex);

            return completed.DroppedFilePath;
        }
    }
}
