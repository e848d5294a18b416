/*
 * Reads records from a JSON stream one at a time through the file-mode JsonRecordParser, built for
 * a copy of the given top meta object. Open rewinds the stream to position 0 and creates the text
 * reader, so it must precede ReadNextRecord or enumeration, and reopening starts again from the
 * first record. Parse, I/O and other failures are rethrown as XmlDataReaderException.
 */
using System.Collections;
using System.IO;
using System;
using System.Text;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.Transfer
{
	internal class JsonSourceReader : IEnumerable
	{
		private MetaObject _TopMetaObject;
		private ObjectPath _TopMetaPath;
		protected JsonTextReader _JsonReader;
		protected Stream Stream { get; }
		/// <summary>
		/// False in both constructors, so neither Close nor the text reader closes the stream; its
		/// owner does.
		/// </summary>
		private readonly bool _OwnsStream;
		private JsonRecordParser _jsonParser;
		public IFlowRuntimeContext Context { get; set; }
		public string EncodingName = Encoding.UTF8.WebName;

		public JsonSourceReader(IMetaObject meta)
		{
			_OwnsStream = false;
			Init(meta);
		}

		public JsonSourceReader(Stream stream, IMetaObject topObject)
		{
			Stream = stream;
			_OwnsStream = false;
			Init(topObject);
		}

		private void Init(IMetaObject topObject)
		{
			_TopMetaObject = topObject.CreateMetaObject();
			_TopMetaPath = new ObjectPath(topObject.Name);
			_TopMetaPath.Validate(topObject);

			_jsonParser = JsonRecordParserFactory.CreateInstance(JsonRecordReaderType.FileReader, _TopMetaObject);
		}

		public void Close()
		{
			_JsonReader?.Close();

			if (_OwnsStream)
			{
				Stream?.Close();
			}
		}

		public void Open()
		{
			Stream.Position = 0;
			_JsonReader = CreateReader();
		}

		protected virtual JsonTextReader CreateReader()
		{
			return CreateReader(Stream);
		}

		protected JsonTextReader CreateReader(Stream stream)
		{
			return new JsonTextReader(new StreamReader(stream)) { CloseInput = _OwnsStream };
		}

		public IEnumerator GetEnumerator()
		{
			RecordObject obj;

			// Enumeration stops at the first null record.
			do
			{
				obj = ReadNextRecord();

				if (obj != null)
				{
					yield return obj;
				}
			}
			while (obj != null);
		}

		public RecordObject ReadNextRecord()
		{
			try
			{
				var record = _jsonParser.ParseJson(_JsonReader);
				return record;
			}
			catch (JsonReaderException ex)
			{
				// The message includes the token value the reader had reached.
				throw new XmlDataReaderException($"Encountered an error reading near '{_JsonReader.Value}': {ex.Message}", ex);
			}
			catch (IOException ex)
			{
				throw new XmlDataReaderException(ex.Message, ex);
			}
			catch (Exception e)
			{
				throw new XmlDataReaderException(e.Message, e);
			}

		}
	}
}
