namespace DynamicsCrm {
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class order {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string attribute;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool descending;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool descendingSpecified;
    }
}
