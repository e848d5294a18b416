/*
 * Captures a data object and its whole tree of child, referenced and source records as an
 * XML-serializable log entry, and can rebuild a RecordObject from it. The IDataObject constructor
 * recurses through AddDescendents and SourceRecords. BuildObject walks back down Children and
 * Referenced, matching each entry to the layout by the last node of its Path. Field values are
 * kept both as a collection and as comma-delimited text, and each is filled lazily from the other,
 * so only the text needs to go through XML.
 */
using System.Collections;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Log;

[XmlRoot]
public class LogItemRecord
{
	/// <summary>
	/// Element layout of this record; when Path is set, the Layout setter resolves it to a nested
	/// node, while TopMeta keeps the meta that was passed in.
	/// </summary>
	private IMetaObject _Layout;

	private string _RecordText = string.Empty;

	private IReadOnlyCollection<object>? _RecordValues;

	/// <summary>
	/// When filled by the IDataObject constructor, entries are unique by RecordIndex.
	/// </summary>
	public List<LogItemRecord> SourceRecords = [];
	
	[XmlElement]
	public int RecordIndex;

	public DatabaseAction DatabaseAction;

	public RecordStatus RecordStatus;

	/// <summary>
	/// One slot per referenced member of the layout, in layout order; a slot stays null when the
	/// object has no referenced value there.
	/// </summary>
	public List<LogItemRecord?> Referenced { get; } = [];

	/// <summary>
	/// One list per child member of the layout, indexed the same way as the layout's Children.
	/// </summary>
	public List<List<LogItemRecord>> Children { get; } = [];

	public MessageItemList Messages { get; set; } = [];

	public LogItemRecord()
	{
	}

	/// <summary>
	/// Pre-sizes Referenced and Children to the layout's counts, so AddDescendents can assign by
	/// position. The field is set directly, so TopMeta is not set here.
	/// </summary>
	public LogItemRecord(IMetaObject layout)
	{
		_Layout = layout;

		RecordValues = new object[layout.Elements.Count];

		for (var i = 0; i < layout.Referenced.Count; i++)
		{
			Referenced.Add(null);
		}

		for (var i = 0; i < layout.Children.Count; i++)
		{
			Children.Add([]);
		}
	}

	public LogItemRecord(IDataObject obj) : this(obj.Meta)
	{
		// Layout is assigned while Path is still unset, so the setter returns before any path
		// resolution and Layout stays obj.Meta.
		Layout = obj.Meta;

		if (obj is CDataObject { Path: { } path })
		{
			Path = path.ToString();
		}
		else
		{
			Path = ObjectPath.CreatePathString(obj);
		}

		RecordValues = GetValueArray(obj);

		AddDescendents(obj);

		if (obj is not RecordObject record) return;

		RecordIndex = record.RecordIndex;
		DatabaseAction = record.DatabaseAction;
		RecordStatus = record.RecordStatus;
		// For a RecordObject, the record's own value array replaces the one read element by
		// element above.
		RecordValues = record.GetValueArray();

		CreateMessages(this, record);

		foreach (var sourceRecord in record.SourceRecords)
		{
			// Source records are skipped when one with the same RecordIndex is already in the
			// list, so duplicates collapse to the first.
			if (!ListContainsRecordIndex(SourceRecords, sourceRecord.RecordIndex))
			{
				SourceRecords.Add(new LogItemRecord(sourceRecord));
			}
		}
	}

	public string Path { get; set; }

	[XmlIgnore]
	public IMetaObject Layout
	{
		get => _Layout;
		set
		{
			_Layout = value;

			TopMeta = value;

			// Without a Path, Layout is the given meta itself. With one, for example after XML has
			// restored Path, Layout becomes the node that the path names inside the given meta.
			if (string.IsNullOrEmpty(Path)) return;

			var fieldPath = new ObjectPath(Path, true);

			fieldPath.Validate(value, value.Name, true);

			var meta = fieldPath.GetMeta(value);

			_Layout = meta;
		}
	}

	[XmlIgnore]
	public IMetaObject TopMeta { get; private set; }

	public string RecordText
	{
		get
		{
			// Text is built from the values only while it is still empty; after that, changes to
			// RecordValues do not reach it.
			if (string.IsNullOrEmpty(_RecordText) && RecordValues != null)
			{
				_RecordText = BuildRecord(RecordValues);
			}

			return _RecordText;
		}

		set => _RecordText = value;
	}
	
	[XmlIgnore]
	public IReadOnlyCollection<object>? RecordValues
	{
		get
		{
			// An empty collection counts as missing, so the values are parsed again from
			// _RecordText.
			if (_RecordValues is null or { Count: 0 })
			{
				_RecordValues = BreakRecord(_RecordText);
			}

			return _RecordValues;
		}

		set => _RecordValues = value;
	}

