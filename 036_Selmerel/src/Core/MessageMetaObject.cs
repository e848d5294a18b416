/*
 * Defines fixed meta descriptions for message data. MessagesMetaObject describes the summary:
 * counts, text, DbAction, Custom, the first and last message, and the message list.
 * MessageMetaObject describes a single message. Each Build adds elements through AddElement and
 * stores their positions in static index properties, which the message data objects use to map an
 * index to a field. MessagesMetaObject is one shared instance whose creation also builds three
 * MessageMetaObject instances, so all these indexes are set once Instance is first touched.
 */
using System;

namespace Selmerel.Core
{
	[Serializable]
	public class MessageMetaBase : MetaBase<MetaElement>
	{
		/// <summary>
		/// Shortcut method that adds an element to Elements list and returns index of the added element.
		/// </summary>
		/// <param name="name">Name of meta element to add.</param>
		/// <param name="dataType">DataType of meta element to add.</param>
		/// <returns>Index of added meta element.</returns>
        public int AddElement(string name, DataType dataType = DataType.String)
        {
            Elements.Add(new MetaElement(name, dataType));
            // Count - 1 right after the add is the new element's position; three adds on an empty
            // meta give 0, 1 and 2.
            return Elements.Count - 1;
        }
    }

    /// <summary>
    /// Meta object that represents Messages class.
    /// </summary>
	[Serializable]
	public class MessagesMetaObject : MessageMetaBase
	{
		#region Element Names

		//VALUE ELEMENTS
		public const string TotalCount = "TotalCount";
		public const string ErrorCount = "ErrorCount";
		public const string WarningCount = "WarningCount";
		public const string InfoCount = "InfoCount";
		public const string MessagesText = "MessagesText";

		//REFERENCED
		public const string FirstItem = "FirstItem";
		public const string LastItem = "LastItem";

		//CHILD
		public const string Items = "Items";

		public const string Custom = nameof(Custom);

		public const string ObjectName = "Messages";

		public const string DbAction = nameof(DbAction);
		#endregion

		/// <summary>
		/// Instance of MessagesMetaObject so that only one instance of the type is created.
		/// </summary>
		public static MessagesMetaObject Instance { get; }
		
		/// <summary>
		/// Runs once, before the type is first used, so Instance and the static indexes exist
		/// before any data object reads them.
		/// </summary>
		static MessagesMetaObject() 
		{ 
			Instance = new MessagesMetaObject();
		}
		
		private MessagesMetaObject()
		{
			Build();
		}

		internal static int TotalCountIndex { get; private set; }
		internal static int ErrorCountIndex { get; private set; }
		internal static int WarningCountIndex { get; private set; }
		internal static int InfoCountIndex { get; set; }
		internal static int MessageTextIndex { get; set; }
		internal static int FirstItemReferencedIndex { get; set; }
		internal static int LastItemReferencedIndex { get; set; }
		internal static int ItemsChildIndex { get; set; }
		internal static int CustomIndex { get; set; }
		internal static int DbActionIndex { get; set; }

		/// <summary>
		/// Elements are added in the order TotalCount, ErrorCount, WarningCount, InfoCount,
		/// MessagesText, DbAction, Custom. SetIndexes looks them up by name after all adds, so
		/// callers that use the index properties stay correct if this order changes.
		/// </summary>
		private void Build()
		{
			Name = ObjectName;

			AddElement(TotalCount, DataType.Integer);
			AddElement(ErrorCount, DataType.Integer);
			AddElement(WarningCount, DataType.Integer);
			AddElement(InfoCount, DataType.Integer);
			AddElement(MessagesText, DataType.String);
			AddElement(DbAction, DataType.String);
			AddElement(Custom, DataType.String);

			// FirstItem and LastItem are single referenced messages, and Items is the only child
			// collection. Each one is a MessageMetaObject whose Build also sets that class's
			// static indexes.
			Referenced.Add(new MessageMetaObject(FirstItem));
			Referenced.Add(new MessageMetaObject(LastItem));

			Children.Add(new MessageMetaObject(Items));

			SetIndexes();
		}

