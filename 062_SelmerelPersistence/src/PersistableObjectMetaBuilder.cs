/*
 * Builds CPMetaObject descriptions of tables. It produces either a standard layout of Id, Name,
 * Description, optional XmlData and audit columns, or one element per PersistableColumnAttribute
 * on a type's public properties. Elements are made by the static BuildElement overloads, which
 * look up the UDT in the shared static model, so a builder must be constructed before any static
 * builder method runs.
 */
using System.Reflection;
using Selmerel.Core;

namespace Selmerel.Persistence;

public class PersistableObjectMetaBuilder
{
    /// <summary>
    /// Shared by all instances. The first constructor call that finds it null sets it, and later
    /// models are ignored.
    /// </summary>
    public static CPMetaModel _Model;

    public PersistableObjectMetaBuilder(CPMetaModel model)
    {
        if (_Model == null)
            _Model = model;
    }

    public CPMetaObject BuildBaseMeta(string objectName, string tableName = null, bool addXmlData = true)
    {
        var meta = new CPMetaObject { Name = objectName, TableName = tableName ?? objectName };
        // Id's sequence is named from the object name, not from the table name.
        meta.Elements.Add(BuildId(meta.Name));
        meta.Elements.Add(BuildName());
        meta.Elements.Add(BuildDescription());
        if (addXmlData)
            meta.Elements.Add(BuildXmlData());
        meta.Elements.Add(BuildCreatedBy());
        meta.Elements.Add(BuildUpdateBy());
        meta.Elements.Add(BuildCreatedDate());
        meta.Elements.Add(BuildLastUpdatedDate());
        return meta;
    }

    public CPMetaObject BuildMetaObject(Type type)
    {
        var meta = new CPMetaObject { Name = type.Name, TableName = type.Name };

        foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            AddProperty(meta, p);

        return meta;
    }

    #region AddColumn
    private void AddProperty(CPMetaObject meta, PropertyInfo propInfo)
    {
        var attributes = (PersistableColumnAttribute[])propInfo.GetCustomAttributes(typeof(PersistableColumnAttribute), true);

        foreach (var att in attributes)
        {
            // The element takes the property's name and the data type derived from the .NET type;
            // the attribute contributes only its length here.
            var dataType = propInfo.PropertyType.GetDataTypeForNetType();

            var customLength = att.Length; // store the custom length if any
            var metaElement = AddElement(meta, propInfo.Name, dataType);

            if (customLength != 0)
                metaElement.Length = customLength;
        }
    }
    #endregion

    #region BuildFunctions
    CPMetaElement BuildXmlData()
    {
        return BuildElement("XmlData", DataType.String);
    }

    CPMetaElement BuildCreatedDate()
    {
        var element = BuildElement("CreateDtTm", DataType.Date);
        element.IsCreateDate = true;
        return element;
    }

    CPMetaElement BuildLastUpdatedDate()
    {
        var element = BuildElement("UpdateDtTm", DataType.Date);
        element.IsLastUpdateDate = true;
        return element;
    }

    CPMetaElement BuildCreatedBy()
    {
        return BuildElement("CreatedBy", DataType.String, 50);
    }

    CPMetaElement BuildUpdateBy()
    {
        return BuildElement("UpdatedBy", DataType.String, 50);
    }

    public static CPMetaElement BuildId(string tableName)
    {
        // Id is built not nullable, as the primary key and as system generated.
        var element = BuildElement("Id", DataType.Integer, false);
        // For example, a table name of Order gives the sequence Order_Id_seq.
        element.SequenceObjectName = tableName + "_" + element.Name + "_seq";
        element.IsPrimaryKey = true;
        element.IsSystemGenerated = true;
        return element;
    }

    CPMetaElement BuildName()
    {
        return BuildElement("Name", DataType.String, 512);
    }

    CPMetaElement BuildDescription()
    {
        return BuildElement("Description", DataType.String, 256);
    }

    public CPMetaElement BuildElement(string name, DataType dataType, int length)
    {
        return BuildElement(name, dataType, length, true);
    }

    public static CPMetaElement BuildElement(string name, DataType dataType, int length, bool allowsNull)
    {
        var e = BuildElement(name, dataType, allowsNull);
        e.Length = length;

        // Strings longer than 512 switch to the text UDT; Name, at a length of 512, keeps the
        // string UDT, while a length of 513 would not.
        if (length > 512 &&
            dataType == DataType.String)
            e.UDT = _Model.UDTs["text"];

        return e;
    }

    public static CPMetaElement AddElement(CPMetaObject meta, string name, DataType dataType)
    {
        var e = BuildElement(name, dataType);
        meta.Elements.Add(e);
        return e;
    }

    public static CPMetaElement BuildElement(string name, DataType dataType)
    {
        return BuildElement(name, dataType, true);
    }

    public static CPMetaElement BuildElement(string name, DataType dataType, bool allowsNull)
    {
        // The column name equals the element name, and updates are allowed by default.
        return new CPMetaElement
        {
            Name = name,
            ColumnName = name,
            DataType = dataType,
            UDT = _Model.UDTs[dataType],
            AllowsNull = allowsNull,
            IsUpdateAllowed = true
        };
    }
    #endregion
}
