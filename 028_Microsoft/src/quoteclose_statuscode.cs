using System.CodeDom.Compiler;
using System.Runtime.Serialization;

#nullable enable
[DataContract]
[GeneratedCode("CrmSvcUtil", "5.0.9688.1533")]
public enum quoteclose_statuscode
{
    [EnumMember]
    Open = 1,
    [EnumMember]
    Completed = 2,
    [EnumMember]
    Canceled = 3,
}
