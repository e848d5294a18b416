using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Web.Services.Description;
using System.ServiceModel.Description;

using System.Xml;
using System.Xml.Serialization;

using System.IO;

namespace WcfSamples.DynamicProxy
{
    /// <summary>
    /// Service MetaDataDocument Package
    /// Provides ability to serialize WSDL, Policies and Schemas.
    /// </summary>
    [XmlRoot("servPack")]
    public class ServiceMetaDocumentPackage
    {
  
        private XmlSchemas _Schemas = new XmlSchemas();
        private List<MetadataSection> _OtherMetaDataDocuments =
            new List<MetadataSection>();

        public System.Web.Services.Description.ServiceDescription Description
        {
            get;
            set;
        }

        [XmlArray("schems")]
        [XmlArrayItem("schem")]
        public XmlSchemas Schemas
        {
            get { return this._Schemas; }
            set { this._Schemas = value; }
        }

        public XmlElement PolicyElement
        {
            get;
            set;
        }

        public List<MetadataSection> OtherMetaDataDocuments
        {
            get
            {
                return _OtherMetaDataDocuments;
            }
            internal set
            {
                _OtherMetaDataDocuments = value;
            }
        }

        #region Serialize

        // This function serializes the object to a string
        public static string WriteToText(ServiceMetaDocumentPackage package)
        {
            BinaryFormatter Formatter = GetFormatter();

            using( MemoryStream S = new MemoryStream()) 
            {
                // serialize the object state
                Formatter.Serialize(S, package);
                S.Flush();
                S.Position = 0;
                // return the object state as a string
                return( Convert.ToBase64String(S.ToArray()));
            }
        }

        private static BinaryFormatter GetFormatter()
        {
            BinaryFormatter Formatter = null;
            SurrogateSelector ss = new SurrogateSelector();
            ss.AddSurrogate( typeof(ServiceMetaDocumentPackage), new StreamingContext(StreamingContextStates.All), new ServiceMetaDocumentPackageSerializationSurrogate());
            Formatter = new BinaryFormatter();
            Formatter.SurrogateSelector = ss;
            return Formatter;
        }

        // This function deserializes the object from a string
        public static ServiceMetaDocumentPackage ReadFromText(string packageAsText)
        {
            // convert the string back to a byte array used for
            // deserializing the object
            byte[] Bytes = Convert.FromBase64String( packageAsText );

            using( MemoryStream S = new MemoryStream( Bytes ))
            {

                // use the formatter helper function to create a formatter
                BinaryFormatter Formatter = GetFormatter();
                S.Seek( 0, SeekOrigin.Begin );

                // deserialize the object and return it
                return( (ServiceMetaDocumentPackage)( Formatter.Deserialize( S )));
            }
        }

        #endregion

    }

}
