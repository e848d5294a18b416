/*
 * Base for dataflow steps with one meta tree: path usage defaults to SingleMetaUsage, except that
 * paths at or under the messages meta are outbound.
 */
using Selmerel.Core;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Dataflow
{
	public abstract class DataflowItemDataWithMeta : DataflowItemDataBase, IFlowItemDataWithSingleMeta
	{
		public abstract IProcessor CreateProcessor(DataflowRuntimeContext context);

		protected virtual MetaUsage SingleMetaUsage => MetaUsage.Both;

		protected bool IsMessagePath(ObjectPath path)
		{
			var messagePath = new ObjectPath(MessagesMetaObject.Instance);
			return path.Meta == MessagesMetaObject.Instance ||
				   messagePath.IsAncestorOf(path);
		}

		public virtual MetaUsage GetPathUsage(ObjectPath path)
		{
			if (IsMessagePath(path))
				return MetaUsage.Outbound;
			return SingleMetaUsage;
		}

		/// <summary>
		/// Returns an empty object named after the step.
		/// </summary>
		protected MetaObject BuildDbSourceMeta()
		{
			var meta = new MetaObject
			{
				Name = Name
			};
			return meta;
		}

		[XmlIgnore]
		public virtual IMetaObject Meta { get; set; }

		/// <summary>
		/// An empty path gives the default usage; a path invalid against Meta throws
		/// TransferException naming the step, otherwise the ObjectPath overload decides.
		/// </summary>
		public virtual MetaUsage GetPathUsage(string objectPath)
		{
			if (string.IsNullOrEmpty(objectPath))
				return SingleMetaUsage;

			var path = new ObjectPath(objectPath);

			if (!path.IsValid(Meta))
				throw new TransferException(string.Format(Localization.Localizable.Messages.PathP0IsInvalid.Text, path), Name);

			return GetPathUsage(path);
		}
	}
}
