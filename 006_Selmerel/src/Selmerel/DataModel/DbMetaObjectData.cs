/*
 * Holds the table-level data of a meta object: table name and schema, whether it is a view, its
 * elements, and a lazily counted number of primary key elements. The copy constructor takes the
 * table name from the source's name, takes the schema only when the source is an IDbMetaObject,
 * and wraps each source element in a DbMetaElement.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;


namespace Selmerel.DataModel
{
	[Serializable]
	public class DbMetaObjectData : NamedBase, IEmbeddedMember
	{
		private string _TableName;
		private DbMetaElementList _Elements = new DbMetaElementList();
		/// <summary>
		/// -1 means the primary keys have not been counted yet.
		/// </summary>
		private int _PrimaryKeyCount = -1;


		public DbMetaObjectData()
		{ }


		public DbMetaObjectData(IMetaObject meta)
		{
			TableName = meta.Name;
			IDbMetaObject dbMeta = meta as IDbMetaObject;
			if (dbMeta != null)
				TableSchema = dbMeta.TableSchema;

			foreach (IMetaElement element in meta.Elements)
				AddElement(element);
		}


		[XmlAttribute] public string TableName
		{
			// Falls back to Name when no table name is set or it is empty.
			get => !String.IsNullOrEmpty(_TableName)
				? _TableName
				: Name;
			set => _TableName = value;
		}


		public bool IsPrimitiveValueCollection { get; set; }
		public bool IsEmbeddedMember { get; set; }

		[XmlAttribute]
		public string TableSchema { get; set; }

		[XmlAttribute]
		public bool IsView { get; set; }


		[XmlIgnore]
		public int PrimaryKeyCount
		{
			get
			{
				if (_PrimaryKeyCount == -1)
					SetPrimaryKeyCount();

				return _PrimaryKeyCount;
			}
		}


		[XmlIgnore]
		public DbMetaElementList Elements
		{
			get => _Elements;
			set => _Elements = value;
		}


		private void AddElement(IMetaElement element)
		{
			DbMetaElement meta = new DbMetaElement(element);
			Elements.Add(meta);
		}


		private void SetPrimaryKeyCount()
		{
			lock (this)
			{
				// The value is checked again under the lock, so when several threads race only the
				// first one counts the primary keys.
				if (_PrimaryKeyCount == -1)
				{
					var count = Elements.
						Cast<IDbMetaElement>().
						Count(element => element.IsPrimaryKey);

					_PrimaryKeyCount = count;
				}
			}
		}
	}
}
