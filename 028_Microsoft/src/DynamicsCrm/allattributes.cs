namespace DynamicsCrm {
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("all-attributes", AnonymousType=true)]
    public class allattributes {
    }
}