	public void RemoveWhiteSpaces()
	{
		// Reparses the stored text in the same way as BreakRecord, except that the last argument
		// is false instead of true.
		var recordValues = new ArrayList();

		DelimitedReader.BreakAtDelimiters(recordValues, _RecordText, ",", '"', false);
		RecordValues = recordValues.ToArray();
	}

	public object? this[int index]
	{
		get
		{
			// The bound is the layout's element count, not the number of stored values.
			if (index < 0 || index >= Layout.Elements.Count)
			{
				throw new LogException(string.Format(Localizable.Messages.InvalidFieldIndexP0.Text, index));
			}

			return RecordValues.GetAt(index);
		}
	}

	public object? this[string name]
	{
		get
		{
			var element = Layout.Elements.IndexOf(name);

			if (element < 0)
			{
				throw new LogException(string.Format(Localizable.Messages.InvalidFieldNameP0.Text, name));
			}

			// Unlike the int indexer, this returns null when RecordValues is null.
			return RecordValues?.GetAt(element);
		}
	}

	[XmlIgnore]
	public int ErrorCount
	{
		get
		{
			// Counts errors in this record and, recursively, in its source records; Referenced and
			// Children are not included.
			var count = Messages.Count(m => m.MessageType == LogMessageType.Error);

			count += SourceRecords.Sum(item => item.ErrorCount);

			return count;
		}
	}

	[XmlIgnore]
	public int WarningCount
	{
		get
		{
			// Counts warnings over AllMessages, which also covers Referenced and Children.
			var count = (from message in AllMessages
				where message.MessageType == LogMessageType.Warning
				select message).Count();

			return count;
		}
	}

	[XmlIgnore]
	public bool HasErrors => ErrorCount > 0;

	[XmlIgnore]
	public bool HasWarnings
	{
		get
		{
			// Looks at this record and its direct source records only, without recursion.
			if (Messages.WarningCount > 0)
			{
				return true;
			}

			foreach (var sourceRecord in SourceRecords)
			{
				if (sourceRecord.Messages.WarningCount > 0)
				{
					return true;
				}
			}

			return false;
		}
	}

	[XmlIgnore]
	public IEnumerable<LogMessageInfo> AllMessages
	{
		get
		{
			// Yields messages depth-first: this record's own, then source records, then referenced
			// records, then each child list in order.
			foreach (var valueInfo in Messages)
			{
				yield return valueInfo;
			}

			foreach (var sourceRecord in SourceRecords)
			{
				foreach (var message in sourceRecord.AllMessages)
				{
					yield return message;
				}
			}

			foreach (var childRecord in Referenced)
			{
				if (childRecord == null) continue;

				foreach (var message in childRecord.AllMessages)
				{
					yield return message;
				}
			}

			foreach (var list in Children)
			{
				foreach (var childRecord in list)
				{
					foreach (var message in childRecord.AllMessages)
					{
						yield return message;
					}
				}
			}
		}
	}

	public RecordObject BuildObject(IMetaObject meta)
	{
		return BuildObject(meta, this);
	}

	public static RecordObject BuildObject(IMetaObject itemMeta, LogItemRecord item)
	{
		// Keeps the text after the last '.', for example "Order.Lines" gives "Lines". With no dot,
		// LastIndexOf gives -1, so the whole path is kept.
		var currentPath = new ObjectPath(item.Path[(item.Path.LastIndexOf(".", StringComparison.Ordinal) + 1)..]);

		currentPath.Validate(itemMeta);

		var meta = currentPath.Meta;

		var record = new RecordObject(meta);

		// Values are copied by position for each element of the resolved meta.
		for (var i = 0; i < meta.Elements.Count; i++)
		{
			record.SetValue(i, item.RecordValues.GetAt(i));
		}

		foreach (var messageInfo in item.Messages)
		{
			record.Messages.Add(messageInfo);
		}

		foreach (var list in item.Children)
		{
			foreach (var childRecord in list)
			{
				if (childRecord == null) continue;

				var lastNode = GetLastNode(childRecord.Path);
				var listIndex = meta.GetChildIndex(lastNode);

				// Entries whose last path node is not a child of meta are dropped.
				if (listIndex < 0) continue;

				var childMeta = meta.Children[listIndex];
				var newChildRecord = BuildObject(childMeta, childRecord);

				record.Children[listIndex].Add(newChildRecord);
			}
		}

		// Referenced entries are also found through GetChildIndex and are added to the matching
		// Children list of the new record.
		foreach (var childRecord in item.Referenced)
		{
			if (childRecord == null) continue;

			var lastNode = GetLastNode(childRecord.Path);
			var listIndex = meta.GetChildIndex(lastNode);

			if (listIndex < 0) continue;

			var childMeta = meta.Children[listIndex];

			record.Children[listIndex].Add(BuildObject(childMeta, childRecord));
		}

		return record;
	}

