/*
 * Builds the MetaObject that describes which parameters an item data object exposes. Build first
 * adds the dynamic parameters of a dataflow dataprep item. It then turns each qualifying property
 * into either a flat element or a referenced sub-object, and finally adds the item's own dynamic
 * parameters. Every property-based element or referenced object keeps its PropertyInfo in Tag, and
 * ItemDataParameterResolver reads that Tag to map resolved values back onto the properties.
 */
using System;
using System.Linq;
using System.Reflection;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	public class ItemDataParameterMetaBuilder : ItemDataParameterProcessor
	{
		/// <summary>
		/// A property qualifies only if it carries ParameterizeAttribute (inherited attributes
		/// count) and has both a getter and a setter.
		/// </summary>
		private Func<PropertyInfo, bool> Filter { get; }

		public ItemDataParameterMetaBuilder(IHasResolvableParameters itemData) : base(itemData)
		{
			Filter = item =>
				item.HasAttribute(typeof(ParameterizeAttribute), true)
				&& item.SetMethod != null
				&& item.GetMethod != null;
		}

		public MetaObject Build()
		{
			var meta = new MetaObject(ItemData.Name);

			// Dataprep dynamic parameters are added before any property elements. The initializer
			// replaces the String type given to the constructor with the parameter's own DataType.
			if (ItemData is DataflowItemDataDataprep dataflowItemDataDataprep)
			{
				foreach (var dynamicParameter in dataflowItemDataDataprep.DynamicParameters)
				{
					var paramElement =
						new MetaElement(dynamicParameter.Name, DataType.String)
						{
							DataType = dynamicParameter.DataType
						};

					meta.Elements.Add(paramElement);
				}
			}

			foreach (var pair in GetProperties(Filter))
			{
				var prop = pair.prop;
				var exportInfo = pair.attr;
				// The attribute's ParameterLabel is preferred as the element name, with the
				// property name as the fallback.
				var name = exportInfo?.ParameterLabel ?? prop.Name;

				// Single-value types become one element each. Anything else goes to AddReferenced,
				// which silently ignores any type it does not list.
				if (prop.PropertyType.IsSingleValue())
					AddElement(meta, prop, name);
				else
					AddReferenced(ItemData, meta, prop, name);
			}

			if (ItemData is not ISupportsDynamicParameters withDynamicParameters)
				return meta;

			if (withDynamicParameters.DynamicParameters != null)
				foreach (var dynamicParameter in withDynamicParameters.DynamicParameters)
				{
					// A dynamic parameter is skipped when an element of the same name already
					// exists, so property and dataprep elements win on a name clash. Its current
					// value string is stored with the element it adds.
					if (!meta.Elements.Contains(dynamicParameter.Name))
					{
						var paramElement = new ParameterMetaElement(dynamicParameter.Name, dynamicParameter.DataType)
						{ Direction = dynamicParameter.Direction };

						meta.AddElement(paramElement, dynamicParameter.CurrentValueStr);
					}
				}

			return meta;
		}

		private void AddElement(MetaObject meta, PropertyInfo prop, string name)
		{
			var element = new MetaElement(name, DataType.String)
			{
				DataType = prop.PropertyType.GetDataTypeForNetType(),
				Tag = prop
			};

			meta.Elements.Add(element);
		}

		/// <summary>
		/// Returns true if there is a shared database connection on the <see cref="ItemData"/>
		/// </summary>
		public bool HasSharedConnection()
		{
			if (ItemData is not IContainsReferenceToAction withSharedConnection)
				return false;

			return withSharedConnection.SharingConnection;
		}

		private void AddReferenced(IFlowItemData itemData, MetaObject meta, PropertyInfo prop, string name)
		{
			if (prop.PropertyType == typeof(DatabaseInfo))
			{
				// Do not add the parameters if it is a case of shared database.
				// IDE will uses the base parameters of the ShareConnectionAction
				if (HasSharedConnection())
					return;

				var conn = (DatabaseInfo)prop.GetValue(itemData);
				// A null connection adds no referenced object, so it has no parameters to resolve.
				if (conn == null)
					return;

				var connMeta = conn.BuildParameterInfoMetaObject(name);

				connMeta.Tag = prop;
				meta.Referenced.Add(connMeta);
			}
			else if (prop.PropertyType == typeof(WebConnectInfo))
			{
				// Unlike the database and FTP cases, this meta is built from the name alone, so it
				// is added even when the property value is null.
				var form = WebConnectInfo.BuildWebConnectInfoParameterMetaObject(name);
				form.Tag = prop;
				meta.Referenced.Add(form);
			}
			else if (prop.PropertyType == typeof(FtpConnectInfo))
			{
				var ftpConnectInfo = (FtpConnectInfo)prop.GetValue(ItemData);
				if (ftpConnectInfo == null)
					return;
				var form = ftpConnectInfo.BuildFtpConnectInfoParameterMetaObject(name);
				form.Tag = prop;
				meta.Referenced.Add(form);
			}
			else if (prop.PropertyType == typeof(FilePath))
			{
				// A FilePath is exposed as one flat string element in Elements, not as a
				// referenced object.
				var element = new MetaElement(name, DataType.String)
				{
					Tag = prop
				};

				meta.Elements.Add(element);
			}
			else if (prop.PropertyType == typeof(TableInfo))
			{
				// Like WebConnectInfo, the table meta is built statically and does not depend on
				// the current value.
				var tableInfo = TableInfo.BuildTableInfoParamMetaObject(name);
				tableInfo.Tag = prop;
				meta.Referenced.Add(tableInfo);
			}
			else if (prop.PropertyType == typeof(RestApiConnectInfo))
			{
				var restApiInfo = (RestApiConnectInfo)prop.GetValue(ItemData);
				if (restApiInfo == null)
					return;
				var form = restApiInfo.BuildRestApiConnectInfoParameterMetaObject(name);
				form.Tag = prop;
				meta.Referenced.Add(form);
			}
		}
	}
}
