/*
 * Points to one element of a business object by object name and element name, with a path, a
 * sequence, a hidden flag and a validation-type flag for use in a query. The element itself is
 * looked up in the global meta model on first use and then kept.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    [Serializable]
    [DebuggerDisplay("{BaseElementName}")]
    public class CPMetaQueryElement
    {
        /// <summary>
        /// Stays null until BaseElement is first read.
        /// </summary>
        private CPMetaElement _BaseElement;
        private string _BaseElementName;
        private bool _IsHidden;
        private bool _IsValidationType;
        private string _ObjectName;
        private string _Path;
        private int _Sequence;

        [XmlIgnore]
        public CPMetaElement BaseElement
        {
            get
            {
                // The lookup uses whatever ObjectName and BaseElementName hold at that moment;
                // changing either one afterwards does not clear the element already found.
                if (_BaseElement == null)
                    SetBaseElement(_ObjectName, _BaseElementName);
                return _BaseElement;
            }
        }

        [XmlAttribute]
        public string ObjectName
        {
            get { return _ObjectName; }
            set { _ObjectName = value; }
        }

        [XmlAttribute]
        public string BaseElementName
        {
            get { return _BaseElementName; }
            set { _BaseElementName = value; }
        }

        [XmlAttribute]
        public string Path
        {
            get { return _Path; }
            set { _Path = value; }
        }

        [XmlAttribute]
        public int Sequence
        {
            get { return _Sequence; }
            set { _Sequence = value; }
        }

        [XmlAttribute]
        public bool IsHidden
        {
            get { return _IsHidden; }
            set { _IsHidden = value; }
        }

        [XmlAttribute]
        public bool IsValidationType
        {
            get { return _IsValidationType; }
            set { _IsValidationType = value; }
        }

        [XmlIgnore]
        public int Index => BaseElement.Index;


        /// <summary>
        /// Allows a query element to be passed wherever a CPMetaElement is expected; a null query
        /// element raises NullReferenceException here.
        /// </summary>
        public static implicit operator CPMetaElement(CPMetaQueryElement val)
        {
            return val.BaseElement;
        }

        /// <summary>
        /// An unknown object or element name fails in the indexers of the model and element lists,
        /// not here.
        /// </summary>
        private void SetBaseElement(string objectName, string elementName)
        {
            CPMetaObject metaObject = CPMetaModel.Instance.MetaObjects[objectName];
            _BaseElement = metaObject.Elements[elementName];
        }
    }
}
