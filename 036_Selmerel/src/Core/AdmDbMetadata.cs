/*
 * Carries reader and database metadata between components: AdmReaderMetadata stores a MetaObject
 * only as XML text, serialized in SetMeta and parsed back on every GetMeta call, while
 * AdmDbMetadata is a plain serializable bag of a database's tables, data model info and cache
 * freshness.
 */
using System;

namespace Selmerel.Core;


public class AdmReaderMetadata
{
	public AdmReaderMetadata()
	{

	}

    public string MetaXml { get; set; }
    

    public AdmReaderMetadata(MetaObject meta)
    {
        SetMeta(meta);
    }

    public void SetMeta(MetaObject meta)
    {
        MetaXml = XmlConverter.ClassObjectToXml(meta);
    }
    public MetaObject GetMeta()
    {
        // Null, empty or whitespace XML returns null without attempting a parse.
        if (!string.IsNullOrWhiteSpace(MetaXml)) return XmlConverter.XmlToClassObject<MetaObject>(MetaXml);
        else return null;
    }

}



[Serializable]
public class AdmDbMetadata
{

    public string DatabaseName { get; set; }
    public Table[] Tables { get; set; }
    public DatabaseInfo DatamodelDbInfo { get; set; }
    public string DataModelInfoXml { get; set; }
    public FileType DataModelFileType { get; set; }

    public DateTime ClientCopyDateTime { get; set; }
    public bool CacheIsFresh { get; set; }
    public DateTime UpdateDtTm { get; set; }


}
