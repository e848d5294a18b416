/*
 * Turns an XSD schema into metadata objects for Dynamics GP document types; the schema is either
 * the one embedded in the assembly or a file chosen by the step. Each parsed schema is cached in a
 * process-wide dictionary, keyed case-insensitively by the embedded resource name or the file's
 * UNC path. Every public method goes through GetSchema, which first checks the cache and otherwise
 * parses under a lock before adding. GetDisplayMeta wraps the outbound meta once more. DynGpSchema
 * builds from the eConnectType root and keeps only the built types that appear among the root's
 * children.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DynamicsGp
{
	public static class DynGpManager
	{
		public const string MainTypeName = "eConnectType";
		public const string DefaultSchemaPath = "Selmerel.DataTransfer.DynamicsGp.eConnect.xsd";
		private static readonly ConcurrentDictionary<string, DynGpSchema> _SchemaCache = new(Selmerel.Core.JaldaLinContext.Comparers.CaseInsensitiveComparer);
		private static readonly object _Locker = new();

		#region Public Methods

		public static IEnumerable<string> GetDocuments(DataflowItemDataDynGp itemData)
		{
			var schema = GetSchema(itemData);
			return schema.MetaObjects.Select(item => item.Name);
		}

		public static System.Xml.Schema.XmlSchema GetSchema(string document, DataflowItemDataDynGp itemData)
		{
			var schema = GetSchema(itemData);
			return schema.Schema;
		}

		public static IMetaObject GetInboundMeta(DataflowItemDataDynGp itemData)
		{
			// Transaction actions take their inbound shape from the input record layout instead of
			// the schema, so InputRecordLayout must be set for them.
			if (itemData.Action is DynGpAction.CreateTransaction or DynGpAction.RemoveTransaction)
				return itemData.InputRecordLayout.Meta;
			
			var schema = GetSchema(itemData);
			// Looks up the selected document by name among the root's child types, so Document
			// must name one of them.
			var outboundMeta = schema.MetaObjects[itemData.Document];
			var inboundMeta = new WrapperMetaObject(itemData.Name, outboundMeta);
			
			return inboundMeta;
		}

		public static IMetaObject GetOutboundMeta(DataflowItemDataDynGp itemData)
		{
			var schema = GetSchema(itemData);
			var meta = schema.MetaObjects[itemData.Document];
			var outboundMeta = new WrapperMetaObject(itemData.Name, meta);
			return outboundMeta;
		}

		public static IMetaObject GetDisplayMeta(DataflowItemDataDynGp itemData)
		{
			var outboundMeta = GetOutboundMeta(itemData);
			var meta = new WrapperMetaObject(itemData.Name, outboundMeta);
			return meta;
		}

		#endregion

		#region Private Methods

		private static Stream GetSchemaStream(DataflowItemDataDynGp itemData)
		{
			if (itemData.SchemaUsage == DynGpSchemaUsage.Default)
				return Assembly.GetExecutingAssembly().GetManifestResourceStream(DefaultSchemaPath);

			return CPFileStream.CreateRead(itemData.SchemaFilePath.UncPath);
		}

		private static DynGpSchema GetSchema(DataflowItemDataDynGp itemData)
		{
			DynGpSchema schema;

			if( itemData.SchemaUsage == DynGpSchemaUsage.Default)
			{
				if( _SchemaCache.TryGetValue(DefaultSchemaPath, out schema) )
					return schema;
			}
			else if( _SchemaCache.TryGetValue(itemData.SchemaFilePath.UncPath, out schema) )
				return schema;

			lock(_Locker)
			{
				using var schemaStream = GetSchemaStream(itemData);
				schema = new(schemaStream);
				// TryAdd keeps an entry already stored under the same key, while this call still
				// returns the schema it just parsed.
				_SchemaCache.TryAdd(itemData.SchemaUsage == DynGpSchemaUsage.Default ? DefaultSchemaPath : itemData.SchemaFilePath.UncPath, schema);
				return schema;
			}
		}

		#endregion
	}

	public class DynGpSchema
	{
		public readonly NamedObjectList<XmlMetaObject> MetaObjects = new();

		public DynGpSchema(Stream schemaStream)
		{
			var builder = new XmlMetaObjectBuilder(new XmlPolymorphicTypeList()) { AddInnerXmlNode = false };
			var qname = new System.Xml.XmlQualifiedName("eConnectType");
			RootMeta = builder.Build(schemaStream, qname);
			
			// Only types listed as children of the root become selectable documents; the other
			// built types are left out.
			foreach( var obj in builder.MetaObjects )
			{
				if(RootMeta.Children.Contains(obj.Name))
					MetaObjects.Add(obj);
			}
		}

		public System.Xml.Schema.XmlSchema Schema { get; set; }
		public XmlMetaObject RootMeta { get; set; }
	}
}
