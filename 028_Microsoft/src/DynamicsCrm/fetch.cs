namespace DynamicsCrm {
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class fetch {
        
        [System.Xml.Serialization.XmlElementAttribute("entity")]
        public System.Collections.Generic.List<fetchschemaFetchEntity> entity = new System.Collections.Generic.List<fetchschemaFetchEntity>();
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string mapping;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool distinct;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string aggregate;
    }
}