		private void SetIndexes()
		{
			TotalCountIndex = Elements.IndexOf(TotalCount);
			ErrorCountIndex = Elements.IndexOf(ErrorCount);
			WarningCountIndex = Elements.IndexOf(WarningCount);
			InfoCountIndex = Elements.IndexOf(InfoCount);
			MessageTextIndex = Elements.IndexOf(MessagesText);
			DbActionIndex = Elements.IndexOf(DbAction);
			CustomIndex = Elements.IndexOf(Custom);

			FirstItemReferencedIndex = Referenced.IndexOf(FirstItem);
			LastItemReferencedIndex = Referenced.IndexOf(LastItem);

			ItemsChildIndex = Children.IndexOf(Items);
		}
	}

	/// <summary>
	/// Serializable meta object that represents a single message.
	/// </summary>
	[Serializable]
	public class MessageMetaObject : MessageMetaBase
	{
		//ELEMENTS
		public const string MessageType = "MessageType";
		public const string ElementName = "ElementName";
		public const string MessageText = "MessageText";
		public const string Action = "Action";
		public const string QualityRule = "QualityRule";
		public const string Custom = "Custom";
		public const string FullPath = "FullPath";
		
		/// <summary>
		/// Blank constructor used for deserializtion purpose.
		/// </summary>
		internal MessageMetaObject()
		{}

		/// <summary>
		/// Constructor, sets name and creates element for Messages class.
		/// </summary>
		/// <param name="name">Name of the meta object.</param>
		public MessageMetaObject(string name)
		{
			Name = name;
			Build();
		}
		
		/// <summary>
		/// These are static and rewritten by every instance's Build; all instances add the same
		/// elements in the same order, so the values agree. Before any Build has run, they are 0.
		/// </summary>
		internal static int MessageTypeIndex { get; private set; }
		internal static int ElementNameIndex { get; private set; }
		internal static int MessageTextIndex { get; private set; }
		internal static int ActionIndex { get; private set; }
		internal static int QualityRuleIndex { get; private set; }
		internal static int CustomIndex { get; private set; }
		internal static int FullPathIndex { get; private set; }

		/// <summary>
		/// Elements are added in the order MessageType, ElementName, MessageText, Action,
		/// QualityRule, FullPath, Custom, so FullPath comes before Custom here.
		/// </summary>
		public void Build()
		{

			AddElement(MessageType, DataType.String);
			AddElement(ElementName, DataType.String);
			AddElement(MessageText, DataType.String);
			AddElement(Action, DataType.String);
			AddElement(QualityRule, DataType.String);
			AddElement(FullPath, DataType.String);
			AddElement(Custom, DataType.String);

			MessageTypeIndex = Elements.IndexOf(MessageType);
			ElementNameIndex = Elements.IndexOf(ElementName);
			MessageTextIndex = Elements.IndexOf(MessageText);
			ActionIndex = Elements.IndexOf(Action);
			QualityRuleIndex = Elements.IndexOf(QualityRule);
			CustomIndex = Elements.IndexOf(Custom);
			FullPathIndex = Elements.IndexOf(FullPath);

		}
	}

    /// <summary>
    /// A smaller message meta with only type, text and full path.
    /// </summary>
    public class MessageMetaObject2 : MessageMetaBase
    {
        public const string MessageType = "MessageType";
        public const string MessageText = "MessageText";
        public const string FullPath = "FullPath";

        public MessageMetaObject2(string name)
        {
            Name = name;
            // Indexes come straight from AddElement, so a fresh instance gets 0, 1 and 2. They are
            // static, and every new instance writes them again.
            MessageTypeIndex = AddElement(MessageType);
            MessageTextIndex = AddElement(MessageText);
            FullPathIndex = AddElement(FullPath);
            
        }

        internal static int MessageTypeIndex { get; private set; }
        internal static int MessageTextIndex { get; private set; }
        internal static int FullPathIndex { get; private set; }
    }
}
