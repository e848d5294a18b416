/*
 * Describes a validation setup that mirrors object metadata: an object validator holds its own
 * rule list, per-element validators and child object validators. Element validators are addressed
 * by position or by element name. A name is resolved through the metadata to its index, so the
 * list's order must match the order of the metadata's elements. The metadata reference is kept out
 * of XML, and only element indexes are serialized.
 */
using Selmerel.Core;
using System.Xml.Serialization;

namespace Selmerel.RulesEngine
{
    [Serializable]
    public class CPElementValidator
    {
        [XmlAttribute]
        public int ElementIndex;
        /// <summary>
        /// Meta is not serialized, so it must be set again after deserialization before Element is
        /// read; a null Meta makes Element throw NullReferenceException.
        /// </summary>
        [XmlIgnore]
        public CPMetaObject Meta;

        public void Validate(NetInterpreter interpreter)
        {
            return;
        }

        [XmlIgnore]
        public CPMetaElement Element
        {
            get
            {
                return Meta.Elements[ElementIndex];
            }
        }

        public CPValidationRuleList ValidationRules { get; } = new CPValidationRuleList();
    };

    [Serializable]
    public class CPElementValidatorList : System.Collections.CollectionBase
    {
        public CPElementValidatorList(CPMetaObject meta)
        {
            Meta = meta;
        }

        public CPMetaObject Meta { get; }

        public CPElementValidator this[int index]
        {
            get
            {
                return (CPElementValidator)List[index];
            }

            set
            {
                List[index] = value;
            }
        }

        public CPElementValidator this[string elementName]
        {
            get
            {
                CPMetaElement metaElement = Meta.Elements[elementName];
                // Example: if the metadata gives element Total index 3, this returns the validator
                // stored at position 3, whatever element that validator was built for.
                return this[metaElement.Index];
            }

            set
            {
                CPMetaElement metaElement = Meta.Elements[elementName];
                this[metaElement.Index] = value;
            }
        }

        public void Add(CPElementValidator validator)
        {
            List.Add(validator);
        }
    }

    [Serializable]
    public class CPObjectValidatorList : System.Collections.CollectionBase
    {
        public CPObjectValidator this[int index]
        {
            get
            {
                return (CPObjectValidator)List[index];
            }
        }

        public CPObjectValidator this[string objectName]
        {
            get
            {
                // A linear search that returns the first validator whose metadata name matches, so
                // later validators with the same name are never reached.
                foreach (CPObjectValidator validator in this)
                {
                    if (validator.Meta.Name == objectName)
                    {
                        return validator;
                    }
                }

                throw (new CPInvalidObjectException(string.Format(Localization.Localizable.Messages.InvalidObjectP0.Text, objectName)));
            }
        }

        public void Add(CPObjectValidator validator)
        {
            List.Add(validator);
        }
    }

    [Serializable]
    public class CPObjectValidator
    {
        CPElementValidatorList _Elements;
        CPValidationRuleList _ValidationRules;
        public CPObjectValidatorList Children { get; } = new CPObjectValidatorList();


        public CPObjectValidator(CPMetaObject meta)
        {
            Meta = meta;
        }

        [XmlIgnore]
        public CPMetaObject Meta { get; }

        public CPElementValidatorList Elements
        {
            get
            {
                // Created on first access and bound to the Meta held at that time.
                if (_Elements == null)
                {
                    _Elements = new CPElementValidatorList(Meta);
                }
                return _Elements;
            }
        }

        public CPValidationRuleList ValidationRules
        {
            get
            {
                if (_ValidationRules == null)
                {
                    _ValidationRules = new CPValidationRuleList();
                }
                return _ValidationRules;
            }
        }

    }
}
