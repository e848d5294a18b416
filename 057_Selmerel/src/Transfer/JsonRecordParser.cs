/*
 * Turns a Json.NET token stream into RecordObject trees shaped by a meta-object layout. ParseJson
 * walks the tokens with two stacks: recordObjects holds the parents to return to when a nested
 * object or array ends, and jsonArrayNames holds the names of the open arrays, so nameless
 * elements know which child collection they belong to. Scalars are written to named elements of
 * the current object, objects become referenced members or collection items, and names the meta
 * lacks are skipped. Subclasses prepare the first call: the file parser returns one record per
 * element of a top-level array, and the REST parser reads the whole document under a prepared
 * root.
 */
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Localization;


namespace Selmerel.Transfer
{
	public class JsonRecordParser
	{
		protected IMetaObject TopMetaObject;
		/// <summary>
		/// When false, null JSON values are skipped so defaults stay; when true, nulls are written
		/// through SetConvertedValue.
		/// </summary>
		protected readonly bool DoNotOverrideDefaults;
		/// <summary>
		/// Depth at which a finished token ends one record; -1 never matches a reader depth, so
		/// ParseJson then reads to the end of input.
		/// </summary>
		protected int _RecordDepth = -1;

		public JsonRecordParser(IMetaObject topMetaObject, bool doNotOverrideDefaults = false)
		{
			TopMetaObject = topMetaObject;
			DoNotOverrideDefaults = doNotOverrideDefaults;
		}

		protected virtual RecordObject PreProcessRecordObject(Stack<RecordObject> recordObjects, JsonTextReader reader, RecordObject obj, Stack<string> jsonArrayNames)
		{
			return null;
		}

		#region Parsing

