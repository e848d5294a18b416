using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Diagnostics;

namespace Selmerel.Core
{
    /// <summary>
    /// Debugger view of a meta object; the proxy lists elements, referenced and child objects as
    /// arrays so they can be expanded.
    /// </summary>
    [DebuggerDisplay("{GetType().Name} {Name}")]
    [DebuggerTypeProxy(typeof(MetaObjectDebuggerProxy))]
    public class MetaObject : MetaBase<MetaElement>, IMetaObjectWithMessages, IMetaObjectWithIndicators
    {
        private const string prefix = "__Reference__";

        public MetaObject() { }

        public MetaObject(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Copies from an existing type through the base constructor; the name is replaced only
        /// when one is given, so passing null keeps the copied name.
        /// </summary>
        public MetaObject(MetaObject type, string name = null) : base(type)
        {
            if (name is not null)
            {
                Name = name;
            }
        }

        /// <summary>
        /// Each column becomes one element; the name is first made valid and then made unique
        /// within this object, so two columns that clean up to the same name do not clash.
        /// </summary>
        public MetaObject(Table table, bool canRead = true, bool canWrite = true)
        {
            Name = table.Name;
            Description = table.Descriptor?.Description;

            foreach (var column in table.Columns)
            {
                var element = new MetaElement(column.Name, column.DataType, column.Type);
                element.Name = Common.MakeValidName(element.Name);
                // Must run after the element's name is made valid, since uniqueness is checked
                // against the cleaned name.
                element.Name = this.GetUniqueName(element.Name);
                element.CanRead = canRead;
                element.CanWrite = canWrite;
                element.Description = column.Description;
                Elements.Add(element);
            }
        }

        /// <summary>
        /// Only child and referenced members are renamed here; a member of any other kind passes
        /// every check and is left unchanged.
        /// </summary>
        public void RenameMember(string currentName, string newName)
        {
            var currentNameMemberType = this.GetMemberType(currentName);
            if (currentNameMemberType == MemberType.Invalid)
            {
                throw new Exception(string.Format(Localizable.Messages.MemberP0DoesNotExistInP1.Text, currentName, Name));
            }
            // The lookup runs before the equality test, but renaming a member to its own name
            // returns without error because the clash check comes after.
            var newNameMemberType = this.GetMemberType(newName);
            if (currentName == newName) return;
            if (newNameMemberType != MemberType.Invalid)
            {
                throw new Exception(string.Format(Localizable.Messages.CannotRename_AMemberWithNameP0AlreadyExists.Text, newName));
            }

            // This check comes after the member lookups, so a null or empty new name reaches the
            // existence and clash checks first.
            if (string.IsNullOrEmpty(newName) || string.IsNullOrEmpty(Name))
            {
                throw new Exception(string.Format(Localizable.Messages.CurrentOrNewNameCannotBeNull.Text));
            }

            if (!Common.IsValidName(newName, false))
            {
                throw new Exception($"{newName} is not a valid object name.");
            }

            if (currentNameMemberType == MemberType.Child)
            {
                Children.Rename(currentName, newName);
            }
            else if (currentNameMemberType == MemberType.Referenced)
            {
                Referenced.Rename(currentName, newName);
            }
        }

        /// <summary>
        /// Visibility is stored inverted as a hide flag in Indicator; setting true clears the flag
        /// and false sets it, and other indicator bits are kept.
        /// </summary>
        public bool InboundPortVisible
        {
            get
            {
                return (Indicator & MetaObjectIndicators.HideInboundPorts) == 0;
            }
            set
            {
                Indicator = value ? Indicator & ~MetaObjectIndicators.HideInboundPorts
                                    : Indicator | MetaObjectIndicators.HideInboundPorts;
            }
        }

        public bool OutboundPortVisible
        {
            get
            {
                return (Indicator & MetaObjectIndicators.HideOutboundPorts) == 0;
            }
            set
            {
                Indicator = value ? Indicator & ~MetaObjectIndicators.HideOutboundPorts
                                    : Indicator | MetaObjectIndicators.HideOutboundPorts;
            }
        }

        public string Description { get; set; }

        /// <summary>
        /// Represents whether this object is a primitive value collection object
        /// A primitive value collection ex: list of int, list of string etc.
        /// </summary>
        public bool IsPrimitiveValueCollection { get; set; }

        public bool IsEmbeddedMember { get; set; }

        public MetaObjectIndicators Indicator { get; set; }

        /// <summary>
        /// Adds an element to the <see cref="MetaObject"/>, applying the given default value.
        /// Simplifies the code for creating and adding an element in one go.
        /// </summary>
        /// <param name="name">Field/Element Name</param>
        /// <param name="dataType">Field data type</param>
        /// <param name="defaultValue">Default value for field if applicable.</param>
        public MetaElement AddElement(string name, DataType dataType = DataType.String, string defaultValue = null)
        {
            var element = new MetaElement(name, dataType);
            AddElement(element, defaultValue);
            return element;
        }

        /// <summary>
        /// Adds an element to the <see cref="MetaObject"/>, applying the given default value.
        /// </summary>
        /// <param name="element">The element to be added.</param>
        /// <param name="defaultValue">Default value for field if applicable.</param>
        public void AddElement(MetaElement element, string defaultValue = null)
        {
            // A default is kept only if it converts to the element's system type; an unconvertible
            // default is dropped silently and the element is still added.
            if (defaultValue != null)
            {
                var propType = element.DataType.GetSystemType();
                if (ValueConverter.IsValueValidForType(defaultValue, propType, false))
                    element.DefaultValue = defaultValue;
            }

            Elements.Add(element);
        }

        /// <summary>
        /// Adds an element to the <see cref="MetaObject"/>, with the CanWrite value set to false to
        /// mark it as read only.
        /// </summary>
        /// <param name="name">Field/Element Name</param>
        /// <param name="dataType">Field data type</param>
        public MetaElement AddReadOnlyElement(string name, DataType dataType = DataType.String)
        {
            var element = new MetaElement(name, dataType)
            {
                CanWrite = false
            };
            Elements.Add(element);

            return element;
        }

        /// <summary>
        /// Creates a new element and add to set this field with the given default value.
        /// </summary>
        /// <param name="name">Name of the new element</param>
        /// <param name="defaultValue">Default value for the field</param>
        /// <param name="dataType">Data type of the field</param>
        public MetaElement AddElementWithDefault(string name, string defaultValue, DataType dataType = DataType.String)
        {
            var element = new MetaElement(name, dataType)
            {
                DefaultValue = defaultValue
            };
            Elements.Add(element);

            return element;
        }

        /// <summary>
        /// Sets default value of a given element.
        /// </summary>
        /// <param name="name">The Name of the element in this Metaobject.</param>
        /// <param name="value">The value to be set as the default.</param>
        public void SetDefaultValue(string name, string value)
            => ((MetaElement)Elements[name]).DefaultValue = value;

    }

    [DebuggerDisplay("{GetType().Name} {Name}")]
    public class NullMeta : MetaObject
    {
        public NullMeta()
        {
            Name = "NullMeta";
        }
    }

    public class MetaObjectDebuggerProxy
    {
        private MetaObject meta;

        public MetaObjectDebuggerProxy(MetaObject meta)
        {
            this.meta = meta;
        }

        public string Name => meta.Name;
        public MetaElement[] Elements => meta.Elements.ToArray();

        public IMetaObject[] Referenced => meta.Referenced.OfType<IMetaObject>().ToArray();

        public IMetaObject[] Children => meta.Children?.OfType<IMetaObject>().ToArray();
    }
}
