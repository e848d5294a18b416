/*
 * Converts a ServiceMetaDocumentPackage to and from four string entries in a SerializationInfo,
 * acting as its ISerializationSurrogate. GetObjectData writes the WSDL description through
 * ServiceDescription.Write, and the schemas, policy element and other metadata sections through
 * XmlConverter.GetXml. Any null part is stored as an empty string. SetObjectData reads the same
 * four keys back into the object it is given, turning empty strings into null or into empty
 * collections.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Selmerel.Core;
using System.ServiceModel.Description;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Xml;
using System.Web.Services.Description;
using System.IO;
using ServiceDescription = System.Web.Services.Description.ServiceDescription;

namespace WcfSamples.DynamicProxy
{
	sealed class ServiceMetaDocumentPackageSerializationSurrogate : ISerializationSurrogate
	{
		/// <summary>
		/// These key names are shared by writing and reading; renaming one makes data written under
		/// the old name unreadable.
		/// </summary>
		const string _DescriptionName = "Description";
		const string _SchemaName = "Schema";				
		const string _PolicyElementName = "Policy";
		const string _OtherMetaSections = "Other";
				

		public void GetObjectData(object obj, SerializationInfo info, StreamingContext	 context)
		{
            ServiceMetaDocumentPackage smdp = (ServiceMetaDocumentPackage)obj;
			info.AddValue(_DescriptionName, SerializeDescription(smdp.Description));
			info.AddValue(_SchemaName, SerializeSchema(smdp.Schemas));
			info.AddValue(_PolicyElementName, SerializePolicyElement(smdp.PolicyElement));
			info.AddValue(_OtherMetaSections, SerializeOtherMetaSections(smdp.OtherMetaDataDocuments));
        }
		
	    private string SerializeOtherMetaSections(List<MetadataSection> list)
	    {
		    return SerializeStandardObject(list);
        }

	    private string SerializePolicyElement(XmlElement xmlElement)
	    {
		    return SerializeStandardObject(xmlElement);
	    }

	    private string SerializeSchema(XmlSchemas xmlSchema)
	    {
		    return SerializeStandardObject(xmlSchema);
	    }

	    /// <summary>
	    /// Null becomes an empty string, which DeserializeStandardObject maps back to default(T).
	    /// </summary>
	    private string SerializeStandardObject(object toSerialize)
	    {
		    if (toSerialize == null)
		    {
			    return string.Empty;
		    }
		    return XmlConverter.GetXml(toSerialize);
	    }

        private string SerializeDescription(ServiceDescription serviceDescription)
		{
			if(serviceDescription == null)
			{
				return string.Empty;
			}
			// The WSDL text is collected in memory and returned as one string.
			StringWriter sw = new StringWriter();
			serviceDescription.Write(sw);
			return sw.GetStringBuilder().ToString();
		}
        

		public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
		{
            ServiceMetaDocumentPackage smdp = (ServiceMetaDocumentPackage)obj;									
			smdp.Description = DeserializeDescription(info.GetString(_DescriptionName));
			smdp.Schemas = DeserializeSchema(info.GetString(_SchemaName));
		    smdp.PolicyElement = DeserializePolicyElement(info.GetString(_PolicyElementName));
		    smdp.OtherMetaDataDocuments = DeserializeMetaSectionList(info.GetString(_OtherMetaSections));

		    // The passed object is filled in place, so null is returned rather than a new
		    // instance.
		    return null;

		}

	    private List<MetadataSection> DeserializeMetaSectionList(string listText)
	    {
            // Empty or missing text yields null here, so a new empty list is returned instead and
            // callers always get a list.
            List<MetadataSection> metadataSectionResult = DeserializeStandardObject<List<MetadataSection>>(listText);
	        if (metadataSectionResult != null)
	        {
	            return metadataSectionResult;
	        }

	        return new List<MetadataSection>();
	    }

	    private XmlElement DeserializePolicyElement(string policyText)
	    {
		    // Unlike schemas and sections, the policy element stays null when no text was stored.
		    return DeserializeStandardObject<XmlElement>(policyText);
	    }

	    private XmlSchemas DeserializeSchema(string schemaText)
	    {
            XmlSchemas schemaResult = DeserializeStandardObject<XmlSchemas>(schemaText);
	        if (schemaResult != null)
	        {
	            return schemaResult;
	        }

	        return new XmlSchemas();
	    }
        
        private T DeserializeStandardObject<T>(string toDeserialize)
        {
	        // For the reference types used here, default(T) is null.
	        if (string.IsNullOrEmpty(toDeserialize))
	        {
	            return default(T);
	        }
	        return (T)XmlConverter.XmlToClassObject(toDeserialize, typeof(T));
        }

	    private ServiceDescription DeserializeDescription(string descriptionAsText)
        {
			// An empty string means the description was null when it was written.
			if(string.IsNullOrEmpty(descriptionAsText))
			{
				return null;
			}
			using(StringReader readerStream = new StringReader(descriptionAsText))
			{
				return ServiceDescription.Read(readerStream);
			}
        }

	
    }
}