		public virtual RecordObject ParseJson(JsonTextReader reader)
		{
			var recordObjects = new Stack<RecordObject>();
			var jsonArrayNames = new Stack<string>();
			var recordObject = new RecordObject(TopMetaObject);
			RecordObjectDTO recordObjectDto = null;
			string propertyName = null;
			var arrayInstances = 0;

			// TokenType is None only on the first call for a reader; later calls continue where
			// the previous record ended.
			if (reader.TokenType == JsonToken.None)
			{
				recordObject = PreProcessRecordObject(recordObjects, reader, recordObject, jsonArrayNames);
				arrayInstances = jsonArrayNames.Count;
			}

			while (reader.Read())
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
						propertyName = ReadPropertyName(reader);
						break;

					case JsonToken.String:
					case JsonToken.Integer:
					case JsonToken.Bytes:
					case JsonToken.Boolean:
					case JsonToken.Date:
					case JsonToken.Null:
					case JsonToken.Float:

						HandleElement(reader, recordObjects, jsonArrayNames, recordObject, propertyName, arrayInstances);

						// If a single record is read, return the obj
						if (IsSingleRecordRead(reader))
						{
							return recordObject;
						}

						// reset
						ResetProperyNameToNull(ref propertyName);
						break;

					case JsonToken.StartObject:

						// An object with no property name outside any array is the record itself,
						// such as one element of the top-level array, so it is filled directly
						// without a push.
						if (string.IsNullOrWhiteSpace(propertyName) && jsonArrayNames.Count() == 0)
						{

						}
						else
						{
							recordObjectDto = SetRecordObject(recordObject, propertyName, arrayInstances, recordObjects, jsonArrayNames);
							recordObject = recordObjectDto.RecordObject;

							// IsPushed false means no referenced member or child matched; Skip
							// jumps past the whole subtree so its values cannot land in the
							// current object.
							if (!recordObjectDto.IsPushed)
							{//skip nested object if propertyName doesn't exist in targetObject
								reader.Skip();
							}

							// reset
							ResetProperyNameToNull(ref propertyName);
						}
						break;

					case JsonToken.EndObject:
						// Returns to the parent pushed when this object was entered; the record's
						// own object was never pushed, so the stack may be empty.
						if (recordObjects.Count > 0)
						{
							recordObject = recordObjects.Pop();
						}


						// If a single record is read, return the obj
						if (IsSingleRecordRead(reader))
						{
							return recordObject;
						}
						break;

					case JsonToken.StartArray:

						// An array directly inside another array becomes a new item of the outer
						// array's collection, entered like a nested object.
						if (arrayInstances > 0 && string.IsNullOrEmpty(propertyName))
						{
							recordObjectDto = SetColl_Object(recordObject, jsonArrayNames.Peek(), recordObjects, true);
							recordObject = recordObjectDto.RecordObject;

							if (!recordObjectDto.IsPushed)
							{//skip nested object if propertyName doesn't exist in targetObject
								reader.Skip();

								// reset
								ResetProperyNameToNull(ref propertyName);
								break;
							}
						}

						arrayInstances += 1;

						// Nameless arrays are recorded as "item", which EndArray uses to leave the
						// item entered for an array nested in an array.
						if (propertyName == null)
						{
							propertyName = "item";
						}
						jsonArrayNames.Push(propertyName);

						// reset
						ResetProperyNameToNull(ref propertyName);
						break;

					case JsonToken.EndArray:
						arrayInstances -= 1;
						string propertyName2 = null;
						if (jsonArrayNames.Count > 0)
						{
							propertyName2 = jsonArrayNames.Pop();
						}

						// reset
						if (arrayInstances > 0 && recordObjects.Count > 0 && propertyName2 == "item")
						{
							recordObject = recordObjects.Pop();
						}

						// If a single record is read, return the obj
						if (IsSingleRecordRead(reader))
						{
							return recordObject;
						}

						// If all records are read, return null
						if (IsAllRecordRead(reader))
						{
							// In file mode the top-level array has closed here, so null is
							// returned once input ends, meaning no records remain.
							recordObject = null;
						}
						break;

					case JsonToken.Comment:
						break;

					default:
						// Any other token type, such as a constructor or Undefined, is rejected
						// with the reader's path and position.
						throw new JsonReaderException(string.Format(Localization.Localizable.Messages.InvalidJsonContent.Text), reader.Path, reader.LineNumber, reader.LinePosition, null);
				}
			}

