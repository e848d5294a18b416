using System.Runtime.Serialization;

namespace Selmerel.Core;


/// <summary>
/// Represents an OpenApi MetaElement
/// </summary>
[Serializable, DataContract]
public class OpenApiMetaElement: MetaElement
{
    [DataMember]
    public string Content { get; set; } = string.Empty;

    [DataMember]
    public string ContentType { get; set; } = string.Empty;

    [DataMember]
    public string DestinationFolder { get; set; } = string.Empty;

    [DataMember]
    public string DefaultName { get; set; } = string.Empty;

    /// <summary>
    /// Initializes the OpenApiMetaElement with default values.
    /// </summary>
    public OpenApiMetaElement() { }



    /// <summary>
    /// Initializes a new instance of the OpenApiMetaElement class with the specified name and string value.
    /// </summary>
    /// <param name="content"></param>
    public OpenApiMetaElement(string name, string content) : base(name, DataType.String)
    {
        Content = content;
    }

    public OpenApiMetaElement(string name, string content, MultipartFieldType restFieldType) : base(name, DataType.String)
    {
        Content = content;
        RestFieldType = restFieldType;
    }




    /// <summary>
    /// Initializes a new instance of the OpenApiMetaElement class with the specified parameters.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="dataType"></param>
    /// <param name="restFieldType">"data", "file"</param>
    /// <param name="content"></param>
    /// <param name="contentType"></param>
    /// <param name="folder"></param>
    /// <param name="defaultName"></param>
    public OpenApiMetaElement(string name, DataType dataType, MultipartFieldType restFieldType, string content, string contentType, string folder, string defaultName) : base(name, dataType)
    {
        RestFieldType = restFieldType;
        Content = content;
        ContentType = contentType;
        DestinationFolder = folder;
        DefaultName = defaultName;
    }

    [DataMember]
    public MultipartFieldType RestFieldType { get; set; }


}
