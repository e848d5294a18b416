// Stand-in for the value and spec types of Microsoft.TeamFoundation.VersionControl.Client, which no registry
// serves; written from the calls this product makes. It is not the vendor's code. These types hold and
// describe what they are given; nothing here talks to a server.
namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public enum RecursionType
    {
        None,
        OneLevel,
        Full
    }

    public enum ItemType
    {
        Any,
        Folder,
        File
    }

    public enum DeletedState
    {
        NonDeleted,
        Deleted,
        Any
    }

    [Flags]
    public enum GetItemsOptions
    {
        None = 0,
        Download = 1,
        SortByServerItem = 2,
        IncludeBranchInfo = 4
    }

    public enum LockLevel
    {
        None,
        Checkin,
        CheckOut,
        Unchanged
    }

    [Flags]
    public enum GetOptions
    {
        None = 0,
        Overwrite = 1,
        GetAll = 2,
        Preview = 4,
        Remap = 8
    }

    /// <summary>The kind of a pending change or of a change in a changeset; values are bits.</summary>
    [Flags]
    public enum ChangeType
    {
        None = 1,
        Add = 2,
        Edit = 4,
        Encoding = 8,
        Rename = 16,
        Delete = 32,
        Undelete = 64,
        Branch = 128,
        Merge = 256,
        Lock = 512,
        Rollback = 1024,
        SourceRename = 2048
    }

    public enum Resolution
    {
        None,
        AcceptMerge,
        AcceptYours,
        AcceptTheirs,
        DeleteConflict,
        AcceptYoursRenameTheirs,
        OverwriteLocal
    }

    public enum OperationStatus
    {
        Getting,
        Replacing,
        Deleting,
        Conflict,
        SourceWritable,
        TargetLocalPending,
        TargetWritable
    }

    /// <summary>Names a version of an item.</summary>
    public abstract class VersionSpec
    {
        public static VersionSpec Latest => LatestVersionSpec.Instance;

        public abstract string DisplayString { get; }

        public override string ToString() => DisplayString;
    }

    public sealed class LatestVersionSpec : VersionSpec
    {
        public static readonly LatestVersionSpec Instance = new LatestVersionSpec();

        private LatestVersionSpec()
        {
        }

        public override string DisplayString => "T";
    }

    public sealed class ChangesetVersionSpec : VersionSpec
    {
        public ChangesetVersionSpec(int changeset)
        {
            ChangesetId = changeset;
        }

        public int ChangesetId { get; }

        public override string DisplayString => "C" + ChangesetId;
    }

    public sealed class LabelVersionSpec : VersionSpec
    {
        public LabelVersionSpec(string label)
        {
            Label = label;
        }

        public string Label { get; }

        public override string DisplayString => "L" + Label;
    }

    public sealed class DateVersionSpec : VersionSpec
    {
        public DateVersionSpec(DateTime date)
        {
            Date = date;
        }

        public DateTime Date { get; }

        public override string DisplayString => "D" + Date.ToString("o");
    }

    /// <summary>An item path together with how far below it a request reaches.</summary>
    public class ItemSpec
    {
        public ItemSpec(string item, RecursionType recursionType)
        {
            Item = item;
            RecursionType = recursionType;
        }

        public string Item { get; set; }

        public RecursionType RecursionType { get; set; }
    }

    /// <summary>One item and the version to get it at.</summary>
    public class GetRequest
    {
        public GetRequest(ItemSpec itemSpec, VersionSpec versionSpec)
        {
            ItemSpec = itemSpec;
            VersionSpec = versionSpec;
        }

        public ItemSpec ItemSpec { get; }

        public VersionSpec VersionSpec { get; }
    }

    /// <summary>A failed part of an operation.</summary>
    public class Failure
    {
        public Failure(string localItem, string serverItem, string message)
        {
            LocalItem = localItem;
            ServerItem = serverItem;
            Message = message;
        }

        public string LocalItem { get; }

        public string ServerItem { get; }

        public string Message { get; }

        public string GetFormattedMessage() => string.IsNullOrEmpty(LocalItem ?? ServerItem) ? Message : (LocalItem ?? ServerItem) + ": " + Message;
    }

    /// <summary>The outcome of a get.</summary>
    public class GetStatus
    {
        private readonly Failure[] _failures;

        public GetStatus(int numOperations, int numWarnings, int numConflicts, Failure[] failures)
        {
            NumOperations = numOperations;
            NumWarnings = numWarnings;
            NumConflicts = numConflicts;
            _failures = failures ?? Array.Empty<Failure>();
        }

        public int NumOperations { get; }

        public int NumWarnings { get; }

        public int NumConflicts { get; }

        public int NumFailures => _failures.Length;

        public Failure[] GetFailures() => (Failure[])_failures.Clone();
    }

    /// <summary>An item as the server and the workspace see it.</summary>
    public class ExtendedItem
    {
        public string LocalItem { get; set; }

        public string SourceServerItem { get; set; }

        public ItemType ItemType { get; set; }

        public ChangeType ChangeType { get; set; }

        public DateTime CheckinDate { get; set; }

        public string LockOwner { get; set; }

        public bool IsLatest { get; set; }
    }

    /// <summary>A change pended in a workspace.</summary>
    public class PendingChange
    {
        public string ServerItem { get; set; }

        public string LocalItem { get; set; }

        public DateTime CreationDate { get; set; }

        public int PendingChangeId { get; set; }

        public ChangeType ChangeType { get; set; }

        public ItemType ItemType { get; set; }

        public string ToolTipText => ChangeType + ": " + (ServerItem ?? LocalItem);
    }

    /// <summary>The pending changes of one workspace.</summary>
    public class PendingSet
    {
        public PendingSet(string name, string ownerName, PendingChange[] pendingChanges)
        {
            Name = name;
            OwnerName = ownerName;
            PendingChanges = pendingChanges ?? Array.Empty<PendingChange>();
        }

        public string Name { get; }

        public string OwnerName { get; }

        public PendingChange[] PendingChanges { get; }
    }

    /// <summary>One change of a changeset.</summary>
    public class Change
    {
        public ChangeType ChangeType { get; set; }
    }

    /// <summary>A checked-in set of changes.</summary>
    public class Changeset
    {
        public int ChangesetId { get; set; }

        public DateTime CreationDate { get; set; }

        public string Owner { get; set; }

        public string Comment { get; set; }

        public Change[] Changes { get; set; }
    }

    /// <summary>A team project of the collection.</summary>
    public class TeamProject
    {
        public TeamProject(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string ServerItem => "$/" + Name;
    }

    /// <summary>The line counts of a three-way content merge.</summary>
    public class MergeSummary
    {
        public int TotalCommon { get; set; }

        public int TotalConflicting { get; set; }

        public int TotalLatest { get; set; }

        public int TotalModified { get; set; }
    }

    /// <summary>A conflict between a workspace item and the server.</summary>
    public class Conflict
    {
        public string SourceLocalItem { get; set; }

        public string TheirServerItem { get; set; }

        public string YourServerItem { get; set; }

        public OperationStatus Status { get; set; }

        public Resolution Resolution { get; set; }

        public bool IsResolved { get; set; }

        public MergeSummary ContentMergeSummary { get; set; }

        public string GetBriefMessage() => Status switch
        {
            OperationStatus.SourceWritable => $"A writable file {SourceLocalItem} blocks the get of {TheirServerItem}.",
            _ => $"The item {TheirServerItem ?? YourServerItem} has a newer version on the server than {SourceLocalItem}."
        };
    }

    /// <summary>A workspace recorded in this machine's workspace cache.</summary>
    public class WorkspaceInfo
    {
        public WorkspaceInfo(string name, string ownerName, Uri serverUri)
        {
            Name = name;
            OwnerName = ownerName;
            ServerUri = serverUri;
        }

        public string Name { get; }

        public string OwnerName { get; }

        public Uri ServerUri { get; }
    }

    /// <summary>Thrown when an item's file id is not known.</summary>
    public class FileIdNotFoundException : TeamFoundationServerException
    {
        public FileIdNotFoundException(string message) : base(message)
        {
        }
    }
}
