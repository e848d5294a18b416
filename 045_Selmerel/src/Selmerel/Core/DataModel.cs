/*
 * Holds a model's meta objects and relationships and exposes the same two lists through the
 * IDataModel and IDbDataModel views. Table descriptions are derived from those meta objects on
 * demand, and table schemas are built with the model's DbInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Selmerel.Core
{
	[Serializable]
	public class DataModel : IDbDataModel
	{
		public CPMetaObjectList MetaObjects => _MetaObjects;

		[XmlIgnore]
		public string BaseObject { get; set; }

		public string SourceObject { get; set; }

		public CPRelationshipList Relationships { get => _Relationships; set => _Relationships= value; }

		private const string DataModelString = "Data Model";
		/// <summary>
		/// Protected so derived models can fill or replace the lists that every accessor here
		/// reads.
		/// </summary>
		protected CPMetaObjectList _MetaObjects = new();
        protected CPRelationshipList _Relationships = new();

		public void SetObjectReferences(CPMetaObject meta) 
		{
			CPMetaModelLoader.SetObjectReferences(this, meta);
		}

		public virtual DatabaseInfo DbInfo { get; set; }

        IRelationshipList IDataModel.Relationships => _Relationships;
        IMetaObjectList IDataModel.MetaObjects => _MetaObjects;

        /// <summary>
        /// Derived models override this; otherwise every instance reports the same fixed name.
        /// </summary>
        public virtual string Name => DataModelString;

        IDbMetaObjectList IDbDataModel.MetaObjects => MetaObjects;

        /// <summary>
        /// The meta objects are linked into their tree when loaded, so the named object is the root.
        /// </summary>
        public IMetaObject GetMetaObjectTree(string baseObject) => MetaObjects[baseObject];

        /// <summary>
        /// A fresh TableInfo is built for each meta object every time this is enumerated, so
        /// nothing is cached.
        /// </summary>
        public IEnumerable<TableInfo> TableInfos =>
            MetaObjects.Cast<CPMetaObject>().Select(item => new TableInfo(item.TableName, item.TableSchema));

        public Table GetTable(string entityName)
        {
            var mo = MetaObjects[entityName];
            // The schema lookup receives the current DbInfo, so set DbInfo before calling this.
            return mo.GetTableSchema(DbInfo, new TableInfo(mo.TableName, mo.TableSchema));
        }
    }
}
