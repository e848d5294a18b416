using Newtonsoft.Json;
using System.CodeDom;
using System.Diagnostics;
using System.Reflection;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    [DebuggerDisplay("{GetType().Name} {Name}")]
    public class NetMetaObject : MetaBase<NetMetaElement>
    {
        // Public to be tested from C# code and other calling parts.
        public readonly NetObjectConverter Converter = new NetObjectConverter3();
        internal List<CodeTypeDeclaration> Declarations = new List<CodeTypeDeclaration>();

        public NetMetaObject()
        {
        }

        /// <summary>
        /// This is the per-use copy constructor that NetMetaCache uses for every type lookup.
        /// </summary>
        internal NetMetaObject(NetMetaObject type, string name) : base(type)
        {
            Name = name;
        }

        [XmlIgnore]
        public MemberInfo MemberInfo
        {
            get => _memberInfo;
            set
            {
                // Setting MemberInfo also builds the SetValue and GetValue delegates from it.
                _memberInfo = value;
                SetValue = value.BuildSetter();
                GetValue = value.BuildGetter();
            }
        }

        // used for building metas of arrays with one polymorphic item type
        public PolymorphicRole PolymorphicRole { get; set; }

        // needed to convert CDataObject of polymorphic objects
        // to correct .NET type in C# function/promote generated code
        [XmlIgnore]
        public int PolymorphicMemberIndex { get; set; }

        /// <summary>
        /// This is null when ObjectType is unset; in that case the forwarding properties use this
        /// instance's own fields.
        /// </summary>
        private NetMetaObject TypeMeta => (NetMetaObject)ObjectType;

        [XmlIgnore]
        [JsonIgnoreAttribute]
        public Type DotNetType
        {
            get => TypeMeta != null ? TypeMeta.DotNetType : _DotNetType;
            set
            {
                // When a type meta is present, the value is written there. Setting it on a copy
                // therefore changes the shared meta that all copies read.
                if (TypeMeta != null)
                {
                    TypeMeta.DotNetType = value;
                }
                else
                {
                    _DotNetType = value;
                }
            }
        }

        [XmlIgnore]
        public Func<object, object> GetValue { get; private set; }

        [XmlIgnore]
        public Action<object, object> SetValue { get; private set; }

        private Type _DotNetType;

        private MemberInfo _memberInfo;

        private Type _CollectionType;

        [XmlIgnore]
        [JsonIgnoreAttribute]
        public Type CollectionType
        {
            get => TypeMeta != null ? TypeMeta.CollectionType : _CollectionType;
            set
            {
                if (TypeMeta != null)
                {
                    TypeMeta.CollectionType = value;
                }
                else
                {
                    _CollectionType = value;
                }
            }
        }

        [XmlIgnore]
        public string ConverterClassName { get; set; }

        private bool _IsSingleValue;

        public bool IsSingleValue
        {
            get => TypeMeta == null ? _IsSingleValue : TypeMeta.IsSingleValue;
            set
            {
                if (TypeMeta != null)
                {
                    TypeMeta.IsSingleValue = value;
                }
                else
                {
                    _IsSingleValue = value;
                }
            }
        }

        public int ParameterIndex { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsArrayWrapper { get; set; }

        /// <summary>
        /// Searches Children for collection wrappers and Referenced for referenced wrappers,
        /// matching DotNetType exactly, not by subclass. It throws ArgumentException with the type
        /// name when nothing matches, or when the role is neither of these.
        /// </summary>
        public int GetPolymorphicMemberIndex(Type type)
        {
            if (PolymorphicRole == PolymorphicRole.CollectionWrapper)
            {
                return GetPolymorphicIndex(type, Children);
            }

            if (PolymorphicRole == PolymorphicRole.ReferencedWrapper)
            {
                return GetPolymorphicIndex(type, Referenced);
            }

            throw new ArgumentException(type.FullName);
        }

        private static int GetPolymorphicIndex(Type type, MetaObjectList<MetaBase<NetMetaElement>, NetMetaElement> items)
        {
            for (var i = 0; i < items.Count; i++)
            {
                if (((NetMetaObject)items[i]).DotNetType == type)
                {
                    return i;
                }
            }

            throw new ArgumentException(type.FullName);
        }

        /// <summary>
        /// An array wrapper expects an IList and returns a CDataObject[] with one entry per item,
        /// each converted with this meta.
        /// </summary>
        public object ToLorlavia(object obj)
        {
            return IsArrayWrapper ? WrappedCollectionToLorlavia(obj) : Converter.ToLorlavia(obj, this);
        }

        private CDataObject[] WrappedCollectionToLorlavia(object obj)
        {
            return ((System.Collections.IList)obj).Cast<object>().Select(item => Converter.ToLorlavia(item, this)).ToArray();
        }

        public object ToDotNet(IDataObject obj)
        {
            return IsArrayWrapper ? WrappedCollectionToDotNet(obj) : Converter.ToDotNet(obj);
        }

        /// <summary>
        /// Finds the child in obj named after this meta, creates an array of DotNetType (the item
        /// type) sized to that child's count, and fills it with converted items. For example, a
        /// child holding 3 items whose meta's DotNetType is Order yields Order[3]. The result is an
        /// array even when CollectionType is a List.
        /// </summary>
        private object WrappedCollectionToDotNet(IDataObject obj)
        {
            var childMeta = this;
            var childIndex = obj.Meta.GetChildIndex(childMeta.Name);
            var returnValue = (Array)Activator.CreateInstance(childMeta.DotNetType.MakeArrayType(),
                obj.GetChild(childIndex).GetCount());

            var k = 0;
            foreach (var item in obj.GetChild(childIndex).Cast<IDataObject>().Select(item => childMeta.Converter.ToDotNet(item)))
            {
                returnValue.SetValue(item, k++);
            }

            return returnValue;
        }
    }
}
