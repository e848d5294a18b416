/*
 * LogMessageInfo holds one message: field name and index, text, processing step, type, rule index
 * and value. It is serialized as XML attributes through XmlSerializer and to a compact binary form
 * through GetObjectData and the BinaryReader constructor, which must keep the same field order.
 * MessageItemList is a List of these with LINQ counters and filters. It splits record-level
 * messages (FieldIndex below -1, such as -99) from field-level ones (0 or above); the default -1
 * belongs to neither.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Selmerel.Core
{
	[Serializable]
	public class LogMessageInfo
	{
		/// <summary>
		/// This value is below -1, so messages with this index are counted by RecordMessagesCount.
		/// </summary>
		public const int AllFieldsIndex = -99;
        
		private int _ValidationRulesIndex = -1;

		[XmlAttribute]
		public int FieldIndex { get; set; } = -1;

		public LogMessageInfo()
		{
		}

		public LogMessageInfo(int fieldIndex, string fieldName, string message, object processingStep)
		{
			FieldIndex = fieldIndex;
			FieldName = fieldName;
			Message = message;
			// A null processingStep leaves ProcessingStep null; any other object is stored as its
			// ToString() text.
			if (processingStep != null)
			{
				ProcessingStep = processingStep.ToString();
			}
		}

		/// <summary>
		/// Copies every member except SqlStatement, which stays null.
		/// </summary>
		public LogMessageInfo(LogMessageInfo info)
		{
			FieldName = info.FieldName;
			FieldIndex = info.FieldIndex;
			Message = info.Message;
			ProcessingStep = info.ProcessingStep;
			MessageType = info.MessageType;
			ValidationRuleIndex = info.ValidationRuleIndex;
			Value = info.Value;
			ErrorInfo = info.ErrorInfo;
			QualityRule = info.QualityRule;
			FullPath = info.FullPath;
			Custom = info.Custom;
		}

		[XmlAttribute]
		public string FieldName { get; set; }

		[XmlAttribute]
		public string Message { get; set; }

		[XmlAttribute]
		public string ProcessingStep { get; set; }


		[XmlAttribute]
		public LogMessageType MessageType;

		[XmlAttribute]
		public string QualityRule { get; set; }

		[XmlAttribute]
		public string FullPath { get; set; }

		/// <summary>
		/// Left out of both the XML and the binary form.
		/// </summary>
		[XmlIgnore]
		public string SqlStatement;

		[XmlAttribute]
		public int ValidationRuleIndex
		{
			get
			{
				return _ValidationRulesIndex;
			}
			set
			{
				_ValidationRulesIndex = value;
			}
		}

        /// <summary>
        /// Without XmlAttribute, XmlSerializer writes this as a child element instead of an
        /// attribute.
        /// </summary>
        public string Custom { get; set; }

		[XmlAttribute]
		public string Value { get; set; }

		[XmlIgnore]
		public ErrorInfo ErrorInfo { get; set; }

		public virtual object Clone()
		{
			return new LogMessageInfo(this);
		}


		/// <summary>
		/// Writes seven values that the BinaryReader constructor reads back in the same order. Null
		/// strings are written as empty, and ProcessingStep and Value also turn whitespace-only
		/// text into empty, so a round trip never restores null. QualityRule, FullPath, Custom and
		/// ErrorInfo are not written and come back null.
		/// </summary>
		public void GetObjectData(System.IO.BinaryWriter writer)
		{
			writer.Write(string.IsNullOrEmpty(FieldName) ? string.Empty : FieldName);
			writer.Write(FieldIndex);
			writer.Write(string.IsNullOrEmpty(Message) ? string.Empty : Message);
			writer.Write(string.IsNullOrWhiteSpace(ProcessingStep) ? string.Empty : ProcessingStep);
			writer.Write((int)MessageType);
			writer.Write(ValidationRuleIndex);
			writer.Write(string.IsNullOrWhiteSpace(Value) ? string.Empty : Value);
		}

		/// <summary>
		/// Constructor for deserializing the serialized object data.
		/// </summary>
		/// <param name="reader">Reader holding the serialized object data.</param>
		public LogMessageInfo(System.IO.BinaryReader reader)
		{
			FieldName = reader.ReadString();
			FieldIndex = reader.ReadInt32();
			Message = reader.ReadString();
			ProcessingStep = reader.ReadString();
			// The enum is stored as its int value.
			MessageType = (LogMessageType)reader.ReadInt32();
			ValidationRuleIndex = reader.ReadInt32();
			Value = reader.ReadString();
		}
	}

	[Serializable]
	public class MessageItemList : List<LogMessageInfo>
	{
		/// <summary>
		/// Returns count of messages for whole record.
		/// </summary>
		public int RecordMessagesCount => this.Count(info => info.FieldIndex < -1);

		/// <summary>
		/// Returns count of messages for individual field elements.
		/// </summary>
		public int FieldMessagesCount => this.Count(info => info.FieldIndex >= 0);

		/// <summary>
		/// Returns count of error messages.
		/// </summary>
		public int ErrorCount => this.Count(info => info.MessageType == LogMessageType.Error);

		/// <summary>
		/// Returns count of regression messages.
		/// </summary>
		public int RegressionCount => this.Count(info => info.MessageType == LogMessageType.Regression);

		/// <summary>
		/// Returns count of warning messages.
		/// </summary>
		public int WarningCount => this.Count(info => info.MessageType == LogMessageType.Warning);

		/// <summary>
		/// Returns count of info messages.
		/// </summary>
		public int InfoCount => this.Count(info => info.MessageType == LogMessageType.Info);

		/// <summary>
		/// Returns Enumerable containing only error messages.
		/// </summary>
		public IEnumerable<LogMessageInfo> Errors => this.Where(info => info.MessageType == LogMessageType.Error);

		/// <summary>
		/// Returns Enumerable containing only info messages.
		/// </summary>
		public System.Collections.IEnumerable Infos => this.Where(info => info.MessageType == LogMessageType.Info);

		/// <summary>
		/// Returns Enumerable containing only warning messages.
		/// </summary>
		public System.Collections.IEnumerable Warnings => this.Where(info => info.MessageType == LogMessageType.Warning);

		/// <summary>
		/// With errorsOnly left true, only Error messages for the field are returned; pass false to
		/// get messages of every type.
		/// </summary>
		public IEnumerable<LogMessageInfo> ForField(int fieldIndex, bool errorsOnly = true)
		{
			return this.Where(info => info.FieldIndex == fieldIndex
			                          && (!errorsOnly || info.MessageType == LogMessageType.Error));
		}

		public void Add(string message, LogMessageType messageType = LogMessageType.Error)
		{
			// FieldIndex -1 puts the message in neither RecordMessagesCount nor
			// FieldMessagesCount.
			Add(new LogMessageInfo
			{
				Message = message,
				MessageType = messageType,
				FieldIndex = -1
			});
		}

		public void AddRange(System.Collections.IList list)
		{
			// The foreach casts each item, so an entry of any other type throws
			// InvalidCastException.
			foreach (LogMessageInfo info in list)
			{
				base.Add(info);
			}
		}

        public string GetErrorMessage()
        {
            var errors = new StringBuilder();
            foreach (var item in this)
            {
                // Every item's Message is included, not only errors, each followed by a newline;
                // an empty list gives an empty string.
                errors.Append(item.Message + Environment.NewLine);
            }

            return errors.ToString();
        }

        public string GetCustom()
        {
            return this.Select(item => item.Custom).ToDelimitedString();
        }
	}
}
