/*
 * Holds the core layer's data-transfer and helper types: lists of monitoring info, a tracker for
 * temp files and processors not yet released, a helper that formats job and workflow trace
 * messages, paging cursors, certificate copying for AS2 setup, token JSON conversion, and stored
 * role and permission records. Most types are property bags shaped by serialization attributes:
 * binary, XML, System.Text.Json and the persistable table and column attributes. TraceHelper sends
 * every message to its TraceWriter, which stays TraceWriter.Null until a caller assigns one.
 * ResourceLeakTracker keeps its state in one concurrent dictionary that the Add calls fill and
 * ObjectDisposed drains. Role keeps its resources both as XML text and as a cached list, and
 * builds a URL tree from them when first asked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Authentication;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json.Serialization;
using System.Threading.Channels;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using System.Xml;
using System.Xml.Serialization;
using MassTransit;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Core.Files;

namespace Selmerel.Core
{
	/// <summary>
	/// A list of monitoring entries keyed by task Id, where adding an entry whose Id is already
	/// present replaces that entry in place.
	/// </summary>
	[Serializable]
	public class TaskMonitoringInfoList : System.Collections.Generic.List<TaskMonitoringInfo>
	{
		/// <summary>
		/// Takes the per-instance lock so that the search and the write happen as one step; without
		/// it, two callers adding the same Id could both miss it and both append.
		/// </summary>
		public void AddOrReplace(TaskMonitoringInfo info)
		{
			lock (_Locker)
			{
				// The index found here is the first match, so if duplicates were already present
				// only the earliest is replaced.
				var found = IndexOf(info.Id);
				if (found >= 0)
				{
					// Replacing at the found index keeps the entry's position, so list order
					// reflects when each Id first arrived.
					this[found] = info;
				}
				else
				{
					Add(info);
				}
			}
		}

		/// <summary>
		/// Linear scan that returns the index of the first entry with this Id, or -1 when none
		/// matches, including on an empty list.
		/// </summary>
		public int IndexOf(long taskId)
		{
			for (var i = 0; i < Count; i += 1)
			{
				if (this[i].Id == taskId)
				{
					return i;
				}
			}

			return -1;
		}

		private readonly object _Locker = new object();
	}

	/// <summary>
	/// Records each temp file, processor or named resource when it is created and forgets it when
	/// ObjectDisposed is called, so whatever is still held is treated as leaked.
	/// </summary>
	public class ResourceLeakTracker
	{
		public int Count => TrackedItems.Count;

		/// <summary>
		/// Keyed by the tracked object itself for processors and by the path or name string for
		/// everything else; a concurrent dictionary lets registrations and disposals come from
		/// several threads.
		/// </summary>
		private readonly ConcurrentDictionary<object, LeakedResource> TrackedItems =
			new ConcurrentDictionary<object, LeakedResource>();

		/// <summary>
		/// Lazily filters the tracked values on each enumeration, so the result reflects the
		/// dictionary at that moment.
		/// </summary>
		public IEnumerable<LeakedResource> Files => TrackedItems
			.Where(item => item.Value.ResourceType == LeakedResourceType.TempFile)
			.Select(item => item.Value);

		public IEnumerable<LeakedResource> LeakedTempFiles
		{
			get
			{
				// Each name this call returns is used as a key back into the tracked items, so the
				// lookup depends on it returning names from the array passed in; temp-file keys
				// equal their Name, which is what makes that mapping work.
				var matchingFiles = TempFileManager.GetMatchingFiles(Files.Select(item => item.Name).ToArray());

				foreach (var match in matchingFiles)
				{
					yield return TrackedItems[match];
				}
			}
		}

		/// <summary>
		/// Temp files come first, then processors; both parts are evaluated lazily, only when
		/// enumerated.
		/// </summary>
		public IEnumerable<LeakedResource> LeakedResources => LeakedTempFiles.Concat(LeakedProcessors);

		public IEnumerable<LeakedResource> LeakedProcessors => TrackedItems.Values
			.Where(item => item.ResourceType == LeakedResourceType.Processor);

		public void AddTempFile(string tempFilePath)
		{
			LeakedResource resource = new LeakedResource
			{
				Name = tempFilePath,
				ResourceType = LeakedResourceType.TempFile
			};

			AddResource(tempFilePath, resource);
		}

		private void AddResource(object key, LeakedResource resource)
		{
			// Captures the call stack with its four innermost frames dropped, so the leak report
			// shows where the resource came from. TryAdd keeps the first entry for a key, so
			// registering the same key again leaves the original stack in place.
			resource.Stack = new System.Diagnostics.StackTrace(4).ToString();
			TrackedItems.TryAdd(key, resource);
		}

		/// <summary>
		/// Stores the key as the Name as well, so a TempFile registered here can be found by
		/// LeakedTempFiles in the same way as one added through AddTempFile.
		/// </summary>
		public void AddResource(string key, LeakedResourceType resourceType)
		{
			LeakedResource resource = new()
			{
				Name = key,
				ResourceType = resourceType,
			};

			AddResource(key, resource);
		}

		/// <summary>
		/// The processor instance itself is the key, so ObjectDisposed must receive that same
		/// object. The Name joins the processor's name and type, for example "Loader
		/// Selmerel.Core.FileProcessor".
		/// </summary>
		public void AddProcessor(IProcessor processor)
		{
			LeakedResource resource = new LeakedResource
			{
				Name = processor.Name + " " + processor.GetType().FullName,
				ResourceType = LeakedResourceType.Processor
			};

			AddResource(processor, resource);
		}

		/// <summary>
		/// Removing a key that was never tracked, or was already removed, does nothing.
		/// </summary>
		public void ObjectDisposed(object key)
		{
			TrackedItems.TryRemove(key, out _);
		}
	}

	public class LeakedResource
	{
		public string Name;

		public LeakedResourceType ResourceType;

		public string Stack;
	}

	/// <summary>
	/// Turns job, item and verification events into localized trace messages and passes each one to
	/// TraceWriter.
	/// </summary>
	public class TraceHelper
	{
		private readonly IServerComponentHost Host;

		public object _Locker = new object();

		[Newtonsoft.Json.JsonIgnore] public TraceWriter TraceWriter = TraceWriter.Null;

		public TraceHelper(IServerComponentHost host)
		{
			this.Host = host;
		}

		public void Add(string str, TraceSeverity severity = TraceSeverity.Info,
			TraceEvent traceEvent = TraceEvent.JobGeneral)
		{
			TraceWriter.WriteJobTrace(str, severity, traceEvent);
		}

		/// <summary>
		/// The error info is serialized to XML once, before the try, so the temp-folder fallback
		/// can write the same text. If writing to filePath throws, the failure is traced and the
		/// file is written to the temp folder under the same file name.
		/// </summary>
		public void WriteErrorFileAndTrace(ITaskMonitoringInfo info, string filePath, TraceEvent traceEvent)
		{
			var errorXml = XmlConverter.ClassObjectToXml(info.ErrorInfo);

			try
			{
				FilePath.WriteAllText(filePath, errorXml);
				var message =
					string.Format(Messages.ErrorInformationWrittenToP0rn.Text, FilePath.ToClientTrace(Host, filePath));
				Add(message, TraceSeverity.Error, traceEvent);
			}
			catch (Exception ex)
			{
				Add(string.Format(Messages.CouldNotWriteErrorFileToStagingPathP0_P1.Text, filePath, ex.Message),
					TraceSeverity.Error, traceEvent);

				//try to put the file in the temp folder
				WriteToTempPath(filePath, ex, errorXml, traceEvent);
			}
		}

		private void WriteToTempPath(string filePath, Exception ex, string text,
			TraceEvent traceEvent)
		{
			// Only the file name of the original path is kept; for example, a staging path ending
			// in "job.err" becomes "job.err" under the temp path.
			var tempDirFilePath = FilePath.Combine(TempFileManager.GetTempPath(), FilePath.GetFileName(filePath));
			try
			{
				FilePath.WriteAllText(tempDirFilePath, text);
				var message = string.Format(Messages.ErrorInformationWrittenToP0rn.Text,
					FilePath.ToClientTrace(Host, tempDirFilePath));
				Add(message, TraceSeverity.Info, traceEvent);
			}
			catch (Exception)
			{
				// The message carries the first exception's message, the one from the staging
				// write, not the exception from this second attempt.
				Add(string.Format(Messages.CouldNotWriteErrorFileToTempPathP0_P1.Text, tempDirFilePath, ex.Message),
					TraceSeverity.Error, traceEvent);
			}
		}

		public void AddJobStartTraceEntry(ITaskMonitoringInfo info)
		{
			Add(string.Format(Messages.P0JobStarted.Text, info.Name), TraceSeverity.Info);
		}

		/// <summary>
		/// Chooses the message and trace event from the final status: abort by user, termination by
		/// error (which also writes an .err file), or a normal end for every other status.
		/// </summary>
		public void AddJobEndTraceEntry(ITaskMonitoringInfo info, UserInfo userInfo)
		{
			if (info.Status == JobStatus.AbortedByUser)
			{
				Add(string.Format(Messages.P0JobTerminatedByUser.Text, info.Name),
					TraceSeverity.Info, TraceEvent.JobTerminated);
			}
			else if (info.Status == JobStatus.TerminatedDueToError)
			{
				// Reads ErrorInfo.Message, so in the error branch the info is expected to carry
				// ErrorInfo.
				Add(string.Format(Messages.P0JobTerminatedDueToError_P1.Text, info.Name,
					info.ErrorInfo.Message + "\n"), TraceSeverity.Error, TraceEvent.JobTerminated);

				WriteErrorFileAndTrace(info, info.ErrorInfo, userInfo, TraceEvent.JobTerminated);
			}
			else
			{
				Add(string.Format(Messages.P0JobEnded.Text, info.Name), TraceSeverity.Info, TraceEvent.JobCompleted);
			}
		}

		/// <summary>
		/// Builds the error file name from the job name. For example, "Nightly.load.job" loses
		/// ".job" to give "Nightly.load", and ChangeExtension then swaps ".load" for ".err", giving
		/// "Nightly.err". The file goes in the user's log directory and is written by TraceWriter
		/// rather than by the public overload above.
		/// </summary>
		private void WriteErrorFileAndTrace(ITaskMonitoringInfo info, ErrorInfo errorInfo,
			UserInfo userInfo, TraceEvent traceEvent)
		{
			string fileName = FilePath.GetFileNameWithoutExtension(info.Name);
			fileName = FilePath.ChangeExtension(fileName, ".err");
			string filePath = FilePath.Combine(JaldaLinContext.Paths.GetLogDirectory(userInfo, Host), fileName);
			TraceWriter.WriteErrorFileAndTrace(info.ErrorInfo, filePath);
		}

		public void WriteTraceWithFilePath(string description, string filePath)
		{
			// Spaces are encoded so the path stays one token in the trace; for example, "C:\My
			// Files\a.txt" becomes "C:\My%20Files\a.txt". A null, empty or whitespace path is
			// replaced by the localized placeholder text.
			string convertedFilePath = filePath?.Replace(" ", "%20");
			if (string.IsNullOrWhiteSpace(convertedFilePath))
			{
				convertedFilePath = Strings.NoFilePathProvided;
			}
			else
			{
				convertedFilePath = FilePath.ToClientTrace(Host, convertedFilePath);
			}

			string str = string.Format("{0} {1}\r\n", description, FilePath.ToClientTrace(Host, convertedFilePath));
			Add(str, TraceSeverity.Info);
		}

		/// <summary>
		/// description is used as the format string, with {0} as the source path and {1} as the
		/// destination path; any higher placeholder index makes string.Format throw.
		/// </summary>
		public void WriteTraceWithFilePaths(String description, string sourceFilePath, string destinationFilePath)
		{
			var str = string.Format(description, FilePath.ToClientTrace(Host, sourceFilePath),
				FilePath.ToClientTrace(Host, destinationFilePath));

			Add(str, TraceSeverity.Info);
		}

		public void WriteTraceWithFilePathParam(String description, string filePath)
		{
			string str = string.Format(description, FilePath.ToClientTrace(Host, filePath));
			Add(str, TraceSeverity.Info);
		}

		public void AddItemStartedTraceEntry(string name)
		{
			string str = string.Format(Messages.P0Started.Text, name);
			Add(str, TraceSeverity.Info);
		}

		/// <summary>
		/// Nothing is written for a null info or a skipped item. Otherwise a single trace item is
		/// built that carries ErrorInfo and the action name under the WorkflowActionEnded event.
		/// </summary>
		public void AddItemEndedTraceEntry(ITaskMonitoringInfo info, UserInfo userInfo,
			string parentAction = null, int loopCount = -1)
		{
			if (info == null || info.Status == JobStatus.Skipped)
			{
				return;
			}

			// Example: parentAction "Main.flow", info.Name "Copy", no error and loopCount 2 give
			// "Main. Copy ended successfully" followed by the formatted LoopCountP0 text. With an
			// error whose message is "Disk full", the text is "Main. Copy ended with error. Disk
			// full".
			var parentNamePrefix = parentAction is null ? string.Empty : Path.GetFileNameWithoutExtension(parentAction) + ". ";
			var statusText = info.ErrorInfo is null ? "ended successfully" : "ended with error. ";
			var errorInfoText = info.ErrorInfo is null ? string.Empty : info.ErrorInfo.Message;
			var traceSeverity = info.ErrorInfo is null ? TraceSeverity.Info : TraceSeverity.Error;

			// The default of -1 leaves out the loop text; 0 and above are included, so a first
			// pass counted as 0 still shows.
			var loopCountText = loopCount >= 0 ? string.Format(Strings.LoopCountP0, loopCount) : string.Empty;

			var message = $"{parentNamePrefix}{info.Name} {statusText}{errorInfoText}{loopCountText}";

			TraceWriter.Write(new TraceItem
			{
				Message = message,
				ErrorInfo = info.ErrorInfo,
				ActionName = info.Name,
				TraceEvent = TraceEvent.WorkflowActionEnded,
				Severity = traceSeverity,
			});
		}

		public void AddJobTerminationInitiatedEntry(ITaskMonitoringInfo info)
		{
			Add(Messages.JobTerminationInitiated_ThisMayTakeAFewMoments.Text, TraceSeverity.Info);
		}

		/// <summary>
		/// Reports only the first message; errors must hold at least one entry, because First
		/// throws on an empty sequence.
		/// </summary>
		public void AddJobVerificationFailedEntry(IEnumerable<VerificationMessage> errors)
		{
			Add(string.Format(Messages.VerificationFailed_WorkflowNotStarted_ReasonP0.Text,
					errors.First().Message), TraceSeverity.Error, TraceEvent.JobGeneral);
		}

		public void AddVerificationErrors(string taskName, VerificationMessageList errors)
		{
			AddVerificationMessages(taskName, Strings.Errors, errors, TraceSeverity.Error);
		}

		public void AddVerificationWarnings(string taskName, VerificationMessageList warnings)
		{
			AddVerificationMessages(taskName, Strings.Warnings, warnings, TraceSeverity.Warning);
		}

		/// <summary>
		/// Writes one line per message in the form "Errors: name - message". An empty list writes
		/// nothing.
		/// </summary>
		private void AddVerificationMessages(string name, string messageType, VerificationMessageList errors,
			TraceSeverity severity = TraceSeverity.Info)
		{
			foreach (var error in errors)
			{
				var str = string.Format("{0}: {1} - {2}", messageType, name, error.Message);
				Add(str, severity);
			}
		}

		/// <summary>
		/// The summary line comes first, then all errors, then all warnings, so readers see the
		/// failure before its details.
		/// </summary>
		public void AddItemVerificationFailed(string itemName, VerificationMessageList errors,
			VerificationMessageList warnings)
		{
			Add(string.Format(Messages.ItemP0VerificationFailed_ErrorsAndWarningsFollow.Text, itemName),
				TraceSeverity.Error);
			AddVerificationErrors(itemName, errors);
			AddVerificationWarnings(itemName, warnings);
		}
	}

	/// <summary>
	/// Monitoring info for a transfer job, holding a record-count profile and a runtime-only
	/// setting object; its progress values come from the profile counts.
	/// </summary>
	[Serializable]
	public class TransferMonitoringInfo : JobMonitoringInfoBase, ITaskMonitoringInfo, ITaskMonitoringInfoBase, INamed
	{
		public TransferMonitoringInfo()
		{
		}

		/// <summary>
		/// The profile is rebuilt through the SummaryDataProfile copy constructor, so the clone
		/// gets its own profile instance. Setting is assigned by reference, so the clone and the
		/// original share the same setting object.
		/// </summary>
		public TransferMonitoringInfo(TransferMonitoringInfo other, int traceStartIndex) : base(other)
		{
			DataProfile = new SummaryDataProfile(other.DataProfile);
			Setting = other.Setting;
			IsProfiling = other.IsProfiling;
		}

		public TransferMonitoringInfo(TransferMonitoringInfo other) : this(other, 0)
		{
		}

		public TransferMonitoringInfo(object setting, bool isProfiling)
		{
			Setting = setting;
			IsProfiling = isProfiling;
		}

		private SummaryDataProfile _DataProfile = new SummaryDataProfile();

		public SummaryDataProfile DataProfile
		{
			get => _DataProfile;
			set => _DataProfile = value;
		}


		/// <summary>
		/// Excluded from binary serialization here and from XML serialization by the property's
		/// XmlIgnore, so a deserialized instance has no Setting until one is assigned.
		/// </summary>
		[NonSerialized] private object _Setting;

		[XmlIgnore]
		public object Setting
		{
			get => _Setting;
			// Every assignment calls the OnSettingChanged hook, including the ones made inside the
			// constructors. An override therefore runs before a derived class's constructor body
			// has run.
			set
			{
				_Setting = value;
				OnSettingChanged();
			}
		}

		public bool IsProfiling { get; set; }

		public string LogFilePath { get; set; }

		protected virtual void OnSettingChanged()
		{
		}

		public override object Clone()
		{
			return new TransferMonitoringInfo(this);
		}

		public override IJobMonitoringInfo Clone(int startTraceIndex)
		{
			return new TransferMonitoringInfo(this, startTraceIndex);
		}

		/// <summary>
		/// Explicit interface implementation that passes straight through to the inherited Id, so
		/// both views read and write the same value.
		/// </summary>
		long ITaskMonitoringInfoBase.Id
		{
			get => Id;
			set => Id = value;
		}


		/// <summary>
		/// Progress is shown as record counts: records read counts as normal progress, records with
		/// errors as error progress.
		/// </summary>
		public override string NormalProgress => DataProfile.RecordsRead.ToString();
		public override string ErrorProgress => DataProfile.RecordsWithErrors.ToString();
	}

	/// <summary>
	/// Layout data for the visual monitor: named actions with node bounds and templates, plus links
	/// between them.
	/// </summary>
	[Serializable]
	public class VisualMonitorDocumentInfo : NamedBase
	{

		public VisualMonitorActionInfoList Actions
		{
			get => _Actions;
			set => _Actions = value;
		}

		public bool IsDataflow { get; set; }

		private VisualMonitorActionInfoList _Actions = new VisualMonitorActionInfoList();

		/// <summary>
		/// Get-only, so the link list is filled in place and never swapped for another list.
		/// </summary>
		public VisualMonitorLinkList Links { get; } = new VisualMonitorLinkList();
	}

	[Serializable]
	public class VisualMonitorActionInfoList : NamedObjectList<VisualMonitorAction>
	{
	}

	[Serializable]
	public class VisualMonitorAction : NamedBase
	{
		public NodeBounds NodeBounds { get; set; }
		public string TemplateName { get; set; }
	}

	[Serializable]
	public class VisualMonitorLink : NamedBase
	{
		public string Start { get; set; }

		public string End { get; set; }

		public FlowDocumentLinkType LinkType { get; set; }
	}

	[Serializable]
	public class VisualMonitorLinkList : NamedObjectList<VisualMonitorLink>
	{
		/// <summary>
		/// Links are looked up by a name built as "start.end"; for example, start "Read" and end
		/// "Write" look for "Read.Write". Because of this, start "a.b" with end "c" and start "a"
		/// with end "b.c" match the same link.
		/// </summary>
		public bool Contains(string start, string end)
		{
			return Contains(start + "." + end);
		}
	}

	public class AgentProperties
	{
		public string ServiceName { get; set; }

		public string EndpointBaseUrl { get; set; }

		/// <summary>
		/// In seconds, as PingDelay; both default to 60.
		/// </summary>
		public int SecondsToWaitForResponse { get; set; } = 60;

		public int PingDelay { get; set; } = 60;
	}

	/// <summary>
	/// Holds API keys and an organization id for several hosted model services as plain string
	/// properties.
	/// </summary>
	public class ApiConfig
	{
		public string OpenAIOrg { get; set; }
		public string OpenAIApiKey { get; set; }
		public string AzureOpenAIApiKey { get; set; }
		public string AnthropicAIApiKey { get; set; }
		public string LlamaAIApiKey { get; set; }
		public string TogetherAIApiKey { get; set; }
	}

	/// <summary>
	/// A paging cursor whose text form is "offset-guid"; each next cursor adds the page size to the
	/// offset of the previous one.
	/// </summary>
	public class ApiCursor : EncryptedString
	{
		private readonly Guid _Guid;
		public readonly int Offset;

		/// <summary>
		/// Assigns the incoming cursor text to E, then reads Value to parse the offset and guid.
		/// Any failure in that step surfaces as an exception from this constructor.
		/// </summary>
		private ApiCursor(string cursor)
		{
			E = cursor;
			Offset = ExtractOffset(Value);
			_Guid = ExtractGuid(Value);
		}

		private ApiCursor(int offset, Guid guid)
		{
			Offset = offset;
			_Guid = guid;
			Value = FormatString(_Guid, offset);
		}

		/// <summary>
		/// The first page, with no prev, starts at offset 0. Otherwise the next offset is the
		/// previous cursor's offset plus pageSize; for example, 40 plus 20 gives 60. The new cursor
		/// carries the guid passed in, not the guid from prev.
		/// </summary>
		public static ApiCursor CreateNextCursor(Guid guid, int pageSize, string prev = null)
		{
			if (prev != null)
			{
				return CreateWithPrevCursor(guid, pageSize, prev);
			}

			return new ApiCursor(0, guid);
		}

		private static ApiCursor CreateWithPrevCursor(Guid guid, int pageSize, string prev)
		{
			try
			{
				var offset = new ApiCursor(prev).Offset + pageSize;
				return new ApiCursor(offset, guid);
			}
			catch (Exception)
			{
				// Any failure while reading prev, whether a format error, a parse error or
				// anything else, is reported to the API caller as a bad request with a localized
				// message.
				throw new SelmerelApiBadRequestException(
					Selmerel.Localization.Localizable.Messages.BadRequestPleaseRectifyTheParameters.Text);
			}
		}

		private static string FormatString(Guid guid, int offset) => $"{offset}-{guid}";
		/// <summary>
		/// Blank text gives offset 0. Otherwise the part before the first hyphen must parse as an
		/// int; for example, "60-aaaaaaaa-bbbb-cccc-dddd-eeeeeeeeeeee" gives 60.
		/// </summary>
		private static int ExtractOffset(string formatted) => string.IsNullOrWhiteSpace(formatted) ? 0 : int.Parse(
			formatted.Split('-', StringSplitOptions.None)[0]);

		/// <summary>
		/// A guid contains hyphens of its own, so every segment after the first is joined back with
		/// "-"; the example above gives "aaaaaaaa-bbbb-cccc-dddd-eeeeeeeeeeee".
		/// </summary>
		public static Guid ExtractGuid(string formatted) => Guid.Parse(formatted.Split('-', StringSplitOptions.None)
			.Skip(1).ToDelimitedString("-"));
	}

	[Serializable]
	public class AS2Setup
	{
		/// <summary>
		/// Copies the public certificate, then the private one, one after the other, and rewrites
		/// each FilePath so that it points at its copy.
		/// </summary>
		public async Task SaveToClusterDirectoryAsync(string path)
		{
			await SaveCertificateToClusterDirectoryAsync(PublicCertificate, path);
			await SaveCertificateToClusterDirectoryAsync(PrivateCertificate, path);
		}

		private async Task SaveCertificateToClusterDirectoryAsync(FilePath certificatePath,
			string path)
		{
			// Certificates with a blank path are left untouched.
			if (!string.IsNullOrWhiteSpace(certificatePath.Path))
			{
				certificatePath.Path = await CopyFileToClusterDirectoryAsync(certificatePath.Path, path);
			}
		}

		private async Task<string> CopyFileToClusterDirectoryAsync(string sourcePath, string destinationDirectory)
		{
			// Returns the source path unchanged when either input is blank, so the caller's path
			// stays as it was.
			if (string.IsNullOrWhiteSpace(sourcePath) || string.IsNullOrWhiteSpace(destinationDirectory))
			{
				return sourcePath;
			}

			var fileName = Path.GetFileName(sourcePath);
			var destinationPath = Path.Combine(destinationDirectory, fileName);

			// Skips the copy when both paths resolve to the same full path; otherwise one file
			// would be opened for reading and also with FileMode.Create, which truncates it. The
			// comparison is ordinal, so paths that differ only in letter case are treated as
			// different files.
			if (string.Equals(Path.GetFullPath(sourcePath), Path.GetFullPath(destinationPath), StringComparison.Ordinal))
			{
				return sourcePath;
			}

			// FileMode.Create overwrites any existing file of the same name in the destination
			// folder.
			using (var sourceStream = new FileStream(sourcePath, FileMode.Open, FileAccess.Read))
			using (var destinationStream = new FileStream(destinationPath, FileMode.Create, FileAccess.Write))
			{
				await sourceStream.CopyToAsync(destinationStream);
			}

			return destinationPath;
		}

		public string ServerUrl { get; set; } = string.Empty;

		public string AS2ID { get; set; } = string.Empty;

		public FilePath PathInServer { get; set; } = new FilePath();

		public FilePath PublicCertificate { get; set; } = new FilePath();

		public FilePath PrivateCertificate { get; set; } = new FilePath();

		public string CertificatePassword { get; set; } = string.Empty;
	}

	/// <summary>
	/// A stored access-token row, holding the owning user id and the expiry time.
	/// </summary>
	[Serializable]
	[PersistableTable(TableName = "AccessToken")]
	public class AccessToken : PersistableTableBase
	{
		public DateTime Expiration { get; set; }

		public string UserId { get; set; }
	}

	/// <summary>
	/// The XmlInclude attributes register each SecurableResource subtype, so XmlSerializer can
	/// write and read list items as their concrete types.
	/// </summary>
	[XmlInclude(typeof(SecurableResourceCommand))]
	[XmlInclude(typeof(SecurableResourceUrl))]
	[XmlInclude(typeof(SecurableResourceCommandCategory))]
	[XmlInclude(typeof(SecurableResourceVirtualDb))]
	[XmlInclude(typeof(SecurableResourceSharedConnection))]
	public class SecurableResourceList : NamedObjectList<SecurableResource>
	{
		public SecurableResourceList() : base(false)
		{
		}

		/// <summary>
		/// Adds the source items one by one, in order, through the list's own Add.
		/// </summary>
		public SecurableResourceList(IEnumerable<SecurableResource> source)
			: base(false)
		{
			source.ForEach(e => Add(e));
		}
	}

	[Serializable]
	public class SecurableResourceBase : NamedBase
	{
		public SecurableResourceBase()
		{
		}

		public SecurableResourceBase(string uri, string description, string name)
			: base(name)
		{
			Description = description;
			Uri = uri;
		}

		public string Description { get; set; }

		public string Uri { get; set; }
	}

	[Serializable]
	public class SecurableResource : SecurableResourceBase
	{
		public SecurableResource()
		{
		}

		/// <summary>
		/// A null resourceType becomes the enum's default value, the member whose value is zero.
		/// </summary>
		public SecurableResource(string uri, string description, SecurableResourceType? resourceType, string name)
			: base(uri, description, name)
		{
			ResourceType = resourceType.GetValueOrDefault();
		}

		public SecurableResourceType ResourceType { get; set; }
	}

	[Serializable]
	public class SecurableResourceCommand : SecurableResource
	{
		public SecurableResourceCommand()
		{
		}
	}

	[Serializable]
	public class SecurableResourceUrl : SecurableResource
	{
		public SecurableResourceUrl()
		{
		}
	}

	public class SecurableResourceVirtualDb : SecurableResource
	{
		public SecurableResourceVirtualDb()
		{
		}
	}

	public class SecurableResourceCommandCategory : SecurableResource
	{
		public SecurableResourceCommandCategory()
		{
		}
	}

	public class SecurableResourceSharedConnection : SecurableResource
	{
		public string ConnectionName { get; set; }
		public SecurableResourceSharedConnection()
		{
		}
	}

	public class SecurableResourceGroup : SecurableResourceBase
	{
		public SecurableResourceList Resources { get; set; } = new SecurableResourceList();
	}

	/// <summary>
	/// The class-level converter takes over System.Text.Json reading and writing for this type, so
	/// TokenConverter decides which JSON names are used.
	/// </summary>
	[System.Text.Json.Serialization.JsonConverter(typeof(TokenConverter))]
	public class AzureToken
	{
		[JsonPropertyName("id_token")]
		public string AccessToken { get; set; }

		[JsonPropertyName("token_type")]
		public string TokenType { get; set; }

		[JsonPropertyName("expires_in")]
		public long ExpiresIn { get; set; }

		[JsonPropertyName("ext_expires_in")]
		public long ExtendedTokenExpiresIn { get; set; }

		[JsonPropertyName("refresh_token")]
		public string RefreshToken { get; set; }
	}

	public class TokenConverter : System.Text.Json.Serialization.JsonConverter<AzureToken>
	{
		/// <summary>
		/// Accepts two naming styles. id_token wins over access_token, id_token_expires_in over
		/// expires_in, and refresh_token_expires_in over ext_expires_in. A missing name leaves null
		/// for strings or 0 for numbers.
		/// </summary>
		public override AzureToken Read(ref System.Text.Json.Utf8JsonReader reader, Type typeToConvert,
			System.Text.Json.JsonSerializerOptions options)
		{
			using (var jsonDoc = System.Text.Json.JsonDocument.ParseValue(ref reader))
			{
				var root = jsonDoc.RootElement;

				var token = new AzureToken();

				if (root.TryGetProperty("id_token", out var accessToken))
				{
					token.AccessToken = accessToken.GetString();
				}
				else if (root.TryGetProperty("access_token", out accessToken))
				{
					token.AccessToken = accessToken.GetString();
				}

				if (root.TryGetProperty("token_type", out var tokenType))
				{
					token.TokenType = tokenType.GetString();
				}

				if (root.TryGetProperty("id_token_expires_in", out var expiresIn))
				{
					// GetInt64 needs a JSON number; an expiry sent as a quoted string makes it
					// throw.
					token.ExpiresIn = expiresIn.GetInt64();
				}
				else if (root.TryGetProperty("expires_in", out expiresIn))
				{
					token.ExpiresIn = expiresIn.GetInt64();
				}

				if (root.TryGetProperty("refresh_token_expires_in", out var extendedTokenExpiresIn))
				{
					token.ExtendedTokenExpiresIn = extendedTokenExpiresIn.GetInt64();
				}
				else if (root.TryGetProperty("ext_expires_in", out extendedTokenExpiresIn))
				{
					token.ExtendedTokenExpiresIn = extendedTokenExpiresIn.GetInt64();
				}

				if (root.TryGetProperty("refresh_token", out var refreshToken))
				{
					token.RefreshToken = refreshToken.GetString();
				}

				return token;
			}
		}

		public override void Write(System.Text.Json.Utf8JsonWriter writer, AzureToken value,
			System.Text.Json.JsonSerializerOptions options)
		{
			writer.WriteStartObject();
			// Written as "access_token" even when the value was read from "id_token", so reading
			// this output back takes the access_token branch.
			writer.WriteString("access_token", value.AccessToken);
			writer.WriteString("token_type", value.TokenType);
			writer.WriteNumber("expires_in", value.ExpiresIn);

			writer.WriteNumber("ext_expires_in", value.ExtendedTokenExpiresIn);
			writer.WriteString("refresh_token", value.RefreshToken);
			writer.WriteEndObject();
		}
	}

	[Serializable]
	[PersistableTable(TableName = "ClientRolesPermission")]
	public class ClientRolesPermission
	{
		/// <summary>
		/// Primary key filled in by the store; it is 0 until the row is saved.
		/// </summary>
		[PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey
		                                 | PersistableColumnFlags.SystemGenerated)]
		public long Id { get; set; } = 0;

		public long UserId { get; set; }
		public string UserName { get; set; }
		public string RoleName { get; set; }

		[PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
		public DateTime CreateDtTm { get; set; }
	}

	/// <summary>
	/// Query filter on the same AccessToken table as AccessToken, matching rows by equality on Id,
	/// Hash and UserId.
	/// </summary>
	[PersistableTable(TableName = "AccessToken")]
	public class AccessTokenFilter : PersistableFilterBase
	{
		[PersistableFilterColumn(Operator = FilterOperator.Equal)]
		public long Id { get; set; }

		[PersistableFilterColumn(Operator = FilterOperator.Equal)]
		public string Hash { get; set; }

		[PersistableFilterColumn(Operator = FilterOperator.Equal)]
		public string UserId { get; set; }
	}

	[Serializable]
	[PersistableTable(TableName = "ClientRolesPermission")]
	public class ClientRolesPermissionFilter : PersistableFilterBase
	{
		[PersistableFilterColumn(Operator = FilterOperator.Equal)]
		public long UserId { get; set; }
	}

	[Serializable]
	[PersistableTable(TableName = "Role")]
	public class RoleQueryFilter : PersistableFilterBase
	{
		/// <summary>
		/// Nullable, so the filter can carry no role type at all.
		/// </summary>
		[PersistableFilterColumn(Operator = FilterOperator.Equal)]
		public RoleType? RoleType { get; set; }
	}

	[Serializable]
	public class ResourcePermission
	{
		public ResourcePermission()
		{
		}

		/// <summary>
		/// Copies the template's URI and auth parameters. The permission counts as granted only
		/// when it equals "YES" under the case-insensitive comparer: "yes" and "Yes" grant it, "Y"
		/// does not. AddRange copies the parameter strings into this instance's own list.
		/// </summary>
		public ResourcePermission(SecurableUriTemplate template)
		{
			UriTemplate = template.Uri;
			IsAuthorized = Selmerel.Core.JaldaLinContext.Comparers.CaseInsensitiveComparer.Compare(template.Permission, "YES") == 0;
			AuthParams.AddRange(template.AuthParams);
		}

		public string Description { get; set; }
		public bool IsAuthorized { get; set; }
		public string UriTemplate { get; set; }
		public string CommandName { get; set; }
		public string Message { get; set; }
		public List<string> AuthParams = new List<string>();
	}

	/// <summary>
	/// A stored role whose securable resources are persisted as XML in XmlData and expanded into a
	/// list and a URL tree when needed.
	/// </summary>
	[PersistableTable]
	public class Role : PersistableTableBase, IPersistableCacheItem
	{
		[PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
		public string XmlData { get; set; }

		public RoleType RoleType { get; set; }

		public bool IsEntityAdmin { get; set; }

		public bool IsSuperUser { get; set; }

		[XmlIgnore]
		[PersistableColumnIgnore]
		public List<SecurableResource> Resources { get; set; }

		[XmlIgnore]
		[PersistableColumnIgnore]
		private SecurableUrlTree _ResourceTree { get; set; }

		[XmlIgnore]
		[PersistableColumnIgnore]
		public SecurableUrlTree ResourceTree
		{
			// The tree is built on first access, once GetResources returns a list, and then kept;
			// a later SetResources does not rebuild it.
			get
			{
				if (_ResourceTree == null
				    && GetResources() != null)
				{
					_ResourceTree = SecurableUrlTree.Create(Resources);
				}

				return _ResourceTree;
			}
		}

		/// <summary>
		/// The XmlData check runs first, so blank XmlData gives null even when Resources was
		/// assigned directly. Otherwise the cached list is reused, or the XML is parsed once and
		/// cached.
		/// </summary>
		public List<SecurableResource> GetResources()
		{
			if (string.IsNullOrWhiteSpace(XmlData))
			{
				return null;
			}

			if (Resources != null)
			{
				return Resources;
			}

			Resources = XmlConverter.XmlToClassObject(XmlData, typeof(List<SecurableResource>)) as
				List<SecurableResource>;

			return Resources;
		}

		/// <summary>
		/// Updates the XML and the cached list together, so GetResources and persistence both see
		/// the new resources.
		/// </summary>
		public void SetResources(List<SecurableResource> resources)
		{
			XmlData = XmlConverter.ClassObjectToXml(resources, typeof(List<SecurableResource>));
			Resources = resources;
		}

		/// <summary>
		/// The cache key is the role name, stored in the Name column.
		/// </summary>
		[PersistableColumn(ColumnName = "Name")]
		public string CacheKey => Name;
	}

	public class RoleResource
	{
		public long Id { get; set; }

		public string Name { get; set; }

		public bool isActive { get; set; }

		public RoleType RoleType { get; set; }

		public List<SecurableResource> securableResources { get; set; }
	}
}
