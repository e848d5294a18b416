/*
 * Registry of flow item-data types keyed by template name, together with XML serialization and
 * creation of item-data objects. ItemDataManagerLoader finds the types and names them through
 * attributes. ItemDataLoaderProvider builds that loader lazily under a lock. ItemDataManager
 * captures the loader once, when the class is initialized, and uses it to create, deserialize and
 * serialize item data. On deserialization, a PreviousTypeAttribute can redirect reading to an
 * older type, whose result is then passed through a converter. Failures are raised as
 * TransferException.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Events.ModuleLoadEvents;
using Selmerel.Localization;
using Selmerel.Tools;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Plugin;

namespace Selmerel.Transfer
{
	public class ItemDataManagerLoader : ClassLoaderBase
	{
		public ItemDataManagerLoader()
		{
			ItemTypeName = "ItemData";
		}

		/// <summary>
		/// The interface is found by its simple name, so any interface called IFlowItemData
		/// qualifies, whatever its namespace.
		/// </summary>
		protected override bool TypeMeetsCriteria(Type type)
		{
			return type.GetInterface("IFlowItemData") != null;
		}

		/// <summary>
		/// FlowTemplateNameAttribute takes precedence over PluginActionAttribute. If the attribute
		/// is found only on a base class, the non-inherited lookup returns an empty array and the
		/// result is null.
		/// </summary>
		public override string GetName(Type type)
		{
			if (type.IsDefined(typeof(FlowTemplateNameAttribute)))
			{
				var attributes = type.GetCustomAttributes(typeof(FlowTemplateNameAttribute), false);
				if (attributes.Length == 0)
					return null;

				return ((FlowTemplateNameAttribute)attributes[0]).Name;
			}
			else if (type.IsDefined(typeof(PluginActionAttribute)))
			{
				var attributes = type.GetCustomAttributes(typeof(PluginActionAttribute), false);
				if (attributes.Length == 0)
					return null;

				return ((PluginActionAttribute)attributes[0]).TemplateName;
			}

			return null;
		}

		/// <summary>
		/// Exposes the loaded types, keyed by the name GetName returned for each one.
		/// </summary>
		public Dictionary<string, Type> ItemNameDictionary
		{
			get => LoadedTypes;
		}
	}

	/// <summary>
	/// Groups resource names by connection type, creating the list on first use; duplicate names
	/// are kept.
	/// </summary>
	public class SharedResourceUsages : Dictionary<ServerSharedConnectionType, List<string>>
	{
		public void Add(ServerSharedConnectionType resourceType, string resourceName)
		{
			if (!ContainsKey(resourceType))
			{
				Add(resourceType, new List<string>());
			}

			this[resourceType].Add(resourceName);
		}
	}

	public static class ItemDataLoaderProvider
	{
		/// <summary>
		/// Volatile, so a thread that skips the lock reads either null or the finished loader.
		/// </summary>
		private static volatile ItemDataManagerLoader _instance;

		/// <summary>
		/// Loads on first access. The null check is repeated inside the lock, so only one thread
		/// runs Load.
		/// </summary>
		public static ItemDataManagerLoader Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (_lock)
					{
						if (_instance == null)
							Load();
					}
				}

				return _instance;
			}
			set => _instance = value;
		}

		/// <summary>
		/// The field is assigned only after loading and function registration finish, so readers
		/// never see a half-built loader.
		/// </summary>
		public static void Load()
		{
			var loader = new ItemDataManagerLoader();
			loader.AddAssembly(typeof(DataflowItemDataBase).Assembly);
			loader.Load();

			// Loading also registers the function classes from the tools assembly and from the
			// assembly containing EdiTestFileBuilder.
			JaldaLinContext.Functions.AddClassesFromAssembly(typeof(ToolsConfig).Assembly);
			JaldaLinContext.Functions.AddClassesFromAssembly(typeof(EdiTestFileBuilder).Assembly);
			_instance = loader;
		}

		private static readonly object _lock = new object();

	}
	
	public static class ItemDataManager
	{
		/// <summary>
		/// Captured once, when the class is initialized; replacing ItemDataLoaderProvider.Instance
		/// later does not change this field.
		/// </summary>
		public static readonly ItemDataManagerLoader Instance = ItemDataLoaderProvider.Instance;

		/// <summary>
		/// The reader's current element name selects the type. For example, if the element is
		/// "OldData" and the registered type has PreviousType(typeof(OldData), typeof(Conv)), the
		/// XML is read as OldData and Conv turns it into the current type.
		/// </summary>
		public static IFlowItemData DeserializeData(System.Xml.XmlReader reader, string templateName)
		{
			Type type = Instance.GetType(templateName);
			if (type == null)
			{
				throw new TransferException(string.Format(Localizable.Messages.ItemDataTypeNotFoundForTemplateP0.Text, templateName));
			}

			try
			{
				var previousTypeAttribute = GetPreviousTypeAttribute(type, reader.Name);
				var typeToDeserializeAs = previousTypeAttribute == null ? type : previousTypeAttribute.Type;
			
				IFlowItemData itemData = (IFlowItemData)Selmerel.Core.XmlConverter.XmlToClassObject(reader, typeToDeserializeAs);

				if (previousTypeAttribute == null)
				{
					return itemData;
				}

				// A new converter is created through its parameterless constructor for each
				// deserialization and is kept on the converted item.
				IActionConverter converter = (IActionConverter)Activator.CreateInstance(previousTypeAttribute.Converter);
				
				var convertedDataItem = converter.Convert(itemData);
				convertedDataItem.Converter = converter;
				
				return convertedDataItem;
			}
			catch (CPException ex)
			{
				throw new TransferException(ex.Message, ex);
			}
		}
		
		public static void SerializeData(IFlowItemData action, System.Xml.XmlWriter stream)
		{
			try
			{
				Selmerel.Core.XmlConverter.ClassObjectToXml(action, stream);
			}
			catch (Exception ex)
			{
				throw new TransferException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Reads the type map directly, so an unknown name throws a TransferException before any
		/// instance is created.
		/// </summary>
		public static IFlowItemData CreateItemData(string templateName)
		{
			if (!Instance.ItemNameDictionary.TryGetValue(templateName, out Type type))
				throw new TransferException(string.Format(Localizable.Messages.ItemDataTypeNotFoundForTemplateP0.Text, templateName));

			try
			{
				IFlowItemData itemData = (IFlowItemData)Activator.CreateInstance(type);
				// The creation event is marked as coming from the server or the client, depending
				// on where the code is running.
				var eventArgs =			
					new ItemDataCreatedEvent(itemData, "ItemDataManager")
					{
						EventSource = JaldaLinContext.IsServer ? Events.EventSource.Server : Events.EventSource.Client
					};
				
				JaldaLinContext.EventManager.RaiseEvent(eventArgs);
				return itemData;
			}
			catch (Exception ex)
			{
				throw new TransferException(string.Format(Localizable.Messages.ErrorCreatingActionInstanceP0.Text, ex.Message), ex);
			}
		}

		/// <summary>
		/// Returns the first attribute that names the element's type or forces conversion; a forced
		/// attribute matches any element.
		/// </summary>
		private static PreviousTypeAttribute GetPreviousTypeAttribute(Type itemDataType, string topElement)
		{
			var attributes = itemDataType.GetCustomAttributes(typeof(PreviousTypeAttribute), false);
			foreach (PreviousTypeAttribute attribute in attributes)
			{
				if (attribute.Type.Name == topElement || attribute.ForceConversion)
					return attribute;
			}

			return null;
		}

		/// <summary>
		/// Adds the item-data assembly to the loader and loads it again.
		/// </summary>
		public static void LoadItemDatasForTests()
		{
			Instance.AddAssembly(typeof(DataflowItemDataBase).Assembly);
			Instance.Load();
		}
	}
}
