/*
 * Holds the state of one server-side read: the query text, metadata stored as XML, the reader or
 * enumerator, the position and the end flag.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class AtlReaderMetadata
{
	public AtlReaderMetadata()
	{

	}

	public AtlReaderMetadata(MetaObject meta)
	{
		SetMeta(meta);
	}

	public string MetaXml { get; set; }

	public void SetMeta(MetaObject meta)
	{
		MetaXml = XmlConverter.ClassObjectToXml(meta);
	}

	/// <summary>
	/// Returns null when MetaXml is null, empty or whitespace; otherwise it deserializes a new
	/// MetaObject.
	/// </summary>
	public MetaObject GetMeta()
	{
		if (!string.IsNullOrWhiteSpace(MetaXml))
		{
			return XmlConverter.XmlToClassObject<MetaObject>(MetaXml);
		}

		return null;
	}
}

public class AtlServerReaderInfo
{
	public string? QueryText { get; set; }
	public AtlReaderMetadata? Meta { get; set; }
	public IRecordReader? DataReader { get; set; }

	public int NextItemIndex { get; set; } = 0;

	public IEnumerator<IDataObject>? Enumerator { get; set; }

	public bool IsEof { get; set; }
	public ErrorInfo ErrorInfo { get; set; }

}
