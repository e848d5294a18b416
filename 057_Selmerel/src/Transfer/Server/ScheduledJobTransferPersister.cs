/*
 * Persists ScheduledJobTransfer records and checks real-time jobs before they are saved. For REST
 * or event schedules, PerformPreSave first calls the base pre-save and then validates the dataflow
 * file. Deploy loads a job from an XML file and saves it through the current server client,
 * wrapping any failure in TransferException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Scheduler;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server;

/// <summary>
/// The constructors cover a server host, which Deploy uses, a database info object set on the base
/// DbInfo, or neither.
/// </summary>
public class ScheduledJobTransferPersister : ScheduledJobPersister<ScheduledJobTransfer>
{
    private readonly IServerComponentHost _host;

    public ScheduledJobTransferPersister(IServerComponentHost host)
    {
        _host = host;
    }

    public ScheduledJobTransferPersister(DatabaseInfo dbInfo)
    {
        DbInfo = dbInfo;
    }

    public ScheduledJobTransferPersister() { }

    protected override ScheduledJobTransfer CreateNewObject()
    {
        return new ScheduledJobTransfer();
    }

    protected override void PerformPreSave(
        CPTopObject cpo,
        ScheduledJobTransfer obj,
        IDbConnection connection,
        IDbTransaction transaction = null
    )
    {
        base.PerformPreSave(cpo, obj, connection, transaction);
        // Only REST and event real-time schedules need validation; other schedule types save
        // without these checks.
        if (obj.Schedule is RealTimeJobScheduleRest or RealTimeJobScheduleEvent)
            ValidateRealTime(obj);
    }

    /// <summary>
    /// Checks, in order, that the path is non-empty, that it names a real-time dataflow, and that
    /// the loaded document has the actions the schedule needs. The first failing check throws
    /// TransferException and stops the save.
    /// </summary>
    private void ValidateRealTime(ScheduledJobTransfer obj)
    {
        var schedule = obj.Schedule as RealTimeScheduleBase;
        var path = obj.FilePath;

        if (string.IsNullOrEmpty(path))
        {
            throw new TransferException(
                string.Format(Localizable.Messages.FilePathMustBeProvided.Text)
            );
        }

        var fileType = path.GetFileType();

        if (fileType != FileType.RealTime)
        {
            throw new TransferException($"{fileType} is not a real time dataflow.");
        }
        var doc = (RDataflowDocument)FlowDocument.Load(path);

        if (schedule is RealTimeJobScheduleRest)
        {
            // A REST schedule needs both a REST input and a REST output; missing either one fails.
            if (!doc.HasRestInput || !doc.HasRestOutput)
            {
                throw new TransferException(
                    $"{path} must have both input and output actions."
                );
            }
        }
        else if (schedule is RealTimeJobScheduleEvent && !doc.HasEvents)
        {
            throw new TransferException(
                string.Format(Localizable.Messages.DocumentP0MustHaveAnEventAsAStartingAction.Text, path)
            );
        }
    }

    /// <summary>
    /// The scheduled jobs that run catalog artifacts (profiling and data quality).
    /// </summary>
    public List<ScheduledJobTransfer> GetCatalogSchedules()
    {
        // Loads every job and filters in memory on IsCatalogScheduledJob.
        return GetItems().Where(job => job.IsCatalogScheduledJob).ToList();
    }

    public void Deploy(string filePath)
    {
        try
        {
            var scheduledJob = new ScheduledJobTransferPersister(_host).LoadXmlFromFile(
                filePath
            );
            // The full file path becomes the job name, overriding any name in the XML.
            scheduledJob.Name = filePath;
            var server = JaldaLinContext.Client.Servers.Current;
            server.SaveScheduledJob(scheduledJob);
        }
        catch (Exception e)
        {
            // Any exception from loading or saving is rethrown as a TransferException wrapping the
            // original.
            throw new TransferException(e);
        }
    }
}
