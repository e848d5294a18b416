/*
 * Creates data objects over the ContextMetaObjects schemas and fills them from the transfer
 * setting, from the current layout and record, or from a layout field. Each SetValue index matches
 * an element's position in its schema; for example, index 3 of Context is DestinationTable and
 * index 5 of RecordInfo is FieldCount. Elements the inputs do not supply are left unset.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class ContextObjectBuilder
{
	public static CDataObject BuildContext(TransferSetting setting) 
	{
		var contextObj = new CDataObject(ContextMetaObjects.Context);

		// Source and destination are each tested for file and database layouts; UserId and
		// FilePath are not filled here.
		if (setting.Source is FileLayout source)
		{
			contextObj.SetValue(0, source.ReaderOptions.FilePath);
		}

		if (setting.Destination is FileLayout destination)
		{
			contextObj.SetValue(1, destination.WriterOptions.FilePath);
		}

		if (setting.Source is DbLayout sourceDb)
		{
			contextObj.SetValue(2, sourceDb.ReaderOptions.DbInfo.TableName);
		}

		if (setting.Destination is DbLayout destinationDb)
		{
			contextObj.SetValue(3, destinationDb.WriterOptions.DbInfo.TableName);
		}

		return contextObj;
	}


	public static CDataObject BuildRecordInfo(ILayout layout, IDataObject recordObj)
	{
		var recordInfoObj = new CDataObject(ContextMetaObjects.RecordInfo);

		if (layout is FileLayoutBase fileLayout && !string.IsNullOrEmpty(fileLayout.ReaderOptions.FilePath))
		{
			var filePath = fileLayout.ReaderOptions.FilePath;
			recordInfoObj.SetValue(0, FilePath.GetFileName(filePath));
			recordInfoObj.SetValue(1, FilePath.GetDirectoryName(filePath, true));
			recordInfoObj.SetValue(2, filePath);			
		}

		if (recordObj != null)
		{
			recordInfoObj.SetValue(5, recordObj.Meta.Elements.Count);
		}

		// Record index and worksheet are read only from record objects; any other object stops
		// with the file details and field count.
		if (recordObj is not RecordObject)
		{
			return recordInfoObj;
		}

		Record record = (Record)recordObj;

		if (record.Layout is ExcelLayout)
		{
			recordInfoObj.SetValue(3, record.ExcelSheet);
		}

		recordInfoObj.SetValue(4, record.RecordIndex);      

        return recordInfoObj;
	}

	public static CDataObject BuildFieldInfo(Record record, int fieldIndex)
	{
		var fieldInfoObj = new CDataObject(ContextMetaObjects.FieldInfo);
		var field = record.Layout.Fields[fieldIndex];
		
		fieldInfoObj.SetValue(0, field.Name);
		fieldInfoObj.SetValue(1, field.DataType.ToString());
		fieldInfoObj.SetValue(2, field.Length);
		
		return fieldInfoObj;
	}
}
