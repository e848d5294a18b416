using Selmerel.Core;
using System.Data;
using System.Reflection;

namespace Selmerel.Oql
{
    /// <summary>
    /// Provides a base object database persister that applies XML data processing.
    /// This class is used to persist and retrieve objects, supporting XML-based data handling.
    /// It inherits from DbPersister2 and extends it with functionality specifically designed
    /// for objects that require XML data processing during persistence operations.
    /// </summary>
    /// <typeparam name="T">The type of the object being persisted. The object must be a class with a parameterless constructor.</typeparam>
    public class XmlDataAppliedBaseObjectDbPersister<T> : DbPersister2<T> where T : class, new()
    {
        public XmlDataAppliedBaseObjectDbPersister(DatabaseInfo dbInfo, bool addUpdateDtTmToWhere = true)
            : base(dbInfo, addUpdateDtTmToWhere)
        {
        }
        
        /// <summary>
        /// Types without the XML attribute, or rows whose XML column is null, load from the plain
        /// columns. Otherwise the object is rebuilt from the XML in that column, and the row's
        /// columns (the key, the tenant placeholder, ...) are applied over it.
        /// </summary>
        protected override T GetObject(IDataReader reader, Type type, List<PropertyInfo> columnInfos)
        {
            var obj = GetObjectFromXml(reader, type, columnInfos);
            foreach (var column in columnInfos)
                SetValue(obj, reader, column);
            return obj;
        }

        private T GetObjectFromXml(IDataReader reader, Type type, List<PropertyInfo> columnInfos)
        {
            //Check if the object have PersistableColumnOwnObjectXmlAttribute ->  if this class does not have this attribute, then just load the regular object
            var persistableColumnOwnObjectXmlAttribute = type.GetCustomAttributes(typeof(PersistableColumnOwnObjectXmlAttribute), true)
                                                             .FirstOrDefault() as PersistableColumnOwnObjectXmlAttribute;

            if (persistableColumnOwnObjectXmlAttribute == null)
            {
                return base.GetObject(reader, type, columnInfos);
            }

            var xmlData = reader[persistableColumnOwnObjectXmlAttribute.ColumnName];
            if (xmlData == DBNull.Value)
            {
                // Handle null XML data
                return base.GetObject(reader, type, columnInfos);
            }

            string xmlString = xmlData.ToString();


            // Without the full-serialized marker the XML is read directly as the concrete type.
            var persistableColumnHasFullSerializedData = type.GetCustomAttributes(typeof(PersistableColumnHasFullSerializedData), true).Any();
            if (persistableColumnHasFullSerializedData == false)
            {
                return (T)XmlConverter.XmlToClassObject(xmlString, type);
            }

            // Handling inheritance to return the type T
            var parentType = GetFirstNonAbstractParent(type);

            if (parentType is null || parentType == typeof(object))
            {
                return (T)XmlConverter.XmlToClassObject(xmlString, type);
            }

            var parentObject = XmlConverter.XmlToClassObject(xmlString, parentType);
            return CastToChild<object>(parentObject);
        }

        /// <summary>
        /// Skips abstract ancestors; returns null only when the chain runs out, which cannot happen
        /// for a class since object is not abstract.
        /// </summary>
        private static Type GetFirstNonAbstractParent(Type childType)
        {
            var parentType = childType.BaseType;

            while (parentType != null && parentType.IsAbstract)
            {
                parentType = parentType.BaseType;
            }

            return parentType;
        }

        /// <summary>
        /// Copies the readable and writable public properties of the parent onto a new T. This
        /// throws when T lacks one of the parent's properties, and properties only on T keep their
        /// default values.
        /// </summary>
        private static T CastToChild<TParent>(TParent parent) where TParent : class, new()
        {
            T child = new T();

            var properties = parent.GetType().GetProperties();
            foreach (var property in properties)
            {
                if (property != null && property.CanRead && property.CanWrite)
                {
                    property.SetValue(child, property.GetValue(parent, null), null);
                }
            }

            return child;
        }
    }
}
