/*
 * Builds unique parent and child aliases for relationships in a data model, and defines a meta
 * model whose object, query and lookup lists are filled on demand by raising handler callbacks.
 * DataModelHelper checks each candidate alias against existing relationship parent aliases and
 * table names, adding suffixes until the candidate is free. CPMetaLookupList's indexer asks its
 * owning model to load a missing lookup object and then searches again. CPMetaModel keeps a shared
 * instance, derives its providers from the database info it is given, and raises all three
 * load-all callbacks before serializing itself to XML.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Security.Claims;
using System.Runtime.InteropServices;

using Selmerel.Core.Database;
using Selmerel.DataContracts;

using Humanizer;


#nullable disable
namespace Selmerel.Core
{
    public static class DataModelHelper
    {
        /// <summary>
        /// Singularizes the parent name, then keeps suffixing while the candidate is already a
        /// relationship's parent alias, equals the parent name ignoring case, or names a table.
        /// Example: parent "Orders" with one field whose ChildElementName is "CustomerId", and a
        /// table named "Order", gives "Order_CustomerId". With no relationship fields, the bare
        /// singular alias is returned even if it collides.
        /// </summary>
        public static string GetParentAlias(IDbDataModel model, string parent, List<IDbRelationshipField> relFields)
        {
            var alias = parent.Singularize(false);
            string nameTieBreaker = null;

            // && binds tighter than ||, so the Count > 0 guard applies only to the relationship
            // check, not to the parent-name or table checks.
            while (model.Relationships.Count > 0
                   && model.Relationships.Cast<IDbRelationship>().Any(o => o.ParentAlias == alias + nameTieBreaker)
                   || string.Equals(alias + nameTieBreaker, parent, StringComparison.InvariantCultureIgnoreCase) || MatchesAnyTable(model, alias + nameTieBreaker))
            {
                // The suffix is rebuilt from all child element names each pass, so it is the same
                // on every iteration; only AppendUniqueSuffix can make it differ.
                nameTieBreaker = relFields.Count > 0 ? "_" + string.Join("_", relFields.Select(s => s.ChildElementName)) : null;
                if (nameTieBreaker == null) break; //there's no point in continuing to execute the loop
                if (model.Relationships.Cast<IDbRelationship>().Any(o => o.ParentAlias == alias + nameTieBreaker))
                    nameTieBreaker = AppendUniqueSuffix(model, alias, nameTieBreaker);
            }
            return alias + nameTieBreaker;
        }

        private static bool MatchesAnyTable(IDbDataModel model, string alias)
        {
            return model.MetaObjects.Cast<IDbMetaObject>().Any(obj => string.Equals(obj.Name, alias, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Tries alias+field, then alias+field+"1", "2" and so on; a null int? concatenates as an
        /// empty string. If "Order_CustomerId" and "Order_CustomerId1" are taken, this returns
        /// "_CustomerId2". Only the field part is returned, so the caller prepends the alias
        /// itself.
        /// </summary>
        public static string AppendUniqueSuffix(IDbDataModel model, string alias, string field)
        {
            int? nameTieBreaker = null;
            while (model.Relationships.Cast<IDbRelationship>().Any(o => o.ParentAlias == alias + field + nameTieBreaker))
            {
                nameTieBreaker = (nameTieBreaker ?? 0) + 1;
            }

            return field + nameTieBreaker;
        }

        /// <summary>
        /// Pluralizes the child name. A numeric suffix is added only when parent and child are
        /// equal (case-sensitive) and the plural still equals the child ignoring case; then the
        /// first free form is alias+"1".
        /// </summary>
        public static string GetChildAlias(string parent, string child)
        {
            var alias = child.Pluralize(false);

            if (parent != child) return alias;

            int? nameTieBreaker = null;
            while (string.Equals(alias + nameTieBreaker, child, StringComparison.InvariantCultureIgnoreCase))
            {
                nameTieBreaker = (nameTieBreaker ?? 0) + 1;
            }

            return alias + nameTieBreaker;
        }
    }

    [Serializable]
    public class CPMetaLookupObject : CPMetaQueryObject
    {
    }


    [Serializable]
    public class CPMetaLookupList : CPMetaQueryList
    {
        /// <summary>
        /// Checks the list once without locking, again under a lock on the list, then asks the
        /// model to load the object and searches a third time. Returns null if the model is unset
        /// or no handler added the object.
        /// </summary>
        public override CPMetaQueryObject this[string name]
        {
            get
            {
                int index = IndexOf(name);
                if (index >= 0)
                    return this[index];

                lock (this)
                {
                    index = IndexOf(name);
                    if (index >= 0)
                        return this[index];

                    // The LoadMetaLookupObject handler is expected to add the object to this list;
                    // the lock is still held while it runs.
                    MetaModel?.NotifyLoadMetaLookupObject(name);

                    //look the object up again after it has actually been loaded
                    index = IndexOf(name);
                    if (index >= 0)
                        return this[index];

                    return null;
                }
            }
        }
    }

    [Serializable]
    public class CPMetaModelEventArgs : EventArgs
    {
        public string Name;

        public CPMetaModelEventArgs()
        {
        }

        public CPMetaModelEventArgs(string name)
        {
            Name = name;
        }
    }

    [Serializable]
    [DebuggerDisplay("{ModelName}")]
    public class CPMetaModel : DataModel
    {
        /// <summary>
        /// Created eagerly, so the null check in Instance only comes into play after
        /// SetInstance(null).
        /// </summary>
        private static CPMetaModel _MetaModel = new CPMetaModel();

        public const string SystemModelName = "<System Model>";

        private DataModelContext _Context;
        [XmlAttribute]
        public string Description;
        private DatabaseInfo _DbInfo;
        private DatabaseInfo _MetaDbInfo;
        [XmlAttribute]
        public int ID;

        [XmlIgnore]
        public LoadMetaItemHandler LoadAllMetaLookupObjects;

        [XmlIgnore]
        public LoadMetaItemHandler LoadAllMetaObjects;

        [XmlIgnore]
        public LoadMetaItemHandler LoadAllMetaQueryObjects;

        [XmlIgnore]
        public LoadMetaItemHandler LoadMetaLookupObject;

        [XmlIgnore]
        public LoadMetaItemHandler LoadMetaObject;

        [XmlIgnore]
        public LoadMetaItemHandler LoadMetaQueryObject;

        [XmlAttribute]
        public string ModelName;
        public CPUDTList UDTs { get; set; } = new CPUDTList();

        /// <summary>
        /// Each list gets a back-reference to this model so its indexer can raise the model's load
        /// callbacks.
        /// </summary>
        public CPMetaModel()
        {
            lock (this)
            {
                _MetaObjects = new CPMetaObjectList { MetaModel = this };
                QueryObjects = new CPMetaQueryList { MetaModel = this };
                LookupObjects = new CPMetaLookupList { MetaModel = this };
            }
        }
        [XmlIgnore]
        public CPInitInfo InitInfo { get; set; }


        public override DatabaseInfo DbInfo
        {
            get
            {
                return _DbInfo;
            }
            set
            {
                _DbInfo = value;
                // A null or unset value is stored but leaves the previous DataProvider in place.
                if (value != null && !_DbInfo.IsNotSet)
                {
                    DataProvider = value.GetProvider();
                }
            }
        }


        public DatabaseInfo MetaDbInfo
        {
            get
            {
                return _MetaDbInfo;
            }
            set
            {
                _MetaDbInfo = value;
                MetaProvider = value.GetProvider();
            }
        }

        [XmlIgnore]
        public static CPMetaModel Instance
        {
            get
            {
                if (_MetaModel == null)
                {
                    lock (typeof(CPMetaModel))
                    {
                        if (_MetaModel == null)
                            _MetaModel = new CPMetaModel();
                    }
                }
                return _MetaModel;
            }
        }

        /// <summary>
        /// Built on first access from the DataProvider current at that moment, so DataProvider must
        /// be set first; later DbInfo changes do not update an existing context.
        /// </summary>
        public DataModelContext Context => _Context ?? (_Context = new DataModelContext { Model = this, DataProviderType = DataProvider.ProviderType });

        public CPMetaLookupList LookupObjects { get; }
        public CPMetaQueryList QueryObjects { get; set; }

        public override string Name => SystemModelName;

        public IDbConnection CreateConnection()
        {
            return DataProvider.CreateConnection(DbInfo);
        }

        /// <summary>
        /// A failure to open the file is rethrown as CPFileOpenException. The three load-all
        /// callbacks run before serializing so that lazily loaded items are included in the XML.
        /// </summary>
        public void SerializeModel(string filePath)
        {
            StreamWriter sw;
            try
            {
                sw = new StreamWriter(filePath);
            }
            catch (Exception exc)
            {
                throw new CPFileOpenException(exc.Message, exc);
            }

            var xmlSerializer = new XmlSerializer(GetType());
            LoadMetaObjects();
            LoadMetaQueryObjects();
            LoadMetaLookupObjects();

            xmlSerializer.Serialize(sw, this);
            sw.Close();
        }

        /// <summary>
        /// Replaces the shared instance without taking the lock used by Instance.
        /// </summary>
        public static void SetInstance(CPMetaModel model)
        {
            _MetaModel = model;
        }

        private void NotifyLoadAllMetaObjects()
        {
            LoadAllMetaObjects?.Invoke(this, new CPMetaModelEventArgs());
        }

        private void NotifyLoadAllMetaQueryObjects()
        {
            LoadAllMetaQueryObjects?.Invoke(this, new CPMetaModelEventArgs());
        }

        private void NotifyLoadAllMetaLookupObjects()
        {
            LoadAllMetaLookupObjects?.Invoke(this, new CPMetaModelEventArgs());
        }

        internal void NotifyLoadMetaObject(string objectName)
        {
            LoadMetaObject?.Invoke(this, new CPMetaModelEventArgs(objectName));
        }

        public void LoadMetaObjects()
        {
            NotifyLoadAllMetaObjects();
        }

        public void LoadMetaQueryObjects()
        {
            NotifyLoadAllMetaQueryObjects();
        }

        public void LoadMetaLookupObjects()
        {
            NotifyLoadAllMetaLookupObjects();
        }

        /// <summary>
        /// Raises the same three load-all callbacks, in the same order, as SerializeModel.
        /// </summary>
        public void LoadCompleteModel()
        {
            LoadMetaObjects();
            LoadMetaQueryObjects();
            LoadMetaLookupObjects();
        }

        /// <summary>
        /// Called from CPMetaLookupList's indexer while that list is locked.
        /// </summary>
        internal void NotifyLoadMetaLookupObject(string objectName)
        {
            LoadMetaLookupObject?.Invoke(this, new CPMetaModelEventArgs(objectName));
        }

        internal void NotifyLoadMetaQueryObject(string objectName)
        {
            LoadMetaQueryObject?.Invoke(this, new CPMetaModelEventArgs(objectName));
        }

        [XmlIgnore]
        public IDbProvider DataProvider { get; private set; }

        [XmlIgnore]
        public IDbProvider MetaProvider { get; private set; }
    }
}
