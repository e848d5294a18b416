namespace DynamicsCrm {
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class filterCondition {
        
        /// <summary>
        /// The values of operators that take several (in, between), one value element each.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("value")]
        public System.Collections.Generic.List<string> value = new System.Collections.Generic.List<string>();
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string attribute;
        
        [System.Xml.Serialization.XmlAttributeAttribute("operator")]
        public Operator Operator;
        
        /// <summary>
        /// The value of a one-value operator, written as the value attribute.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("value")]
        public string valueSingle;
    }
}
