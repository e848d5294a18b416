using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
	/// <summary>
	/// Static helpers that map objects to XML and back, and to Deflate+Base64, GZip or file forms.
	/// Serializers are cached per type and shared by every overload.
	/// </summary>
	public static class XmlConverter
	{
		static readonly ConcurrentDictionary<Type, XmlSerializer> _serializers = new ConcurrentDictionary<Type, XmlSerializer>();

		/// <summary>
		/// Returns a cached (thread-safe) XmlSerializer instance for the specified type T.
		/// Since the serializer's constructor can create large amount of objects and consume
		/// a lot of memory; it is best to cache, reuse and pass (as parameter), the serializer instance.
		/// </summary>
		private static XmlSerializer GetXmlSerializer(Type type)
		{
			// Two threads may both miss and each build a serializer; TryAdd keeps the first one,
			// and the losing instance is still returned and works the same.
			if (_serializers.TryGetValue(type, out var ser))
			{
				 return ser;
			}
			
			ser = new XmlSerializer(type);

			_serializers.TryAdd(type, ser);
			return ser;
		}

		/// <summary>
		/// Loads the specified XML file
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		/// <exception cref="CPException" >Failed to load XML File.<see cref="XmlException"/></exception>
		public static string LoadXmlFromFile(string filePath)
		{
			try
			{
				using (var stream = CPFileStream.Create(CPStreamOptions.CreateReadOptions(filePath)))
				{
					using (XmlReader reader = XmlReader.Create(stream))
					{
						// Skips the declaration, comments and whitespace so ReadOuterXml returns
						// the root element. An empty file gives an empty string.
						reader.MoveToContent();

						return reader.ReadOuterXml();
					}
				}
			}
			catch (XmlException ex)
			{
				// Only XML parse errors are wrapped here; errors from opening the file pass up
				// unchanged.
				throw new CPException(GetExceptionString(string.Empty, ex), ex);
			}
		}

		/// <summary>
		/// Converts Xml to Class Object We going to use a memory stream 
		/// to read the XML and convert into the class object
		/// </summary>
		/// <param name="xml">XML Serialized string</param>
		/// <param name="type">Type of class</param>
		/// <returns>Class Object.</returns>
		public static object XmlToClassObject(string xml, Type type)
		{
			return XmlToClassObject(new StringReader(xml), type);
		}

		public static T XmlToClassObject<T>(string xml)
		{
			return (T)XmlToClassObject(xml, typeof(T));
		}

		/// <summary>
		/// The input is raw Deflate data in Base64, not GZip, so it only reads what
		/// CompressXmlToBase64 writes.
		/// </summary>
		public static T XmlToClassObjectCompressedBase64<T>(string xml)
		{
			using (var bufferStream = new MemoryStream(Convert.FromBase64String(xml)))
			using (var gzip = new DeflateStream(bufferStream, CompressionMode.Decompress, leaveOpen: true))
			{
				return (T)XmlToClassObject(gzip, typeof(T));
			}
		}

		/// <summary>
		/// Writes raw Deflate of the UTF-8 bytes with no header, then Base64. DecompressBase64ToXml
		/// and XmlToClassObjectCompressedBase64 reverse it.
		/// </summary>
		public static string CompressXmlToBase64(string xml)
		{
			byte[] input = Encoding.UTF8.GetBytes(xml);
			using (var output = new MemoryStream())
			using (var gzip = new DeflateStream(output, CompressionMode.Compress, leaveOpen: true))
			{
				gzip.Write(input, 0, input.Length);
				gzip.Flush();
				// The stream must be closed before the buffer is read, or the last compressed
				// block is left out. leaveOpen keeps the MemoryStream readable after the close.
				gzip.Close();
				return Convert.ToBase64String(output.ToArray());
			}
		}

		public static string DecompressBase64ToXml(string compressedBase64)
		{
			using (var bufferStream = new MemoryStream(Convert.FromBase64String(compressedBase64)))
			using (var gzip = new DeflateStream(bufferStream, CompressionMode.Decompress, leaveOpen: true))
			using (var reader = new StreamReader(gzip))
			{
				return reader.ReadToEnd();
			}
		}

		/// <summary>
		/// Converts Xml to Class Object
		/// </summary>
		/// <typeparam name="T">Class Type</typeparam>
		/// <param name="reader">Xml Serialized string TextReader</param>
		/// <returns>Class Object.</returns>
		/// <exception cref="CPXmlConversionException" />
		public static T XmlToClassObject<T>(TextReader reader)
		{
			return (T)XmlToClassObject(reader, typeof(T));
		}

		/// <summary>
		/// Converts Xml to Class Object
		/// </summary>
		/// <param name="reader">Xml Serialized string TextReader</param>
		/// <param name="type">Type of class</param>
		/// <returns>Class Object.</returns>
		/// <exception cref="CPXmlConversionException" />
		public static object XmlToClassObject(TextReader reader, Type type)
		{
			try
			{
				// CheckCharacters is off so XML written with the same setting reads back even when
				// it holds characters XML does not allow.
				var xmlReaderSettings = new XmlReaderSettings() { CheckCharacters = false };
				using (var xmlReader = XmlReader.Create(reader, xmlReaderSettings))
				{
					return XmlToClassObject(xmlReader, type);
				}
			}
			catch (Exception ex)
			{
				// Every failure, including bad XML and a failed nested call, reaches the caller as
				// CPXmlConversionException naming the target type.
				throw new CPXmlConversionException(GetExceptionString(type.Name, ex), ex);
			}
		}

		/// <summary>
		/// Converts Xml to Class Object
		/// </summary>
		/// <param name="reader">Xml Serialized string XmlReader</param>
		/// <param name="type">Type of class</param>
		/// <returns>Class Object.</returns>
		public static object XmlToClassObject(XmlReader reader, Type type)
		{
			try
			{
				var ser = GetXmlSerializer(type);
				return ser.Deserialize(reader);
			}
			catch (Exception ex)
			{
				throw new CPXmlConversionException(GetExceptionString(type.Name, ex), ex);
			}
		}

		/// <summary>
		/// Serializes the Class Object and removes the tags.
		/// </summary>
		/// <param name="obj">Object to be serialized.</param>
		/// <param name="writer">TextWriter to write result to</param>
		public static void SerializeAndRemoveTags(object obj, TextWriter writer)
		{
			// Serializes into a buffer and rewinds it, then writes each text node on its own line.
			// Attribute values are not written, because only Text nodes are copied.
			using (var memBfr = new MemoryStream())
			{
				ClassObjectToXml(obj, memBfr);

				memBfr.Position = 0;

				using (var reader = XmlReader.Create(memBfr))
				{
					StripTags(reader, writer);
				}
			}
		}

		/// <summary>
		/// Write out element and attribute values from an XmlReader to a TextWriter.
		/// </summary>  
		/// <param name="reader">XmlReader</param>
		/// <param name="writer">TextWriter</param>
		private static void StripTags(XmlReader reader, TextWriter writer)
		{
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Text)
				{
					writer.WriteLine(reader.Value);
				}
			}
		}

		/// <summary>
		/// Reads content of an XML file into specified class object
		/// </summary>
		/// <typeparam name="T">Type of class to convert to</typeparam>
		/// <param name="filePath">Path to the Xml File</param>
		/// <returns>The class object created from Xml</returns>
		/// <exception cref="CPException" >Failed to load XML File. IO Exception</exception>
		/// <exception cref="CPXmlConversionException" />
		public static T XmlFileToClassObject<T>(string filePath)
		{
			return (T)XmlFileToClassObject(filePath, typeof(T));
		}

		/// <summary>
		///Reads content of an XML file into specified class object
		/// </summary> 
		/// <param name="filePath">Path to the Xml file</param>
		/// <param name="type">Type of class to convert to</param>
		/// <returns>The class object created from Xml</returns>
		/// <exception cref="CPException" >Failed to load XML File. IO Exception</exception>
		/// <exception cref="CPXmlConversionException" />
		public static object XmlFileToClassObject(string filePath, Type type)
		{
			try
			{
				using (var stream = CPFileStream.Create(CPStreamOptions.CreateReadOptions(filePath)))
				{
					return XmlToClassObject(stream, type);
				}
			}
			catch (CPException)
			{
				// This exception is already wrapped in CPStreamException,
				// so we don't need to wrap it again
				throw;
			}
			catch (Exception ex)
			{
				// CPXmlConversionException derives from CPException, so the catch above passes it
				// on unchanged.
				throw new CPException(ex.Message, ex);
			}
		}

		public static async Task<object> XmlFileToClassObjectAsync(string filePath, Type type)
		{
			try
			{
				using (var stream = await CPFileStream.CreateAsync(CPStreamOptions.CreateReadOptions(filePath)))
					return XmlToClassObject(stream, type);
			}
			catch (CPException)
			{
				throw;
			}
			catch (Exception ex)
			{
				 throw new CPException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Converts Xml to Class Object
		/// </summary>
		/// <param name="stream">Xml Serialized string Stream</param>
		/// <param name="type">Type of class</param>
		/// <returns>Class Object.</returns>
		/// <exception cref="CPXmlConversionException" />
		public static object XmlToClassObject(Stream stream, Type type)
		{
			try
			{
				var xmlReaderSettings = new XmlReaderSettings() { CheckCharacters = false };
				using (var xmlReader = XmlReader.Create(stream, xmlReaderSettings))
				{
					return XmlToClassObject(xmlReader, type);
				}
			}
			catch (Exception ex)
			{
				throw new CPXmlConversionException(GetExceptionString(type.Name, ex), ex);
			}
		}

		/// <summary>
		/// Converts Base64 Xml Gzip Compressed string to the specified Class Object
		/// </summary>
		/// <param name="str">Base64 Xml Gzip compressed string</param>
		/// <param name="type">Type of class</param>
		/// <returns>The class object</returns>
		/// <exception cref="CPXmlConversionException" />
		public static T XmlCompressedBase64ToClassObject<T>(string str)
		{
			return (T)XmlCompressedBase64ToClassObject(str, typeof(T));
		}

		/// <summary>
		/// Takes the same Deflate+Base64 form as CompressXmlToBase64. A bad Base64 string throws
		/// FormatException here, before any wrapping.
		/// </summary>
		public static object XmlCompressedBase64ToClassObject(string str, Type type)
		{
			using (var bufferStream = new MemoryStream(Convert.FromBase64String(str)))
			using (var gzip = new DeflateStream(bufferStream, CompressionMode.Decompress, leaveOpen: true))
			using (var reader = new StreamReader(gzip))
			{
				return XmlToClassObject(reader, type);
			}
		}

		/// <summary>
		/// Converts classobject to Xml and then creates a base64 compressed string of the Xml
		/// </summary>
		/// <param name="classObject">The class object</param>
		/// <returns>Base64 Compressed Xml String.</returns>
		/// <exception cref="CPException"/>
		public static string ClassObjectToXmlCompressedBase64(object classObject)
		{
			return CompressXmlToBase64(ClassObjectToXml(classObject));
		}

		/// <summary>
		/// Converts ClassObject to serialized Xml and saves it to a file
		/// </summary>
		/// <param name="classObject"></param>
		/// <param name="filePath"></param>
		public static void ClassObjectToXmlFile(object classObject, string filePath)
		{
			try
			{
				using (var fs = CPFileStream.Create(CPStreamOptions.CreateWriteOptions(filePath)))
				{
					ClassObjectToXml(classObject, fs);
				}
			}
			catch (Exception ex)
			{
				throw new CPException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Converts class object to an xml and returns a memory stream of it
		/// </summary>
		/// <param name="classObject">Object to be converted to xml</param>
		/// <returns>Returns a memory stream of the serialized class object</returns>
		public static MemoryStream ClassObjectToStream(object classObject)
		{
			// The stream is left at its end after writing. Callers must set Position to 0 before
			// reading and must dispose it.
			var stream = new MemoryStream();
			ClassObjectToXml(classObject, stream);
			return stream;
		}

		/// <summary>
		/// Converts classobject to Xml and write it to the Stream
		/// </summary>
		/// <param name="classobject">The class object</param>
		/// <param name="stream">The Stream</param>
		/// <exception cref="CPException" />
		public static void ClassObjectToXml(object classobject, Stream stream)
		{
			try
			{
				// NewLineHandling.Entitize keeps line breaks inside values exactly through a round
				// trip. Only this stream overload indents its output.
				var settings = new XmlWriterSettings()
				{
					CheckCharacters = false,
					NewLineHandling = NewLineHandling.Entitize,
					Indent = true,
					NewLineOnAttributes = false
				};

                using (var xmlWriter = XmlWriter.Create(stream, settings))
                {
	                ClassObjectToXml(classobject, xmlWriter);
                }
			}
			catch (Exception ex)
			{
				throw new CPException(GetExceptionString(classobject.GetType().Name, ex), ex);
			}
		}

		/// <summary>
		/// Converts classobject to Xml and write it to the StreamWriter
		/// </summary>
		/// <param name="classobject">The class object</param>
		/// <param name="writer">The StreamWriter</param>
		/// <exception cref="CPException" />
		public static void ClassObjectToXml(object classobject, StreamWriter writer)
		{
			try
			{
				var settings = new XmlWriterSettings()
				{
					CheckCharacters = false,
					NewLineHandling = NewLineHandling.Entitize,
				};

                using (var xmlWriter = XmlWriter.Create(writer, settings))
                {
	                ClassObjectToXml(classobject, xmlWriter);
                }
			}
			catch (Exception ex)
			{
				throw new CPException(GetExceptionString(classobject.GetType().Name, ex), ex);
			}
		}

        /// <summary>
        /// Converts classobject to Xml and write it to the XmlWriter
        /// </summary>
        /// <param name="classobject">The class object</param>
        /// <param name="writer">The XmlWriter to write to.</param>
        /// <exception cref="CPException" />
        public static void ClassObjectToXml(object classobject, XmlWriter writer)
        {
	        try
	        {
		        var ser = GetXmlSerializer(classobject.GetType());
		        ser.Serialize(writer, classobject);
	        }
	        catch (Exception ex)
	        {
		        throw new CPException(GetExceptionString(classobject.GetType().Name, ex), ex);
	        }
        }

        /// <summary>
        /// Converts classobject to Xml and saves it to a file
        /// </summary>
        /// <param name="classObject">The class object</param>
        /// <param name="filePath">The path to the file</param>
        /// <exception cref="CPException" />
        public static void ClassObjectToXml(object classObject, string filePath)
		{
			var settings = new XmlWriterSettings()
			{
				CheckCharacters = false,
				NewLineHandling = NewLineHandling.Entitize,
			};

			try
			{
				// Overwrites any existing file and, unlike ClassObjectToXmlFile, does not go
				// through CPFileStream.
				using (var writer = new StreamWriter(filePath, false))
				using (var xmlWriter = XmlWriter.Create(writer, settings))
				{
                  ClassObjectToXml(classObject, xmlWriter);
				}
			}
			catch (Exception ex)
			{
				throw new CPException(GetExceptionString(classObject.GetType().Name, ex), ex);
			}
		}

		/// <summary>
		/// Converts classobject to a gz compressed Xml
		/// </summary>
		/// <param name="classobject">The class object</param>
		/// <param name="type">Type of class</param>
		/// <param name="settings">Settings for XmlWrite to use</param>
		/// <returns>The string of xml</returns>
		/// <exception cref="CPException" />
		public static string ClassObjectToCompressed(object classobject, Type type = null, XmlWriterSettings settings = null)
		{
			// Writes GZip, not the raw Deflate used by the Base64 helpers.
			settings = settings ?? new XmlWriterSettings()
			{
				CheckCharacters = false,
				NewLineHandling = NewLineHandling.Entitize,
			};

			var outstream = new MemoryStream();
			using (var gzip = new GZipStream(outstream, CompressionMode.Compress))
			{
				var objectType = type ?? classobject.GetType();

				using (var xmlWriter = XmlWriter.Create(gzip, settings))
				{
					try
					{
						var ser = GetXmlSerializer(objectType);
						ser.Serialize(xmlWriter, classobject);
					}
					catch (Exception ex)
					{
						throw new CPException(GetExceptionString(objectType.Name, ex), ex);
					}
				}
			}

			// The GZip stream must be disposed before ToArray so the trailer is written. The bytes
			// are then encoded as Base64, so this string holds the exact compressed bytes.
			return Convert.ToBase64String(outstream.ToArray());
		}

		/// <summary>
		/// Converts classobject to an Xml and returns a string
		/// </summary>
		/// <param name="classobject">The class object</param>
		/// <param name="type">Type of class</param>
		/// <param name="settings">Settings for XmlWrite to use</param>
		/// <returns>The string of xml</returns>
		/// <exception cref="CPException" />
		public static string ClassObjectToXml(this object classobject, Type type = null, XmlWriterSettings settings = null)
		{
			// The default settings enable neither indentation nor BOM handling. The string comes
			// out with an encoding declaration that names UTF-16, because a StringBuilder target
			// is used.
			settings = settings ?? new XmlWriterSettings()
			{
				CheckCharacters = false,
				NewLineHandling = NewLineHandling.Entitize,
			};

			var stringBuilder = new StringBuilder();

			var objectType = type ?? classobject.GetType();
			
			using (var xmlWriter = XmlWriter.Create(stringBuilder, settings))
			{
				try
				{
					var ser = GetXmlSerializer(objectType);
					ser.Serialize(xmlWriter, classobject);
					// The result is read while the writer is still open; Serialize flushes it
					// first, so the text is complete.
					return stringBuilder.ToString();
				}
				catch (Exception ex)
				{
					throw new CPException(GetExceptionString(objectType.Name, ex), ex);
				}
			}
		}

		/// <summary>
		/// Formats a localized message from the type name, the outer message and the innermost
		/// exception message.
		/// </summary>
		public static string GetExceptionString(string name, Exception ex)
		{
			string baseMessage = ex.GetBaseException().Message;
			return string.Format(Messages.ErrorConvertingObjectOfTypeP0_P1_P2.Text, name, ex.Message, baseMessage);
		}
		
		public static string GetXml(this object obj) => ClassObjectToXml(obj);
		
		public static object GetObjectFromXml(this string xml, Type type)
		{
			// Null or empty input gives null instead of a conversion exception.
			if (string.IsNullOrEmpty(xml))
				return null;
			
			return XmlToClassObject(xml, type);
		}
		
		/// <summary>
		/// Makes a deep copy by round-tripping through XML. Only members that XmlSerializer writes
		/// are copied, and obj must not be null.
		/// </summary>
		public static T CloneWithXmlSerialization<T>(this T obj, bool assignNewIds = false) where T : class
		{
			var result = (T)XmlToClassObject(obj.GetXml(), obj.GetType());
            
			if (assignNewIds && result != null)
				new NewIdAssigner().AssignNewIds(result);
            
			return result;
		}
		
		public static T CloneObject<T>(this T obj) => (T)XmlToClassObject(obj.GetXml(), obj.GetType());
	}
}
