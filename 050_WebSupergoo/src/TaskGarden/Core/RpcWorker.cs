/*
 * Starts a worker process and connects to it. The constructor makes two named pipes with
 * GUID-based names and passes both names as the child's arguments. Start launches the child, waits
 * for it to connect to the worker pipe, writes a start-up header, and then waits on the client
 * pipe, which Stream exposes afterwards. Trampoline is the child's side: it reads the same header,
 * points assembly resolution at the code base folder and invokes the chosen static method with the
 * client pipe stream.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Reflection;
using System.Diagnostics.Contracts;
using WebSupergoo.TaskGarden.Windows;
using WebSupergoo.TaskGarden.EnvironmentSpecific;

namespace WebSupergoo.TaskGarden.Core {
	internal class RpcWorker : IDisposable {
		private long m_hasExitedTimestap;
		private Process m_process;
		private int m_processId;
		private bool m_somethingToDispose;
		private Template m_template;
		private bool m_hasExited = false;
		private NamedPipeServer m_workerPipe;
		private NamedPipeServer m_clientPipe;
		private MethodInfo m_method;
		private IJobObject m_jobObject;
		private bool m_hasStarted;
		private InstanceStartInfo m_startInfo = new InstanceStartInfo();

		public RpcWorker(SpawnTarget target)
			: this(target.Method, new InstanceStartInfo(), null) {
		}

		public RpcWorker(SpawnTarget target, InstanceStartInfo startInfo)
			: this(target.Method, startInfo, null) {
		}

		public RpcWorker(SpawnTarget target, InstanceStartInfo startInfo, Template template)
			: this(target.Method, startInfo, template) {
		}

		/// <summary>
		/// When no template is given and the instance runs out of process, a new template is
		/// created and owned. The Process object here only holds the file name and arguments, and
		/// Start replaces it with the process that ProcessStarter returns.
		/// </summary>
		private RpcWorker(MethodInfo methodInfo, InstanceStartInfo startInfo, Template template) {
			m_startInfo = startInfo;

			m_method = methodInfo;

			m_template = template;
			if (m_template == null && startInfo.RunIn == ThreadType.OutOfProcess) {
				m_template = new Template();
				m_somethingToDispose = true;
			}

			// The two names become the arguments "workerpipe<guid> clientPipe<guid>", which
			// Trampoline reads back as args[0] and args[1].
			var workerName1 = @"workerpipe" + NewId();

			m_workerPipe = new NamedPipeServer(workerName1);

			var workerName2 = @"clientPipe" + NewId();

			m_clientPipe = new NamedPipeServer(workerName2);

			m_process = new Process();
			m_process.StartInfo.FileName = m_template.FileName;
			m_process.StartInfo.Arguments = workerName1 + " " + workerName2;
		}

		private static string m_loadFrom = null;
		/// <summary>
		/// Frequency/10 ticks is 100 ms at any timer resolution; at 10,000,000 ticks per second it
		/// is 1,000,000 ticks.
		/// </summary>
		private static long s_hasExitedCacheExpirationTicks = Stopwatch.Frequency/10; // 100ms

		public Stream Stream {
			get {
				if (!m_hasStarted) {
					throw new InvalidOperationException(LocalizableStrings.CannotAccessStreamUntilStarted);
				}

				return m_clientPipe.Stream;
			}
		}

		/// <summary>
		/// An optional third argument comes from Start: "/BD" breaks into the debugger and "/BC"
		/// calls DebugUtils.Crash. The reads below must follow the order Start writes, and any
		/// failure is swallowed, so the child just returns.
		/// </summary>
		internal static void Trampoline(string[] args) {
			var nestedWorkerPipeName = args[0];
			var nestedClientPipeName = args[1];

			if (args.Length == 3) {
				if (args[2] == "/BD") {
					Debugger.Break();
				}
				if (args[2] == "/BC") {
					DebugUtils.Crash();
				}
			}

			AppDomain.CurrentDomain.AssemblyResolve += Domain_AssemblyResolve;
			try {
				using (var wps = new NamedPipeClient(nestedWorkerPipeName))
				using (var cps = new NamedPipeClient(nestedClientPipeName))
				using (var reader = new BinaryReader(wps.Stream)) {
					// read module initializer
					AssemblyLoader.LoadingStrategy = (LoadingStrategy) reader.ReadInt32();
					var method = (MethodInfo) QualifiedInfo.DeserializeMethodInfo(reader.ReadString());
					var codebase = reader.ReadString();
					// An empty or "-" code base leaves m_loadFrom null, which switches the
					// resolver off.
					if (string.IsNullOrEmpty(codebase) || (codebase == "-")) {
						m_loadFrom = null;
					} else {
						m_loadFrom = Path.GetDirectoryName(codebase);
					}

					// read other pre-init info
					var lbf = LooseBinaryFormatterBuilder.Instance;
					var startInfo = (InstanceStartInfo) lbf.Deserialize(wps.Stream);

					cps.Connect();
					method.Invoke(null, new object[] {cps.Stream});
				}
			} catch {}
		}

		private static Assembly Domain_AssemblyResolve(Object sender, ResolveEventArgs e) {
			if (m_loadFrom == null) {
				return null;
			}

			var loadFromPath = string.IsNullOrEmpty(m_loadFrom) ? Environment.CurrentDirectory : m_loadFrom;
			var assemblyFilePath = Path.Combine(loadFromPath, e.Name.Split(',')[0] + ".dll");
			if (File.Exists(assemblyFilePath)) {
				return AssemblyLoader.Load(assemblyFilePath);
			}

			assemblyFilePath = Path.ChangeExtension(assemblyFilePath, ".exe");
			if (File.Exists(assemblyFilePath)) {
				return AssemblyLoader.Load(assemblyFilePath);
			}

			return null;
		}

		/// <summary>
		/// Polls the pending accept in slices of 300 while the process is alive. If the process
		/// exits first, the accept is cancelled and RemoteProcessTerminatedException is thrown
		/// instead of waiting forever.
		/// </summary>
		private void SpinWaitOnClientPipe(NamedPipeServer server) {
			var result = server.BeginAccept();

			do {
				if (server.CanAccept(result, 300)) {
					server.EndAccept(result);
					return;
				}
			} while (!m_process.HasExited);
			server.CancelAccept(result);

			throw new RemoteProcessTerminatedException();
		}

		public void Start() {
			if (m_startInfo.CrashOnStart) {
				m_process.StartInfo.Arguments += " /BC";
			} else if (m_startInfo.AttachDebugger) {
				m_process.StartInfo.Arguments += " /BD";
			}

			if (!string.IsNullOrEmpty(m_startInfo.UserName)) {
				try {
					Utils.GrantReadAndExecute(m_process.StartInfo.FileName, m_startInfo.UserName);
				} catch (System.Security.Principal.IdentityNotMappedException) {
				}
			}
			m_process = ProcessStarter.Start(m_startInfo.UserName, m_startInfo.Domain, m_startInfo.Password, m_process.StartInfo.FileName, m_process.StartInfo.Arguments);
			if (StartInfo.KillOnParentExit) {
				m_jobObject = EnvironmentSpecific.JobObject.Create();
				m_jobObject.AddProcess(m_process.Handle);
			}

			m_processId = m_process.Id;

			SpinWaitOnClientPipe(m_workerPipe);
			// Writes the Int32 loading strategy, the serialized method, the module path and then
			// the formatted start info, in the order Trampoline reads them. Disposing the writer
			// also closes the worker pipe stream.
			using (var writer = new BinaryWriter(m_workerPipe.Stream)) {
				writer.Write((int) m_startInfo.LoadingStrategy);
				writer.Write(QualifiedInfo.Serialize(m_method));
				writer.Write(m_method.Module.FullyQualifiedName);

				var lbf = LooseBinaryFormatterBuilder.Instance;
				lbf.Serialize(m_workerPipe.Stream, m_startInfo);
			}

			SpinWaitOnClientPipe(m_clientPipe);

			m_hasStarted = true;
		}

		public void Join() {
			if (m_process.HasExited) {
				return;
			}

			try {
				m_process.WaitForExit();
			} catch (System.InvalidOperationException) {
				// Task completed
			}
		}

		private static string NewId() {
			return Guid.NewGuid().ToString();
		}

		public InstanceStartInfo StartInfo {
			get { return m_startInfo; }
			set { m_startInfo = value; }
		}

		/// <summary>
		/// Asks Process.HasExited at most once per 100 ms and returns the cached answer in between.
		/// The timestamp starts at 0, so the first read normally asks, and any exception is taken
		/// to mean the process has exited.
		/// </summary>
		public bool HasExited {
			get {
				var ticksNow = Stopwatch.GetTimestamp();
				if ((ticksNow - m_hasExitedTimestap)>s_hasExitedCacheExpirationTicks) {
					try {
						lock(m_process) {
							m_hasExited = m_process.HasExited;
						}
					} catch (Exception) {
						m_hasExited = true;
					}
					m_hasExitedTimestap = ticksNow;
				}

				return m_hasExited;
			}
		}

		public void Dispose() {
			if (m_workerPipe != null) {
				m_workerPipe.Dispose();
			}

			if (m_clientPipe != null) {
				m_clientPipe.Dispose();
			}

			if (m_process != null) {
				m_process.Dispose();
			}

			if (m_jobObject != null) {
				m_jobObject.Dispose();
			}

			if (m_somethingToDispose && m_template != null) {
				m_template.Dispose();
			}
		}

		public delegate void SpawnTarget(Stream s);
	}
}
