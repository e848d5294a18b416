using System;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
	[Serializable]
	public class MessageDataObject:IDataObject
	{
		private readonly LogMessageInfo MessageInfo;

		/// <summary>
		/// Constructor, sets message info, meta object and parent.
		/// </summary>
		/// <param name="messageInfo">Message info object to be return as DataObject.</param>
		/// <param name="meta">Message meta object type.</param>
		/// <param name="parent">DataObject of parent.</param>
		public MessageDataObject(LogMessageInfo messageInfo, IMetaObject meta, MessagesDataObject parent)
		{
			Meta = meta;
			Parent = parent;
			MessageInfo = messageInfo;
		}

		/// <summary>
		/// Returns value of supplied element index.
		/// </summary>
		/// <param name="elementIndex">Element index to return value of.</param>
		public object GetValue(int elementIndex)
		{
			if (MessageInfo == null)
			{
				return null;
			}

			// Indexes come from MessageMetaObject's statics, which every MessageMetaObject
			// instance sets the same way.
			if (elementIndex == MessageMetaObject.ActionIndex)
				return MessageInfo.ProcessingStep;
			if (elementIndex == MessageMetaObject.CustomIndex)
				return MessageInfo.Custom;
			if (elementIndex == MessageMetaObject.MessageTextIndex)
				return MessageInfo.Message;
			if (elementIndex == MessageMetaObject.MessageTypeIndex)
				return MessageInfo.MessageType;
			if (elementIndex == MessageMetaObject.ElementNameIndex)
				return MessageInfo.FieldName;
			if (elementIndex == MessageMetaObject.QualityRuleIndex)
				return MessageInfo.QualityRule;
			if (elementIndex == MessageMetaObject.FullPathIndex)
				return MessageInfo.FullPath;

			throw new CPException(string.Format(Messages.InvalidElementIndexIndexP0InMessageDataObject.Text, elementIndex));
		}

		/// <summary>
		/// Returns value of supplied element index using index operator.
		/// </summary>
		/// <param name="elementIndex">Element index to return value of.</param>
		/// <returns>Value of supplied element index.</returns>
		public object this[int elementIndex] => GetValue(elementIndex);
		/// <summary>
		/// Returns DataObject enumerable representing child at supplied index.
		/// </summary>
		/// <param name="childIndex">Index of child.</param>
		/// <returns>DataObject enumerable of the requested child.</returns>
		public System.Collections.IEnumerable GetChild(int childIndex)
		{
			return Array.Empty<IDataObject>();
		}

		public IDataObject GetReferenced(int childIndex)
		{
			return null;
		}

		/// <summary>
		/// Returns wether supplied referenced index is null (always true).
		/// </summary>
		/// <param name="referencedIndex">Index of referenced.</param>
		/// <returns>If requested referenced object (messages item) is null.</returns>
		public bool IsReferencedNull(int referencedIndex)
		{
			return true;
		}

		/// <summary>
		/// Meta of this object.
		/// </summary>
		public IMetaObject Meta { get; set; }
		/// <summary>
		/// Parent of this object.
		/// </summary>
		public IDataObject Parent { get; set; }
	}
}
