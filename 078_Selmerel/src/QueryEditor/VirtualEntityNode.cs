/*
 * Table node for a virtual entity whose icon and status flags reflect its cache info. The
 * constructor works out the status once from the cache info it is given, and every rename is
 * refused before editing starts.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor;

public class VirtualEntityNode : TableNode
{
    public override string PopupMenuName { get; } = Strings.VirtualEntityNodeMenu;

    private readonly DatabaseInfo _DbInfo;
    public EntityCacheInfo CacheInfo;

    private const string ErrorImage = "VirtualEntityWarning";
    private const string OkImage = "VirtualEntity";

    private bool _IsCacheUpToDate;

    private bool _IsCacheInError;

    public VirtualEntityNode(TableInfo tableInfo, TreeViewBaseWPF treeView, EntityCacheInfo cacheInfo = null, DatabaseInfo databaseInfo = null) : base(tableInfo, treeView)
    {
        // UpdateStatus replaces this icon at once, based on the cache info.
        ImageKey = OkImage;
        CacheInfo = cacheInfo;
        _DbInfo = databaseInfo;
        UpdateStatus();
    }

    public bool IsCacheUpToDate
    {
        get => _IsCacheUpToDate;
        set
        {
            // The old value is read before the field changes so both old and new values can be
            // passed to OnPropertyChanged.
            var val = IsCacheUpToDate;
            _IsCacheUpToDate = value;
            OnPropertyChanged(val, IsCacheUpToDate, nameof(IsCacheUpToDate));
        }
    }

    public bool IsCacheInError
    {
        get => _IsCacheInError;
        set
        {
            var val = IsCacheInError;
            _IsCacheInError = value;
            OnPropertyChanged(val, IsCacheInError, nameof(IsCacheInError));
        }
    }

     public override void HandleBeforeEdit(RenameNodeEventArgs e)
    {
        // Cancelling before the edit starts stops the label from becoming editable.
        e.CancelEdit = true;
    }

    private void UpdateStatus()
    {
        // Up to date when cache info exists and the system status is Current or the user status is
        // not OutOfDate. With no cache info, the node shows the warning icon.
        IsCacheUpToDate = CacheInfo is not null && (CacheInfo.SystemStatus == CacheSystemStatus.Current ||
                           CacheInfo.UserStatus != CacheUserStatus.OutOfDate);

        IsCacheInError = CacheInfo?.SystemStatus == CacheSystemStatus.Error;

        UpdateImage();
    }

    private void UpdateImage()
    {
        // Only the up-to-date flag picks the icon. A cache with an error system status and a user
        // status other than OutOfDate still shows the normal icon.
        ImageKey = IsCacheUpToDate ? OkImage : ErrorImage;
    }

    private void UpdateToolTipText()
    {
        ToolTip = CacheInfo?.DisplayInfo;
    }
}
