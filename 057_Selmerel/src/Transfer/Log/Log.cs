/*
 * Describes a transfer log and reads it back. DocumentInfo is the log's header metadata and is
 * serialized to an XML fragment. LogFileReader makes a fresh forward-only pass over the log XML
 * for each profile read or item enumeration. Init opens or rewinds the stream and builds a new
 * XmlReader, and Close releases it when the pass ends, so passes run one after another. Raw item
 * elements become objects through the subclass's ParseXml and are then filtered by Condition
 * delegates, which LogFilter also carries together with its search criteria.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Log;

/// <summary>
/// Public fields without an attribute, such as ActionName and PofileType, are still written by
/// XmlSerializer as elements.
/// </summary>
[XmlRoot]
public class DocumentInfo
{
    public string ActionName;

    [XmlElement] 
    public string DestinationName;

    [XmlElement] 
    public string DestinationType;

    [XmlElement] 
    public string DocumentName;

    [XmlElement] 
    public LogOptions LogOptions;

    [XmlElement] 
    public string MapperType;

    public ProfileType PofileType;

    [XmlElement] 
    public string SourceName;

    [XmlElement] 
    public string SourceType;

    /// <summary>
    /// XmlSerializer needs this parameterless constructor to create instances when deserializing.
    /// </summary>
    public DocumentInfo()
    {
    }

    /// <summary>
    /// Source, destination and mapper fields stay null here. The profile type depends only on
    /// statisticsType: NoStatistics gives RecordLog and every other value gives FieldStatistics.
    /// </summary>
    internal DocumentInfo(string documentName, string actionName, FieldLevelStatisticsType statisticsType,
        string outputPath)
    {
        DocumentName = documentName;
        ActionName = actionName;
        LogOptions = new LogOptions
        {
            FieldLevelStatistics = statisticsType,
            FilePath = new FilePath { Path = outputPath }
        };

        if (statisticsType == FieldLevelStatisticsType.NoStatistics)
        {
            PofileType = ProfileType.RecordLog;
            return;
        }

        PofileType = ProfileType.FieldStatistics;
    }

    /// <summary>
    /// Types are recorded as names: the record type through ToString and the mapper through its
    /// runtime type. PofileType keeps its default value.
    /// </summary>
    internal DocumentInfo(string name, LogOptions logOptions, BaseLayout source, BaseLayout destination,
        RecordMapperBase mapper)
    {
        DocumentName = name;
        LogOptions = logOptions;
        SourceType = source.RecordType.ToString();
        SourceName = source.ShortDescriptionSource;
        DestinationName = destination.ShortDescriptionDestination;
        DestinationType = destination.RecordType.ToString();
        MapperType = mapper.GetType().ToString();
    }

    /// <summary>
    /// Requires setting.Source, setting.Destination and setting.Mapper to be non-null, because each
    /// is dereferenced.
    /// </summary>
    internal DocumentInfo(TransferSetting setting)
    {
        DocumentName = setting.Name;
        LogOptions = setting.LogOptions;
        SourceType = setting.Source.RecordType.ToString();
        SourceName = setting.Source.ShortDescriptionSource;
        DestinationType = setting.Destination.RecordType.ToString();
        DestinationName = setting.Destination.ShortDescriptionDestination;
        MapperType = setting.Mapper.GetType().ToString();
    }

    public string ToXmlString()
    {
        var outerXml = XmlConverter.ClassObjectToXml(this,
            typeof(DocumentInfo),
            null);
        // Drops everything before the first case-sensitive "<DocumentInfo", such as an XML
        // declaration, so the element can be embedded inside another document.
        return outerXml.Substring(outerXml.IndexOf("<DocumentInfo",
                        JaldaLinContext.Comparers.CaseSensitiveStringComparison));
    }
}

/// <summary>
/// Subclasses supply the item element name and ParseXml(XmlReader). All passes share _Stream and
/// _XmlReader, so enumerate one sequence at a time; starting another pass calls Init again and
/// replaces the reader.
/// </summary>
public abstract class LogFileReader : DisposableBase
{
    internal string _ItemTypeName;
    internal string _FilePath = string.Empty;
    private readonly List<MetaObject> _Layouts = new();
    private DataProfile _Profile;

    private Stream _Stream;
    /// <summary>
    /// True only when this reader opened the file itself. Close disposes only an owned stream.
    /// </summary>
    private readonly bool _OwnsStream;
    internal XmlReader _XmlReader;

    internal LogFileReader(string filePath, string itemTypeName)
    {
        _FilePath = filePath;
        _ItemTypeName = itemTypeName;
        _OwnsStream = true;
    }

    /// <summary>
    /// A caller's stream is never closed here, and Init rewinds it to Position 0 on every pass, so
    /// the stream must be seekable.
    /// </summary>
    internal LogFileReader(Stream stream, string itemTypename)
    {
        _Stream = stream;
        _ItemTypeName = itemTypename;
    }

    public List<MetaObject> Layouts
    {
        get
        {
            // An empty list means the layouts have not been read yet. ReadLayouts appends the
            // source layout and then the destination layout.
            if (_Layouts.Count == 0) ReadLayouts();

            return _Layouts;
        }
    }

    public DataProfile Profile
    {
        get
        {
            if (_Profile == null) ReadProfile();

            return _Profile;
        }
    }

    /// <summary>
    /// Raw outer XML of each item element, in file order, unfiltered and unparsed.
    /// </summary>
    internal IEnumerable<string> ItemStrings => GetItemStrings(_ItemTypeName);
    /// <summary>
    /// Empty strings are skipped, and each item is parsed lazily as the sequence is enumerated.
    /// </summary>
    public IEnumerable Items => GetItemStrings(_ItemTypeName).Where(s => !string.IsNullOrEmpty(s)).Select(ParseXml);

    public IEnumerable ItemsWithErrors
    {
        get
        {
            // The foreach casts every parsed object to LogItemBase, so ParseXml must return
            // LogItemBase instances here.
            foreach (LogItemBase item in Items)
                if (item.HasErrors)
                    yield return item;
        }
    }

    public IEnumerable ItemsWithWarnings
    {
        get
        {
            foreach (LogItemBase item in Items)
                if (item.HasWarnings)
                    yield return item;
        }
    }

    internal void Init()
    {
        // Opens the file only for the path constructor. The empty-file LogException is thrown
        // inside this try, so it reaches the caller wrapped in the general open message with its
        // own text as the detail.
        if (_Stream == null)
            try
            {
                _Stream = CPFileStream.CreateRead(_FilePath);

                if (_Stream.Length == 0)
                    throw new LogException(string.Format(Messages.UnableToOpenTheLogP0_FileIsEmpty.Text, _FilePath));
            }
            catch (Exception ex)
            {
                throw new LogException(string.Format(Messages.UnableToOpenTheLogP0_P1.Text, _FilePath, ex.Message),
                    ex);
            }

        if (!_Stream.CanRead)
            throw new LogException(string.Format(Messages.UnableToOpenTheLogP0.Text, _FilePath));

        // Rewinding lets every pass, whether profile or items, start from the beginning of the
        // log.
        _Stream.Position = 0;

        try
        {
            // CheckCharacters off lets the reader accept characters that XML forbids, which logged
            // field values may contain.
            var settings = new XmlReaderSettings { CheckCharacters = false, IgnoreWhitespace = true };
            _XmlReader = XmlReader.Create(_Stream, settings);
            _XmlReader.MoveToContent();
        }
        catch (XmlException ex)
        {
            throw new LogException(string.Format(Messages.UnableToReadTheLogP0_P1.Text, _FilePath, ex.Message), ex);
        }
    }

    internal void ReadLayouts()
    {
        // ReadLayouts appends without clearing, so it relies on Layouts calling it only while the
        // list is empty.
        if (_Profile == null) ReadProfile();

        _Layouts.Add(_Profile.SourceFieldStats.BuildMeta());
        _Layouts.Add(_Profile.DestinationFieldStats.BuildMeta());
    }

    private void ReadProfile()
    {
        var profileSerializer = new XmlSerializer(typeof(DataProfile));
        // The profile read is its own pass. The finally Close means a later item enumeration
        // reopens the stream through Init.
        Init();

        try
        {
            // Find the DataProfile node before using the profile serializer
            if (!_XmlReader.ReadToFollowing("DataProfile"))
                throw new LogException(string.Format(
                    Messages.DataProfileIsNotFound_P0IsNotAValidLogFile.Text,
                    _FilePath));

            // Copying the subtree into a string and reading it with a second reader makes
            // DataProfile the root element, which XmlSerializer expects.
            var profilestr = _XmlReader.ReadOuterXml();
            var settings = new XmlReaderSettings { CheckCharacters = false, IgnoreWhitespace = true };
            var sr = new StringReader(profilestr);
            var xr = XmlReader.Create(sr, settings);

            // If the result is not a DataProfile, `as` leaves _Profile null, and Profile will try
            // to read it again on the next access.
            _Profile = profileSerializer.Deserialize(xr) as DataProfile;
        }
        catch (XmlException xmle)
        {
            var exceptionMessage = XmlConverter.GetExceptionString(Messages.DataProfile.Text, xmle);
            throw new LogException(exceptionMessage, xmle);
        }
        catch (InvalidOperationException iEx)
        {
            var exceptionMessage = XmlConverter.GetExceptionString(Messages.DataProfile.Text, iEx);
            throw new LogException(exceptionMessage, iEx);
        }
        finally
        {
            Close();
        }
    }

    internal object ParseXml(string str)
    {
        var sr = new StringReader(str);
        var settings = new XmlReaderSettings { CheckCharacters = false, IgnoreWhitespace = true };
        using var xr = XmlReader.Create(sr, settings);
        return ParseXml(xr);
    }

    /// <summary>
    /// As an iterator, Init runs only when enumeration starts. The finally runs when enumeration
    /// ends or when the enumerator is disposed, for example after a break in the caller's foreach.
    /// </summary>
    internal IEnumerable<string> GetItemStrings(string name)
    {
        Init();

        try
        {
            var isFound = _XmlReader.ReadToFollowing(name);
            if (isFound)
                //When there are record in the log file
                do
                {
                    var str = _XmlReader.ReadOuterXml();
                    yield return str;
                } while (_XmlReader.Name == name || _XmlReader.ReadToNextSibling(name));
        }
        finally
        {
            Close();
        }
    }

    public IEnumerable GetItems(int startIndex, int count)
    {
        // The index counts every item. For example, startIndex 2 and count 3 give endIndex 5, so
        // items 2, 3 and 4 are yielded and the loop stops at item 5. A count of 0 yields nothing.
        var index = -1;
        var endIndex = startIndex + count;
        foreach (var itemString in ItemStrings)
        {
            index++;
            if (index >= startIndex && index < endIndex)
                yield return ParseXml(itemString);
            else if (index >= endIndex)
                break;
        }
    }

    internal IEnumerable GetItems(int startIndex, int count, Condition condition)
    {
        // Unlike the public overload, only items that pass the condition advance the index, and a
        // count of 0 or less removes the upper bound. For example, start 1 and count 0 yields
        // every matching item after the first.
        var index = -1;
        var endIndex = startIndex + count;

        foreach (var itemString in ItemStrings)
        {
            LogItemBase item = (LogItemBase)ParseXml(itemString);
            if (condition(item))
            {
                index++;
                if (index >= startIndex && (index < endIndex || count <= 0))
                    yield return item;
                else if (count > 0 && index >= endIndex)
                    break;
            }
        }
    }
    
    public IEnumerable GetItemsWithWarnings(int startIndex, int count)
    {
        // Items that have both warnings and errors are excluded, so they appear only under errors.
        return GetItems(startIndex, count, item => item.HasWarnings && !item.HasErrors);
    }

    public IEnumerable GetItemsWithErrors(int startIndex, int count)
    {
        return GetItems(startIndex, count, item => item.HasErrors);
    }

    public IEnumerable GetItemsWithErrorsOrWarnings(int startIndex, int count)
    {
        return GetItems(startIndex, count, item => item.HasErrors || item.HasWarnings);
    }

    public IEnumerable GetItems(LogLevelType logLevelType, int startIndex, int count)
    {
        var condition = GetConditionForLogLevelType(logLevelType);
        return GetItems(startIndex, count, condition);
    }

    internal Condition GetConditionForLogLevelType(LogLevelType logLevelType)
    {
        Condition condition;

        switch (logLevelType)
        {
            case LogLevelType.Off:
                condition = item => false;
                break;
            case LogLevelType.All:
                condition = item => true;
                break;
            case LogLevelType.Error:
                condition = item => item.HasErrors;
                break;
            case LogLevelType.ErrorsAndWarnings:
                condition = item => item.HasErrors || item.HasWarnings;
                break;
            case LogLevelType.Skipped:
                // Skipped rejects items that are not TransferLogItem, while Success casts directly
                // and throws for any other item type.
                condition = item => item is TransferLogItem t && !t.HasErrors && !t.HasWarnings && t.IsSkipped;
                break;
            case LogLevelType.Success:
                condition = item => !item.HasErrors && !item.HasWarnings && !((TransferLogItem)item).IsSkipped;
                break;
            case LogLevelType.Warnings:
                condition = item => item.HasWarnings && !item.HasErrors;
                break;
            // Unlisted levels match every item, the same as All.
            default:
                condition = item => true;
                break;
        }

        return condition;
    }

    internal abstract object ParseXml(XmlReader reader);

    internal delegate bool Condition(LogItemBase item);

    protected override void Dispose(bool disposing)
    {
        // The stream and reader are managed objects, so they are closed only on the disposing
        // path.
        if (disposing) Close();
        base.Dispose(disposing);
    }

    public void Close()
    {
        // Safe to call repeatedly, because the fields are nulled after closing. A stream passed in
        // by the caller is left open so later passes can read it again.
        _XmlReader?.Close();
        _XmlReader = null;
        if (_OwnsStream)
        {
            _Stream?.Close();
            _Stream = null;
        }
    }
}

/// <summary>
/// Holds the user's log view criteria. The SearchString and IsRegularExpression setters keep Regex
/// in sync, so the two can be set in either order.
/// </summary>
public class LogFilter
{
    private bool _IsRegularExpression;
    private string _SearchString;

    internal LogFileReader.Condition Condition;
    public bool IsSource;
    public LogLevelType LogLevel { get; set; }
    public string FieldName { get; set; }
    public string RuleDescription { get; set; }

    public string SearchString
    {
        get
        {
            return _SearchString;
        }
        set
        {
            _SearchString = value;

            // A compiled Regex is built only when regex mode is on and the text is non-empty. An
            // invalid pattern throws from this setter.
            if (!string.IsNullOrEmpty(_SearchString) && IsRegularExpression)
                Regex = new Regex(value, RegexOptions.Compiled);
            else
                Regex = null;
        }
    }

    public bool IsRegularExpression
    {
        get
        {
            return _IsRegularExpression;
        }
        set
        {
            _IsRegularExpression = value;

            if (value && !string.IsNullOrEmpty(SearchString))
                Regex = new Regex(SearchString, RegexOptions.Compiled);
            else
                Regex = null;
        }
    }

    internal Regex Regex { get; private set; }

    /// <summary>
    /// -1 means no rule is selected. ToString shows the rule only when FieldName is empty and this
    /// is 0 or more.
    /// </summary>
    public int RuleIndex = -1;

    public bool IsSearchMatch(object text)
    {
        // An empty search matches everything, even null text. Otherwise null fails, Regex is used
        // if it was built, and in any other case a case-insensitive substring test decides.
        if (string.IsNullOrEmpty(SearchString))
            return true;

        if (text == null)
            return false;

        var str = text.ToString();

        if (Regex != null)
            return Regex.IsMatch(str);

        return !string.IsNullOrEmpty(SearchString) &&
               str.IndexOf(SearchString, JaldaLinContext.Comparers.CaseInsensitiveStringComparison) >= 0;
    }

    public override string ToString()
    {
        var filterStr = string.Format(Strings.LogLevelP0, EnumProcessor.GetDescription(LogLevel));
        // These side labels are literal words and are not localized like the surrounding format
        // strings.
        var side = IsSource ? "Source" : "Destination";

        if (!string.IsNullOrEmpty(FieldName))
        {
            filterStr += string.Format(Strings.P0FieldP1, side, FieldName);
        }
        else if (RuleIndex >= 0)
        {
            filterStr += string.Format(Strings.P0RuleP1, side, RuleDescription);
        }

        return filterStr;
    }
}
