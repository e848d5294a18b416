/*
 * Supplies System.ComponentModel property descriptions for DynamicDataObject, built from its meta
 * rather than from reflection. The provider is attached through the TypeDescriptionProvider
 * attribute on DynamicDataObject. The descriptor lists elements, referenced objects and children,
 * in that order. Each property reads and writes through the object's string indexer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;

namespace Selmerel.Core
{
    public class DataObjectTypeDescriptionProvider : TypeDescriptionProvider
    {
        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            // Only actual DynamicDataObject instances get the meta-based descriptor; a null
            // instance or any other type uses the default.
            if (instance is DynamicDataObject dynamicDataObject)
            {
                // A new descriptor is created on every request, from the wrapped object's current
                // meta.
                return new DataObjectTypeDescriptor(dynamicDataObject.UnderlyingObject.Meta);
            }

            return base.GetTypeDescriptor(objectType, instance);
        }
    }

    public class DataObjectTypeDescriptor : CustomTypeDescriptor
    {
        private readonly IMetaObject _meta;

        public DataObjectTypeDescriptor(IMetaObject meta)
        {
            _meta = meta;
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            // The Cast to PropertyDescriptor makes the list's element type broad enough for the
            // later AddRange calls.
            var properties = _meta.Elements
                .Cast<IMetaElement>()
                .Select(element => new DataObjectPropertyDescriptor(element))
                .Cast<PropertyDescriptor>()
                .ToList();

            properties.AddRange(
                _meta.Referenced.Cast<IMetaObject>().Select(referenced => new DataObjectPropertyDescriptor(referenced)));
            properties.AddRange(_meta.Children.Cast<IMetaObject>().Select(child => new DataObjectPropertyDescriptor(child)));

            return new PropertyDescriptorCollection(properties.ToArray());
        }
    }

    public partial class DataObjectPropertyDescriptor : PropertyDescriptor
    {
        private readonly INamed _namedMember;

        /// <summary>
        /// The property name is the meta member's name, and no attributes are attached.
        /// </summary>
        public DataObjectPropertyDescriptor(INamed namedMember)
            : base(namedMember.Name, null)
        {
            _namedMember = namedMember;
        }

        public override Type ComponentType => typeof(DynamicDataObject);
        public override bool IsReadOnly => false;

        /// <summary>
        /// Meta elements report their declared Type and meta objects report DynamicDataObject; any
        /// other INamed reports DynamicDataCollection.
        /// </summary>
        public override Type PropertyType => _namedMember switch
        {
            IMetaElement metaElement => metaElement.Type,
            IMetaObject _ => typeof(DynamicDataObject),
            _ => typeof(DynamicDataCollection)
        };

        public override bool CanResetValue(object component) => false;

        /// <summary>
        /// A null component gives null; an unknown name makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public override object GetValue(object component)
        {
            var dynamicDataObject = (DynamicDataObject)component;
            return dynamicDataObject?[_namedMember.Name];
        }

        /// <summary>
        /// Intentionally does nothing, matching CanResetValue returning false.
        /// </summary>
        public override void ResetValue(object component)
        {
        }

        /// <summary>
        /// Goes through the indexer setter, so element and referenced names can be set, while child
        /// names throw KeyNotFoundException.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            var dynamicDataObject = (DynamicDataObject)component;
            dynamicDataObject[_namedMember.Name] = value;
        }

        public override bool ShouldSerializeValue(object component) => true;
    }
}
