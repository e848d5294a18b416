/*
 * Defines, once in the static constructor, the three schemas used for transfer metadata objects:
 * Context (source and destination files and tables, user, path), RecordInfo (file parts,
 * worksheet, record position, field count) and FieldInfo (name, type, length).
 * ContextObjectBuilder fills objects of these schemas by element position, so the order of the
 * AddElement calls here is the index contract.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class ContextMetaObjects
{
    static ContextMetaObjects() {
        Context = BuildContext();
        RecordInfo = BuildRecordInfo();
        FieldInfo = BuildFieldInfo();
    }

    public static MetaObject Context { get; }

    public static MetaObject RecordInfo { get; }

    public static MetaObject FieldInfo { get; }

    private static MetaObject BuildContext() 
	{
		var meta = new MetaObject { Name = "Context" };            

		AddElement(meta, "SourceFile", DataType.String);
		AddElement(meta, "DestinationFile", DataType.String);
		AddElement(meta, "SourceTable", DataType.String);
		AddElement(meta, "DestinationTable", DataType.String);
		AddElement(meta, "UserId", DataType.String);
		AddElement(meta, "FilePath", DataType.String);

		return meta;
		

	}

	/// <summary>
	/// Appends in call order, so each element's position is the index that writers pass to
	/// SetValue.
	/// </summary>
	private static void AddElement(MetaObject meta, string name, DataType dataType)
	{
		meta.Elements.Add(new MetaElement(name, dataType));
	}

	private static MetaObject BuildRecordInfo()
    {
		var meta = new MetaObject { Name = "RecordInfo" };
		AddElement(meta, "SourceFileName", DataType.String);
		AddElement(meta, "SourceFileDirectory", DataType.String);
		AddElement(meta, "SourceFilePath", DataType.String);
		AddElement(meta, "ExcelWorksheet", DataType.String);
		AddElement(meta, "RecordIndex", DataType.Integer);
		AddElement(meta, "FieldCount", DataType.Integer);
		return meta;
    }

	private static MetaObject BuildFieldInfo()
    {
		var meta = new MetaObject { Name = "FieldInfo" };
		AddElement(meta, "Name", DataType.String);
		AddElement(meta, "DataType", DataType.String);
		AddElement(meta, "Length", DataType.Integer);
		return meta;
    }
}