	private static string GetLastNode(string path)
	{
		return new ObjectPath(path).LastNode.Name;
	}

	private static object?[] GetValueArray(IDataObject obj)
	{
		var values = new object?[obj.Meta.Elements.Count];

		for (var i = 0; i < values.Length; i++)
		{
			values[i] = obj.GetValue(i);
		}

		return values;
	}

	/// <summary>
	/// Each child and referenced object becomes its own LogItemRecord through the IDataObject
	/// constructor, so the whole tree is captured recursively.
	/// </summary>
	private void AddDescendents(IDataObject obj)
	{
		for (int i = 0; i < obj.Meta.Children.Count; i++)
		{
			var list = obj.GetChild(i);

			foreach (IDataObject child in list)
			{
				Children[i].Add(new LogItemRecord(child));
			}
		}

		for (int i = 0; i < obj.Meta.Referenced.Count; i++)
		{
			if (!obj.IsReferencedNull(i))
			{
				Referenced[i] = new LogItemRecord(obj.GetReferenced(i));
			}
		}
	}

	private bool ListContainsRecordIndex(List<LogItemRecord> list, int recordIndex)
	{
		foreach (var item in list)
		{
			if (item.RecordIndex == recordIndex)
			{
				return true;
			}
		}

		return false;
	}

	private void CreateMessages(LogItemRecord itemRecord, RecordObject record)
	{
		foreach (var message in record.Messages)
		{
			// Each message is cloned, so later edits on the RecordObject's messages do not reach
			// this record.
			var item = (LogMessageInfo)message.Clone();

			itemRecord.Messages.Add(item);
		}
	}

	/// <summary>
	/// Breaks the string into values that are separated by ","
	/// </summary>
	private object?[] BreakRecord(string? value)
	{
		var recordValues = new ArrayList();

		DelimitedReader.BreakAtDelimiters(recordValues, value, ",", '"', true);
		return recordValues.ToArray();
	}

	/// <summary>
	/// A null item leaves an empty field; for example, 1, null and "x,y" give 1,,"x,y".
	/// </summary>
	private string BuildRecord(IReadOnlyCollection<object?> record)
	{
		var text = string.Empty;
		var first = true;

		foreach (var item in record)
		{
			if (!first)
			{
				text += ",";
			}
			else
			{
				first = false;
			}

			if (item != null)
			{
				text += GetSafeString(item.ToString());
			}
		}

		return text;
	}

	private string? GetSafeString(string? str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return str;
		}

		// Quotes are doubled before the check below, so any value holding a quote or a comma is
		// wrapped; for example, say "hi" gives "say ""hi""".
		str = str.Replace("\"", "\"\"");

		if (str.IndexOf(',') >= 0 || str.IndexOf('\"') >= 0)
		{
			str = $"{'\"'}{str}{'\"'}";
		}

		return str;
	}

	// Returns the index of the closing quote of the quoted string.
	private int GetQuotedStringLength(string value, int startAt, ref string itemValue)
	{
		// Characters marked as quotes inside the string are doubled
		// So when a quote is encountered, check the next character to see if it is a quote.
		// If so, skip it, else, the string has ended.
		// "007"         =>> 007

		var i = 0;

		var stringClosed = false;

		// Starts just after the opening quote. For the value "a""b" with startAt 0, the doubled
		// quote at index 2 appends both quote characters and moves on to index 4, and the quote at
		// index 5 ends the string. The method returns 5, and itemValue gains a""b, with the
		// doubled quote kept.
		i = startAt + 1;

		for (; i < value.Length; i++)
		{
			if (value[i] == '\"')
			{
				itemValue += '\"';

				if (i + 1 < value.Length && value[i + 1] == '\"')
				{
					itemValue += '\"';
					i++;
				}
				else
				{
					stringClosed = true;
					break;
				}
			}
			else
			{
				itemValue += value[i];
			}
		}

		if (!stringClosed)
		{
			throw new LogException(string.Format(Localizable.Messages.UnterminatedQuotedStringFoundStartingAtP0InRecordP1.Text, startAt, value));
		}

		// Removes the closing quote that the loop appended just before it broke out.
		itemValue = itemValue.Remove(itemValue.Length - 1, 1);

		return (i);
	}
}
