using System;
using System.Threading.Tasks;
using Selmerel.Core;
using System.Text.Json;
using System.Diagnostics;
using System.Linq;
using System.Text.Json.Serialization;
namespace Selmerel.Core
{
    /// <summary>
    /// Interface for Schedule Job. <see cref="Selmerel.Core.ScheduledJob"/>.
    /// </summary>
    public interface IScheduledJob : IVerifiable
    {
        /// <summary>
        /// Name of the job.
        /// </summary>
        string Name { get; set; }
        
        /// <summary>
        /// Id of the job.
        /// </summary>
        long JobId { get; }

        /// <summary>
        /// Id of the job.
        /// </summary>
        long Id { get; }

        /// <summary>
        /// Gets/sets the path of the trace file for keeping trace information.
        /// </summary>
        FilePath TraceFilePath { get; set; }
        
        /// <summary>
        /// Gets/sets the trace level information for the execution of the job.
        /// </summary>
        FileTraceLevel TraceLevel { get; set; }
        
        /// <summary>
        /// Indicates whether to save trace information of each step in tracking database or not.
        /// </summary>
        bool SaveResumeInfo { get; set; }
        /// <summary>
        /// Whether the job takes part in scheduling. This contract only holds the flag; whether an
        /// inactive job can still be started by hand depends on the implementation.
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// Date/time of the next job execution.
        /// </summary>
        DateTimeOffset NextRunTimer { get; set; }

        /// <summary>
        /// The schedule for the job execution.
        /// </summary>
        Schedule Schedule { get; set; }

        /// <summary>
        /// Start time of the last/current job execution.
        /// </summary>
        DateTimeOffset Started { get; set; }

        /// <summary>
        /// Email which is used to send notification regarding the job's execution.
        /// </summary>
        NotificationEmail NotificationEmail { get; set; }

        /// <summary>
        /// Indicates whether to skip the job execution if the job has already started.
        /// </summary>
        bool SkipIfRunning { get; set; }

        /// <summary>
        /// Indicates whether to redirect the local output files to the staging data lake in job execution. 
        /// </summary>
        bool RedirectLocalOutputFilesToStaging {  get; set; }

        /// <summary>
        /// Filepath for the execution job.
        /// </summary>
        string FilePath { get; set; }

        /// <summary>
        /// Resolved filepath for the execution job.
        /// </summary>
        FilePath FilePathResolved { get; set; }

        /// <summary>
        /// Error message thrown during execution of the job.
        /// </summary>
        string ErrorMessage { get; set; }
       
        /// <summary>
        /// User info for security purpose.
        /// </summary>
        UserInfo UserInfo { get; set; }
        
        /// <summary>
        /// Job parameters XML
        /// </summary>
        string JobParametersXml{ get; set; }
        
        /// <summary>
        /// JobGroup
        /// </summary>
        string JobGroup { get; set; }
        
        /// <summary>
        /// JobPriority
        /// </summary>
        JobPriority Priority { get; set; }
        
        /// <summary>
        /// ServerName for scheduled job
        /// </summary>
        string ServerName { get; set; }
        
        /// <summary>
        /// Start package path for archive
        /// </summary>
        string ArchiveStartItem { get; set; }
        
        /// <summary>
        /// Report model start path
        /// </summary>
        string ReportModelExportName { get; set; }

        /// <summary>
        /// Whether file path is file
        /// </summary>
        bool IsFile { get; set; }
        
        /// <summary>
        /// Job deployment ID
        /// </summary>
        long DeploymentId { get; set; }
        
        /// <summary>
        /// Specify if all jobs should run on same server
        /// </summary>
        bool RunAllJobsOnSameServer { get; set; }
        
        /// <summary>
        /// Job options
        /// </summary>
        JobOptions JobOptions { get; set; }
    }

    /// <summary>
    /// Scheduled job transfer contract that can be claimed (through ICanBeClaimed). It carries the
    /// database info maps to apply when the job is moved.
    /// </summary>
    public interface IScheduledJobTransfer: ICanBeClaimed
    {      
       /// <summary>
       /// Maps to apply to the job's database references. It is get-only, so callers edit the
       /// collection in place and cannot replace it.
       /// </summary>
       DatabaseInfoMapCollection DbInfoMaps{get;}
    }

    /// <summary>
    /// Interface for SchedulerServers
    /// </summary>
    /// <typeparam name="T">The type of ScheduledJob that the job server works with.</typeparam>
    public interface ISchedulerServerAsync<T> where T : IScheduledJob
    {
        /// <summary>
        /// Returns all schedule jobs from the server.
        /// </summary>
        /// <returns></returns>
        Task<T[]> GetScheduledJobsAsync();

        /// <summary>
        /// Returns the job with the specified id.
        /// </summary>
        /// <param name="jobId">Job id.</param>
        /// <returns></returns>
        Task<T> GetScheduledJobAsync(long jobId);

        /// <summary>
        /// Starts the specified job.
        /// </summary>
        /// <param name="scheduledJobId">Job id.</param>
        /// <returns></returns>
        Task<long> StartScheduledJobAsync(long scheduledJobId);

        /// <summary>
        /// Deletes the specifid job.
        /// </summary>
        /// <param name="id"></param>
        Task DeleteScheduledJobAsync(long id);

        /// <summary>
        /// Saves the specified job.
        /// </summary>
        /// <param name="job">Scheduled job to save.</param>
        /// <returns><see cref="T" /> object.</returns>
        Task<T> SaveScheduledJobAsync(T job);
    }

    /// <summary>
    /// Interface for SchedulerServers
    /// </summary>
    /// <typeparam name="T">The type of ScheduledJob that the job server works with.</typeparam>
    public interface ISchedulerServer<T> where T : IScheduledJob
    {
        /// <summary>
        /// Gets the name of the schedule job server.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Indicates whether the job server works remotely or locally.
        /// </summary>
        bool IsRemote { get; }

        /// <summary>
        /// Returns all schedule jobs from the server.
        /// </summary>
        /// <returns></returns>
        T[] GetScheduledJobs();

        /// <summary>
        /// Returns the job with the specified id.
        /// </summary>
        /// <param name="jobId">Job id.</param>
        /// <returns></returns>
        T GetScheduledJob(long jobId);

        /// <summary>
        /// Starts the specified job.
        /// </summary>
        /// <param name="scheduledJobId">Job id.</param>
        /// <returns></returns>
        long StartScheduledJob(long scheduledJobId);

        /// <summary>
        /// Deletes the specifid job.
        /// </summary>
        /// <param name="id"></param>
        void DeleteScheduledJob(long id);

        /// <summary>
        /// Saves the specified job.
        /// </summary>
        /// <param name="job">Scheduled job to save.</param>
        /// <returns><see cref="T" /> object.</returns>
        T SaveScheduledJob(T job);
    }
}