			return recordObject;
		}

		private bool isParentRecord(Stack<RecordObject> recordObjects)
		{
			return recordObjects.Count == 0;
		}

		private bool IsAllRecordRead(JsonTextReader reader)
		{
			return reader.Depth == 0 && _RecordDepth == 1;
		}

		private bool IsSingleRecordRead(JsonTextReader reader)
		{
			// With record depth 1, this holds when a token ends at array-element depth, e.g. the
			// EndObject closing one element; with -1 it never holds.
			return reader.Depth == _RecordDepth;
		}

		private void ResetProperyNameToNull(ref string propertyName)
		{
			propertyName = null;
		}
		
		#endregion

		#region Handle

		/// <summary>
		/// A scalar without a property name, such as an element of a number array, is stored under
		/// "__data__" of its target.
		/// </summary>
		private void HandleElement(JsonTextReader reader, Stack<RecordObject> _RecordObjects, Stack<string> JsonArrayNames, RecordObject obj, string propertyName, int arrayInstances)
		{
			var obj2 = SetCollectionObject(obj, propertyName, arrayInstances, _RecordObjects, JsonArrayNames);
			if (propertyName == null)
			{
				propertyName = "__data__";
			}
			SetElement(obj2, propertyName, reader.Value?.ToString(), reader.TokenType);
		}

		private static string ReadPropertyName(JsonTextReader reader)
		{
			// Dots and at-signs are removed before MakeValidName, so "@id" becomes "id" and "a.b"
			// is passed on as "ab".
			string text = Convert.ToString(reader.Value).Replace(".", string.Empty).Replace("@", string.Empty);
			text = Common.MakeValidName(text.Trim());
			return text;
		}

		#endregion

		#region Set

		/// <summary>
		/// Inside an array with no property name, the object is an item of the innermost array's
		/// collection; otherwise it is the referenced member named by the property, or "item" when
		/// no name was read.
		/// </summary>
		private RecordObjectDTO SetRecordObject(RecordObject obj, string propertyName, int arrayInstances, Stack<RecordObject> RecordObjects, Stack<string> JsonArrayNames)
		{
			RecordObjectDTO objectDto;

			if (arrayInstances > 0 && string.IsNullOrEmpty(propertyName))
			{
				objectDto = SetColl_Object(obj, JsonArrayNames.Peek(), RecordObjects, true);
			}
			else
			{
				if (propertyName == null)
				{
					propertyName = "item";
				}
				objectDto = SetColl_Object(obj, propertyName, RecordObjects, false);
			}

			return objectDto;
		}

		private RecordObject SetCollectionObject(RecordObject obj, string propertyName, int arrayInstances, Stack<RecordObject> RecordObjects, Stack<string> JsonArrayNames)
		{
			RecordObject obj2 = null;

			if (arrayInstances > 0 && string.IsNullOrEmpty(propertyName))
			{
				var parentRecord = RecordObjects.Count > 0 ? RecordObjects.Peek() : null;
				obj2 = SetCollection(obj, JsonArrayNames.Peek());

				// If the array name has no child in the current object, the stack is peeked. This
				// happens only in the local variable, so the returned target is unchanged.
				if (obj.Meta.GetChildIndex(JsonArrayNames.Peek()) == -1)
				{
					if (RecordObjects.Count > 0)
					{
						obj = RecordObjects.Peek();
					}
				}
			}

			obj2 = obj2 == null ? obj : obj2;
			return obj2;
		}

		/// <summary>
		/// SetObject runs first, and a collection lookup replaces its result when isCollection is
		/// set. The parent is pushed only when the chosen lookup found a member, and IsPushed
		/// reports that.
		/// </summary>
		public RecordObjectDTO SetColl_Object(RecordObject obj, string propertyName, Stack<RecordObject> RecordObjects, bool isCollection)
		{
			var refIdx = -1;

			var obj2 = SetObject(obj, propertyName);
			refIdx = obj.Meta.GetReferencedIndex(propertyName);

			if (isCollection)
			{
				obj2 = SetCollection(obj, propertyName);
				refIdx = obj.Meta.GetChildIndex(propertyName);
			}

			if (refIdx != -1)
			{
				RecordObjects.Push(obj);
			}

			return GetRecordObjectDTO(obj2, !(refIdx == -1));
		}

		protected void SetElement(RecordObject obj, string propertyName, string value, JsonToken tokenType)
		{
			if (value == null && !DoNotOverrideDefaults)
				return;

			// Blank names and elements the meta does not have are ignored rather than raising an
			// error.
			if (String.IsNullOrWhiteSpace(propertyName))
				return;

			var index = obj.Meta.GetElementIndex(propertyName);
			if (index != -1)
			{
				obj.SetConvertedValue(index, value);
			}
		}

		/// <summary>
		/// An unknown name returns obj, so callers keep writing to the current object.
		/// </summary>
		protected RecordObject SetCollection(RecordObject obj, string propertyName)
		{
			RecordObject child = null;
			var index = obj.Meta.GetChildIndex(propertyName);

			if (index != -1)
			{
				child = new RecordObject(obj.Meta.GetChildAt(index));
				obj.Children[index].Add(child);

				return child;
			}

			return obj;
		}

		protected RecordObject SetObject(RecordObject obj, string propertyName)
		{
			RecordObject reference = null;
			var index = obj.Meta.GetReferencedIndex(propertyName);

			if (index != -1)
			{
				reference = new RecordObject(obj.Meta.GetReferencedAt(index));
				obj.SetReferenced(reference, index);

				return reference;
			}

			return obj;
		}
		#endregion

		private RecordObjectDTO GetRecordObjectDTO(RecordObject obj, bool isPushed)
		{
			return new RecordObjectDTO()
			{
				RecordObject = obj,
				IsPushed = isPushed
			};
		}
	}

	public class JsonFileRecordParser : JsonRecordParser
	{
		public JsonFileRecordParser(IMetaObject TopMetaObject, bool doNotOverrideDefaults = false) : base(TopMetaObject, doNotOverrideDefaults)
		{

		}

		protected override RecordObject PreProcessRecordObject(Stack<RecordObject> recordObjects, JsonTextReader reader, RecordObject obj, Stack<string> jsonArrayNames)
		{
			// Empty input returns null, which makes ParseJson return null.
			if (!reader.Read()) return null;
			SetRecordDepth(reader);
			return obj;
		}

		private void SetRecordDepth(JsonTextReader reader)
		{
			// Only a document whose root is an array is split into records; a root object leaves
			// the depth at -1 and is read as one record.
			if (reader.TokenType == JsonToken.StartArray && reader.Depth == 0)
			{
				_RecordDepth = 1;
			}
		}
	}

	public class JsonRestReader : JsonRecordParser
	{
		public JsonRestReader(IMetaObject TopMetaObject, bool doNotOverrideDefaults = false) : base(TopMetaObject, doNotOverrideDefaults)
		{

		}

		protected override RecordObject PreProcessRecordObject(Stack<RecordObject> recordObjects, JsonTextReader reader, RecordObject obj, Stack<string> jsonArrayNames)
		{
			if (!reader.Read()) return null;
			// The root is pushed so the final EndObject pops back to it and ParseJson returns the
			// root after the whole document.
			recordObjects.Push(obj);
			var recordObject = SetRootObject(obj, jsonArrayNames);
			return recordObject;
		}

		private RecordObject SetRootObject(RecordObject obj, Stack<string> jsonArrayNames)
		{
			RecordObject recordObject;
			// With child collections, the first child's name counts as an open array, so top-level
			// elements become items of that collection; otherwise values go into the first
			// referenced member.
			if (obj.Meta.Children.Count > 0)
			{
				recordObject = obj;
				jsonArrayNames.Push(((IMetaObject)((IList)obj.Meta.Children)[0]).Name);
			}
			else
			{
				recordObject = SetObject(obj, ((IMetaObject)((IList)obj.Meta.Referenced)[0]).Name);
			}
			return recordObject;
		}
	}

	public static class JsonRecordParserFactory
	{
		public static JsonRecordParser CreateInstance(JsonRecordReaderType? type, IMetaObject topMetaObject, bool doNotOverrideDefaults = false)
		{
			JsonRecordParser instance;

			// A null type, or any type other than RestReader or FileReader, gets the legacy
			// parser.
			if (type != null)
			{
				switch ((JsonRecordReaderType)type)
				{
					case JsonRecordReaderType.RestReader:
						instance = new JsonRestReader(topMetaObject, doNotOverrideDefaults);
						break;

					case JsonRecordReaderType.FileReader:
						instance = new JsonFileRecordParser(topMetaObject, doNotOverrideDefaults);
						break;

					default:
						instance = new DataTransfer.Readers.JsonRecordParserLegacy(topMetaObject, doNotOverrideDefaults);
						break;
				}
			}
			else
			{
				instance = new DataTransfer.Readers.JsonRecordParserLegacy(topMetaObject, doNotOverrideDefaults);
			}

			return instance;
		}
	}

	/// <summary>
	/// Tells ParseJson which object to continue with and whether a parent was pushed; false makes
	/// it skip the token's subtree.
	/// </summary>
	public class RecordObjectDTO
	{
		public RecordObject RecordObject;
		public bool IsPushed;
	}
}
