namespace DynamicsCrm {
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("link-entity", AnonymousType=true)]
    public class linkentity {
        
        [System.Xml.Serialization.XmlElementAttribute("attribute")]
        public System.Collections.Generic.List<attribute> attribute = new System.Collections.Generic.List<attribute>();
        
        [System.Xml.Serialization.XmlElementAttribute("filter")]
        public System.Collections.Generic.List<filter> filter = new System.Collections.Generic.List<filter>();
        
        [System.Xml.Serialization.XmlElementAttribute("order")]
        public System.Collections.Generic.List<order> order = new System.Collections.Generic.List<order>();
        
        [System.Xml.Serialization.XmlElementAttribute("link-entity")]
        public System.Collections.Generic.List<linkentity> linkentity1 = new System.Collections.Generic.List<linkentity>();
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string to;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string from;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string alias;
        
        [System.Xml.Serialization.XmlAttributeAttribute("link-type")]
        public linkType linktype;
    }
}
