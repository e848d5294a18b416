using System.Diagnostics;
using System.Text;
using MassTransit;
using Microsoft.Extensions.Configuration;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.Oql;
using Selmerel.Transfer.Server;

namespace Selmerel.Tests.Programs;

/// <summary>
/// The worker server (068) as the README starts it: the built Selmerel.WorkerServer.dll under `dotnet`, reading the
/// appsettings.production.json beside it (InMemory transport, Redis and PostgreSQL on this machine). The worker has
/// no HTTP API and polls no job table: it takes jobs only as StartJobQueueMessage on its bus endpoint "Job"
/// (061's JobConsumer). With the InMemory transport that endpoint is reachable only from inside the worker process.
/// </summary>
[TestClass]
public class WorkerServerTests
{
    private static string WorkerDll() => ServerTests.ProgramDll("Selmerel.WorkerServer");

    private static AppConfig ShippedConfig() => new ConfigurationBuilder()
        .AddJsonFile(Path.Combine(Path.GetDirectoryName(WorkerDll())!, "appsettings.production.json"))
        .Build().GetSection("AppConfig").Get<AppConfig>();

    /// <summary>Starts the worker with the given environment settings and waits until its bus has started.</summary>
    internal static void RunWorker(Action<string> whileRunning, params (string Name, string Value)[] environment)
    {
        var dll = WorkerDll();
        Assert.IsTrue(File.Exists(dll), "The worker server is not built: " + dll);
        ServerTests.StartServerIfNoRepository();

        var dir = Directory.CreateTempSubdirectory("selmerel-worker-").FullName;
        var start = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardOutput = true, RedirectStandardError = true };
        start.ArgumentList.Add(dll);
        foreach (var (name, value) in environment)
            start.Environment[name] = value;
        var output = new StringBuilder();
        using var worker = Process.Start(start)!;
        worker.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        worker.ErrorDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        worker.BeginOutputReadLine();
        worker.BeginErrorReadLine();
        string Output() { lock (output) return output.ToString(); }
        try
        {
            var deadline = DateTime.UtcNow.AddMinutes(2);
            while (!Output().Contains("Transfer server initialized") || !Output().Contains("Bus started: "))
            {
                Assert.IsFalse(worker.HasExited, "The worker exited: " + Output());
                Assert.IsTrue(DateTime.UtcNow < deadline, "The worker did not start: " + Output());
                Thread.Sleep(500);
            }
            whileRunning(Output());
            Assert.IsFalse(worker.HasExited, Output());
        }
        catch (AssertFailedException e)
        {
            throw new AssertFailedException(e.Message + Environment.NewLine + "Worker output:" + Environment.NewLine + Output(), e);
        }
        finally
        {
            worker.Kill(true);
            worker.WaitForExit(10000);
            Directory.Delete(dir, true);
        }
    }

    [TestMethod]
    public void TheWorkerStartsItsTenantServerAndListensForJobsOnItsBus()
    {
        RunWorker(output =>
        {
            StringAssert.Contains(output, "Bus started: loopback://localhost/");
            StringAssert.Contains(output, "Configured endpoint Job, Consumer: Selmerel.WorkerServer.Services.JobConsumer");
        });
    }

    internal static readonly (string Name, string Value)[] RabbitMq =
    {
        ("AppConfig__QueueTransport", "RabbitMq"), ("AppConfig__RabbitMqConfig__Host", "localhost"),
        ("AppConfig__RabbitMqConfig__UserName", "guest"), ("AppConfig__RabbitMqConfig__Password", "guest")
    };

    /// <summary>
    /// A listener queues a job and sends it to the workers as ServerComponentJobManagerMultitenant.StartJob does: the
    /// tenant's JobQueue row, then StartJobQueueMessage published on the bus (RabbitMQ on this machine, guest/guest).
    /// The row is pinned to another server's name, so the monolith servers of other tests, which dequeue the same
    /// tenant's untaken rows, leave it to the worker. The action is given a job starter and the wait for a job's end.
    /// </summary>
    private static void WithListener(Action<Func<string, long>, Func<long, JobStatus>> jobs)
    {
        var tenantDb = new TenantPersister(ServerTests.CatalogDbInfo(ShippedConfig())).GetBySubdomain("default").ServerDbInfo;
        var listener = TransferServerBuilder.BuildTransferServer("default", ShippedConfig(), dbInfo: tenantDb);
        var bus = Bus.Factory.CreateUsingRabbitMq(cfg =>
        {
            cfg.Host("localhost", "/", h => { h.Username("guest"); h.Password("guest"); });
            cfg.UseNewtonsoftJsonSerializer();
        });
        bus.Start();
        var previousBus = JaldaLinContext.MassTransitBus;
        JaldaLinContext.MassTransitBus = bus;
        try
        {
            long Start(string flowPath)
            {
                var job = new Job(new FilePath(flowPath), null, false, false) { ServerName = "listener-" + Guid.NewGuid().ToString("N")[..8] };
                var jobId = new ServerComponentJobManagerMultitenant(listener).StartJob(job, new UserInfo("workertester")).Result;
                Assert.AreNotEqual(0L, jobId);
                return jobId;
            }

            JobStatus WaitForEnd(long jobId)
            {
                var jobInfo = new JobInfoPersister(listener);
                var deadline = DateTime.UtcNow.AddSeconds(90);
                JobStatus status;
                while (!(status = jobInfo.GetJobStatus(jobId)).HasRun() && DateTime.UtcNow < deadline)
                    Thread.Sleep(500);
                return status;
            }

            jobs(Start, WaitForEnd);
        }
        finally
        {
            JaldaLinContext.MassTransitBus = previousBus;
            bus.Stop();
        }
    }

    [TestMethod]
    public void TheWorkerTakesADataflowJobFromTheBusAndRunsIt()
    {
        var flowPath = ServerTests.SaveFlow();
        RunWorker(_ => WithListener((start, waitForEnd) =>
        {
            try
            {
                var jobId = start(flowPath);
                Assert.AreEqual(JobStatus.Completed, waitForEnd(jobId), $"job {jobId}");
                CollectionAssert.AreEqual(new[] { "BOLT:42", "NUT:8" }, File.ReadAllLines(Path.Combine(Path.GetDirectoryName(flowPath)!, "out.csv")));
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(flowPath)!, true);
            }
        }), RabbitMq);
    }

    /// <summary>
    /// The worker takes one job at a time (QueueConcurrentMessageLimit 1). A job whose input file is missing ends
    /// AbortedByUser (stored as "Terminated"); JobConsumer's wait for it is released and its message acknowledged,
    /// so the good job sent after it is taken and runs to Completed.
    /// </summary>
    [TestMethod]
    public void AJobWithAMissingInputEndsAndReleasesTheWorkerForTheNextJob()
    {
        var missingInputFlow = ServerTests.SaveFlow();
        File.Delete(Path.Combine(Path.GetDirectoryName(missingInputFlow)!, "items.csv"));
        var flowPath = ServerTests.SaveFlow();
        RunWorker(_ => WithListener((start, waitForEnd) =>
        {
            try
            {
                var failingId = start(missingInputFlow);
                var goodId = start(flowPath);
                Assert.AreEqual(JobStatus.AbortedByUser, waitForEnd(failingId), $"job {failingId}");
                Assert.AreEqual(JobStatus.Completed, waitForEnd(goodId), $"job {goodId}");
                CollectionAssert.AreEqual(new[] { "BOLT:42", "NUT:8" }, File.ReadAllLines(Path.Combine(Path.GetDirectoryName(flowPath)!, "out.csv")));
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(missingInputFlow)!, true);
                Directory.Delete(Path.GetDirectoryName(flowPath)!, true);
            }
        }), RabbitMq.Append(("AppConfig__QueueConcurrentMessageLimit", "1")).Append(("AppConfig__QueuePrefetchCount", "1")).ToArray());
    }

    /// <summary>
    /// The worker's active-jobs gauge (CommonApplicationInsightService): a job queued and then skipped never ran, so
    /// its end does not lower the gauge; a job that ran and completed raises and lowers it once.
    /// </summary>
    [TestMethod]
    public void AJobThatEndsWithoutRunningLeavesTheActiveJobsGaugeAlone()
    {
        var metrics = new RecordingMetrics();
        var service = new Selmerel.Services.MetricsServices.CommonApplicationInsightService(metrics);
        void Send(long jobId, JobStatus status) => service.HandleJobManagementEvent(
            new Selmerel.Events.ServerEvents.JobManagementEvent("worker", null, jobId, "job", null) { Status = status });

        Send(1, JobStatus.Queued);
        Send(1, JobStatus.Skipped);
        Assert.AreEqual(0, metrics.Gauges["active_jobs"].Value);

        Send(2, JobStatus.Running);
        Assert.AreEqual(1, metrics.Gauges["active_jobs"].Value);
        Send(2, JobStatus.Completed);
        Assert.AreEqual(0, metrics.Gauges["active_jobs"].Value);
    }

    private sealed class RecordingMetrics : Selmerel.Services.MetricsServices.IMetricsService
    {
        public readonly Dictionary<string, RecordingGauge> Gauges = new();

        public Selmerel.Services.MetricsServices.IGauge CreateGauge(string name, string description, string[] labelNames = null, double[] buckets = null) =>
            Gauges[name] = new RecordingGauge();

        public Selmerel.Services.MetricsServices.ICounter CreateCounter(string name, string description, string[] labelNames = null) =>
            new RecordingGauge();

        public Selmerel.Services.MetricsServices.IHistogram CreateHistogram(string name, string description, string[] labelNames = null, double[] buckets = null) =>
            new RecordingGauge();
    }

    /// <summary>Sums every change, whatever its labels.</summary>
    private sealed class RecordingGauge : Selmerel.Services.MetricsServices.IGauge, Selmerel.Services.MetricsServices.ICounter,
        Selmerel.Services.MetricsServices.IHistogram
    {
        public double Value;
        public void Set(double value, params string[] labels) => Value = value;
        public void Inc(double increment = 1, params string[] labels) => Value += increment;
        public void Dec(double decrement = 1, params string[] labels) => Value -= decrement;
        public void Observe(double value, params string[] labels) { }
    }
}
