using System.Collections.Generic;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
	/// <summary>
	/// DataObject class that provides access to messages.
	/// Instances of this class are not created when original data object is created,
	/// to avoid creating unnecessary overhead.
	/// </summary>
	public class MessagesDataObject : IDataObject
	{
		private readonly IDataObjectWithMessages Data;

		/// <summary>
		/// Constructor, sets meta object and parent.
		/// </summary>
		/// <param name="data">Original data object.</param>
		public MessagesDataObject(IDataObjectWithMessages data)
		{
			// All instances share the one static meta object. Element indexes are resolved through
			// its static index properties.
			Meta = MessagesMetaObject.Instance;
			Data = data;
			Parent = data;
		}

		/// <summary>
		/// Returns value of supplied element index.
		/// </summary>
		/// <param name="elementIndex">Element index to return value of.</param>
		/// <returns>Value of supplied element index.</returns>
		public object GetValue(int elementIndex)
		{
			if (Data == null)
			{
				return null;
			}

			// Counts are computed on each call, since MessageItemList counts by scanning the list.
			if (elementIndex == MessagesMetaObject.TotalCountIndex)
				return Data.Messages.Count;
			if (elementIndex == MessagesMetaObject.WarningCountIndex)
				return Data.Messages.WarningCount;
			if (elementIndex == MessagesMetaObject.ErrorCountIndex)
				return Data.Messages.ErrorCount;
			if (elementIndex == MessagesMetaObject.InfoCountIndex)
				return Data.Messages.InfoCount;
			if (elementIndex == MessagesMetaObject.MessageTextIndex)
				return Data.Messages.GetErrorMessage();
			if (elementIndex == MessagesMetaObject.CustomIndex)
				return Data.Messages.GetCustom();
			// DbAction exists only when the wrapped object also implements
			// IDataObjectWithDbAction; otherwise it is null.
			if (elementIndex == MessagesMetaObject.DbActionIndex)
			{
				var item = Data as IDataObjectWithDbAction;
				if (item == null)
				{
					return null;
				}
				
				return item.DbAction;
			}

			throw new CPException(string.Format(Messages.InvalidElementIndexP0InMessagesDataObject.Text, elementIndex));
		}

		/// <summary>
		/// Returns value of supplied element index using index operator.
		/// </summary>
		/// <param name="elementIndex">Element index to return value of.</param>
		/// <returns>Value of supplied element index.</returns>
		public object this[int elementIndex] => GetValue(elementIndex);
		/// <summary>
		/// Returns IDataObject representing referenced at supplied index.
		/// </summary>
		/// <param name="referencedIndex">Index of referenced.</param>
		/// <returns>IDataObject representing the requested referenced.</returns>
		public IDataObject GetReferenced(int referencedIndex)
		{
			var meta = Meta.Referenced[referencedIndex];
			// With no messages, both FirstItem and LastItem resolve to the meta's NullObject, so
			// callers never index into an empty list.
			if (Data.Messages.Count > 0)
			{
				if (referencedIndex == MessagesMetaObject.FirstItemReferencedIndex)
					return new MessageDataObject(Data.Messages[0], meta, this);
				if (referencedIndex == MessagesMetaObject.LastItemReferencedIndex)
					return new MessageDataObject(Data.Messages[Data.Messages.Count - 1], meta, this);

				throw new CPException(string.Format(Messages.InvalidReferencedIndexP0InMessagesDataObject.Text, referencedIndex));
			}

			return meta.NullObject;
		}

		/// <summary>
		/// Returns DataObject enumerable representing child at supplied index.
		/// </summary>
		/// <param name="childIndex">Index of child.</param>
		/// <returns>DataObject enumerable of the requested child.</returns>
		public System.Collections.IEnumerable GetChild(int childIndex)
		{
			var list = new List<MessageDataObject>();
			foreach (LogMessageInfo item in Data.Messages)
			{
				list.Add(new MessageDataObject(item, Meta.Children[0], this));
			}

			return list;
		}

		/// <summary>
		/// Returns wether supplied referenced index is null.
		/// </summary>
		/// <param name="referencedIndex">Index of referenced.</param>
		/// <returns>If requested referenced object (messages item) is null.</returns>
		public bool IsReferencedNull(int referencedIndex)
		{
			return Data.Messages.Count == 0;
		}

		public IMetaObject Meta { get; set; }
		public IDataObject Parent { get; set; }
	}
}
