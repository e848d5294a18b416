namespace DynamicsCrm {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class fetchschemaFetchEntity {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name;
        
        [System.Xml.Serialization.XmlElementAttribute("all-attributes")]
        public System.Collections.Generic.List<allattributes> allattributes = new System.Collections.Generic.List<allattributes>();
        
        [System.Xml.Serialization.XmlElementAttribute("attribute")]
        public System.Collections.Generic.List<attribute> attribute = new System.Collections.Generic.List<attribute>();
        
        [System.Xml.Serialization.XmlElementAttribute("filter")]
        public System.Collections.Generic.List<filter> filter = new System.Collections.Generic.List<filter>();
        
        [System.Xml.Serialization.XmlElementAttribute("link-entity")]
        public System.Collections.Generic.List<linkentity> linkentity = new System.Collections.Generic.List<linkentity>();
        
        [System.Xml.Serialization.XmlElementAttribute("order")]
        public System.Collections.Generic.List<order> order = new System.Collections.Generic.List<order>();
        
        public fetchschemaFetchEntity() {
        }
    }
}
