namespace DynamicsCrm {
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class filter {
        
        [System.Xml.Serialization.XmlElementAttribute("condition")]
        public System.Collections.Generic.List<filterCondition> condition = new System.Collections.Generic.List<filterCondition>();
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(filterType.and)]
        public filterType type = filterType.and;
    }
}
