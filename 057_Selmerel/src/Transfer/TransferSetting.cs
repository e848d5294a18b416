/*
 * Holds one transfer: a source layout, a destination layout, the mapper between them, and
 * per-transfer log options, plugins and custom properties, persisted through XML serialization
 * attributes. Assigning Source or Destination renames the layout, keeps the mapper's layouts in
 * step and raises a change event. Assigning Mapper moves the index-changed subscription from the
 * old mapper to the new one, feeds it the current layouts and resets its selected mapping set to
 * 0. Working variables are kept out of serialization and fetched under a lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Packaging;
using Selmerel.Localization;

namespace Selmerel.Transfer;

[Serializable]
public class TransferSetting : PersistableBase, IVerifiable, ISupportsReplaceDbInfo, ILicensedObject, ILicensedItem
{
    #region Fields

    public const string TableName = "Transfer";

    [XmlAttribute] public string SettingVersion = "5.0";

    /// <summary>
    /// Guards the fetch of _WorkingVariables; the lock spans only the return of the reference.
    /// </summary>
    private readonly object _LockingObject = new();
    private readonly SettingWorkingVariables _WorkingVariables = new();
    [XmlAttribute] public long DestinationLayoutId;

    [XmlAttribute] public long SourceLayoutId;

    private BaseLayout _Destination;
    private RecordMapperBase _Mapper;
    private BaseLayout _Source;

    private CustomPropertyList _CustomProperties = new();
    private LogOptions _LogOptions = new();
    private List<PluginInfo> _Plugins = new();

    #endregion

    #region Constructors

    public TransferSetting()
    {
    }

    #endregion

    #region Verification

    public override void Verify(VerificationContext context, int contextIndex = -1
        , object contextType = null)
    {
    }

    private void VerifyLogOptions(VerificationContext context, int contextIndex = -1
        , object contextType = null)
    {
        // Records an error when the option to write the log to a given file is on but no path is
        // set.
        if (LogOptions.UseFilePathProvided && string.IsNullOrEmpty(LogOptions.LogFilePath))
        {
            var errMessage = Localizable.Messages.LogFilePathMustBeProvidedWhenWriteLogToThisFileOptionIsSelected.Text;
            context.Errors.Add(new VerificationMessage(errMessage, string.Empty, contextIndex
                , ContextType.Setting));
        }
    }

    private void VerifyIncrementalLoad(VerificationContext context, int contextIndex = -1
        , object contextType = null)
    {
    }

    private void VerifyMapper(VerificationContext context, int contextIndex)
    {
    }
    
    #endregion

    /// <summary>
    /// Creates a new plugin instance for each PluginInfo on every call, in list order.
    /// </summary>
    internal object[] CreatePlugins()
    {
        var plugins = new List<object>();

        foreach (var info in Plugins)
        {
            plugins.Add(info.CreatePlugin());
        }

        return plugins.ToArray();
    }

    /// <summary>
    /// File layouts are checked before COBOL layouts; any other source yields null.
    /// </summary>
    internal string GetSourceFilePath()
    {
        if (Source is FileLayoutBase)
        {
            return ((FileLayoutBase)Source).ReaderOptions.FilePathResolved.UncPath;
        }

        if (Source is Cobol.CobolLayout cobol)
        {
            return cobol.ReaderOptions.SourceFilePathResolved.UncPath;
        }

        return null;
    }

    internal void SetSourceFilePath(string filePath)
    {
        if (Source is FileLayoutBase)
        {
            ((FileLayoutBase)Source).ReaderOptions.FilePathResolved.SetPath(filePath, true);
        }
        else if (Source is Cobol.CobolLayout cobol)
        {
            cobol.ReaderOptions.SourceFilePathResolved.SetPath(filePath, true);
        }
    }

    #region Properties

    public override string Name
    {
        get
        {
            // Falls back to the generated description when no name has been set or it is empty.
            if (string.IsNullOrEmpty(base.Name))
            {
                return ShortDescripiton;
            }

            return base.Name;
        }
        set { base.Name = value; }
    }

    /// <summary>
    /// Missing parts become empty strings, so a source "Orders" with no destination gives "Orders
    /// to ", and neither side set gives " to ".
    /// </summary>
    public virtual string ShortDescripiton
    {
        get
        {
            var srcName = string.Empty;

            if (Source is not null && !string.IsNullOrEmpty(Source.ShortDescriptionSource))
            {
                srcName = Source.ShortDescriptionSource;
            }

            var destinationName = string.Empty;
            if (Destination is not null && !string.IsNullOrEmpty(Destination.ShortDescriptionDestination))
            {
                destinationName = Destination.ShortDescriptionDestination;
            }

            return $"{srcName} to {destinationName}";
        }
    }

    public BaseLayout Source
    {
        get => _Source;
        set => SetSource(value);
    }

    /// <summary>
    /// Assigning the same instance returns early, so no rename, mapper update or SourceChanged
    /// event happens; pass setName false to keep the layout's existing name.
    /// </summary>
    public void SetSource(BaseLayout value, bool setName = true)
    {
        if (ReferenceEquals(_Source, value))
            return;

        _Source = value;

        if (value != null && setName)
            value.Name = "Source";

        if (Mapper != null)
            Mapper.SourceLayout = value;

        SourceChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// True only for a FileLayout source whose resolved path is local.
    /// </summary>
    public bool HasLocalSourceFile => Source is FileLayout && ((FileLayout)Source).ReaderOptions.FilePathResolved.IsLocalPath;

    public CustomPropertyList CustomProperties
    {
        get { return _CustomProperties; }
        set { _CustomProperties = value; }
    }

    public BaseLayout Destination
    {
        get => _Destination;
        set => SetDestination(value);
    }

    public void SetDestination(BaseLayout value, bool setName = true)
    {
        if (ReferenceEquals(_Destination, value))
            return;

        _Destination = value;

        if (value != null && setName)
            Destination.Name = "Destination";

        if (Mapper != null)
            Mapper.DestinationLayout = value;

        DestinationChanged?.Invoke(this, EventArgs.Empty);
    }

    [XmlIgnore]
    public SettingWorkingVariables WorkingVariables
    {
        get
        {
            lock (_LockingObject)
            {
                return _WorkingVariables;
            }
        }
    }

    public RecordMapperBase Mapper
    {
        get => _Mapper;
        set
        {
            // Unsubscribing before the swap stops the old mapper from forwarding index changes to
            // this setting.
            if (ReferenceEquals(_Mapper, value))
                return;

            if (Mapper != null)
                Mapper.SelectedMappingSetIndexChanged -= Mapper_SelectedMappingSetIndexChanged;

            _Mapper = value;
            if (_Mapper != null)
            {
                _Mapper.SourceLayout = Source;
                _Mapper.DestinationLayout = Destination;
            }

            // MapperChanged fires even when the mapper is cleared to null.
            MapperChanged?.Invoke(this, EventArgs.Empty);

            if (_Mapper == null)
                return;

            // Subscribing before resetting the index lets any notification from that reset reach
            // this setting's SelectedMappingSetIndexChanged listeners.
            Mapper.SelectedMappingSetIndexChanged += Mapper_SelectedMappingSetIndexChanged;

            _Mapper.SelectedMappingSetIndex = 0;
        }
    }

    [XmlIgnore]
    public ReaderOptions ReaderOptions => Source?.ReaderOptions;

    [XmlIgnore]
    public WriterOptions WriterOptions => Destination?.WriterOptions;

    public LogOptions LogOptions
    {
        get { return _LogOptions; }
        set { _LogOptions = value; }
    }

    [XmlIgnore]
    public bool IsModified { get; set; }

    public bool UseIncrementalRead { get; set; }

    public List<PluginInfo> Plugins
    {
        get { return _Plugins; }
        set { _Plugins = value; }
    }

    /// <summary>
    /// True only for a database destination whose DbWriterOptions enable parallel writes.
    /// </summary>
    [XmlIgnore]
    public bool ParallelWrite => Destination is DbLayout &&
                                         ((DbWriterOptions)Destination.WriterOptions).UseParallelWrites;

    #endregion


    #region Events

    public event EventHandler<EventArgs> SourceChanged;
    public event EventHandler<EventArgs> DestinationChanged;

    #endregion
    #region Methods

    public void RemoveInvalidMappers()
    {
        if (Mapper == null)
        {
            return;
        }

        // Resynchronises the mapper with the current layouts; nothing happens without a mapper.
        Mapper.SourceLayout = Source;
        Mapper.DestinationLayout = Destination;

        var mapperVerificationContext = new MapperVerificationContext(Mapper);
    }

    public void CheckAndCreateDefaultMap()
    {
        if (Mapper == null && Source != null && Destination != null)
        {
            var autoMapper = new AutoMapper(AutoMapperMatchType.FuzzyMatch);
            // Blocks on the fuzzy auto-mapper's task result and assigns it as the mapper. This
            // runs only when no mapper exists and both source and destination are set.
            var mapper = autoMapper.Build(Source, Destination)
                .Result;
            Mapper = mapper;
        }
    }

    private void Layout_LayoutModified(object sender, LayoutModifiedEventArgs args)
    {
    }

    #endregion

    #region MapperEvents

    public event EventHandler<EventArgs> SelectedMappingSetIndexChanged;
    public event EventHandler<EventArgs> MapperChanged;

    /// <summary>
    /// Re-raises the mapper's event with this setting as the sender.
    /// </summary>
    private void Mapper_SelectedMappingSetIndexChanged(object sender, EventArgs e)
    {
        SelectedMappingSetIndexChanged?.Invoke(this, EventArgs.Empty);
    }

    #endregion

    #region Licensing

    /// <summary>
    /// Each list holds exactly one connector, which is null when the layout is unset.
    /// </summary>
    public IEnumerable<ILicensedConnector> SourceConnectors => new List<ILicensedConnector>() { Source };

    public IEnumerable<ILicensedConnector> DestinationConnectors => new List<ILicensedConnector>() { Destination };

    public string LicenseCode => Localizable.Strings.TransferSetting;

    public DatabaseInfo[] GetDbInfos()
    {
        var list = new List<DatabaseInfo>();
        // Entries are keyed by GetDetail(true), so of several infos with the same detail only the
        // first is kept.
        var dict = new Dictionary<string, DatabaseInfo>();

        foreach (var d in list)
        {
            if (!dict.ContainsKey(d.GetDetail(true)))
            {
                dict.Add(d.GetDetail(true), d);
            }
        }

        list.Clear();
        list.AddRange(dict.Values);

        return list.ToArray();
    }

    public void ReplaceDbInfos(DatabaseInfoMapCollection maps)
    {
        // Delegates to both layouts, source first; both Source and Destination must be set.
        Source.ReplaceSourceDbInfos(maps);
        Destination.ReplaceDestinationDbInfos(maps);
    }
    #endregion
}

/// <summary>
/// Per-setting runtime state reached through TransferSetting.WorkingVariables, which is excluded
/// from the setting's XML.
/// </summary>
[Serializable]
public class SettingWorkingVariables
{
    public bool IsSettingLocked;
}
