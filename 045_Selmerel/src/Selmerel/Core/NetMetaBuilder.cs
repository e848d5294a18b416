/*
 * Builds NetMetaObject trees from reflected .NET types and methods: single values become elements,
 * other objects become referenced metas, and collections become children. Build(MethodInfo) is the
 * entry point for methods. It describes the return type as Outbound, the parameters as Inbound,
 * and creates a Display meta that references both. Build(Type, name) handles types, walking their
 * public properties and fields. Nested referenced and collection members are obtained through
 * NetMetaCache.GetMeta, which calls back into Build for types not yet cached and returns per-use
 * copies. Types carrying XmlInclude become polymorphic wrappers that list their subtype metas, and
 * a static name stack stops referenced properties from recursing without end.
 */
using System.Collections;
using System.Reflection;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    internal class TypesBuiltList : Dictionary<Type, NetMetaObject>
    {
    }

    public class NetMetaBuilder
    {
        // Some of the returned values should need localization, hence hard coding these specific strings.
        private const string STR_Output = "Output";
        private const string STR_Input = "Input";
        private const string STR_Value = "Value";

        /// <summary>
        /// The name parameter becomes Display's Name and, for a single-parameter method, that
        /// parameter entry's Name. The Inbound/Outbound order in Display must stay as built,
        /// because MethodMetaObject converts results by position.
        /// </summary>
        public static MethodMetaObject Build(MethodInfo methodInfo, string name)
        {
            var ret = new MethodMetaObject { MethodInfo = methodInfo };
            if (methodInfo.ReturnType != typeof(void))
            {
                var outputType = methodInfo.ReturnType;
                // An enumerable return type is described by its item type, so Outbound covers one
                // item and Invoke converts each item separately. For example, List<Order> produces
                // an Outbound built for Order.
                if (outputType.IsEnumerable())
                {
                    ret.ReturnsEnumerable = true;
                    outputType = GetCollectionItemType(outputType);
                }

                // A single-value return type gets an Output meta with one Value element, flagged
                // IsSingleValue. Any other type is built as a full object named Output.
                ret.Outbound = outputType.IsSingleValue() ? BuildSingleValueOutput(outputType) : Build(outputType, STR_Output);
            }

            var parameters = methodInfo.GetParameters();
            // A method carrying FunctionWithPropertiesAttribute reserves its last parameter for
            // the properties object that Invoke appends, so that parameter is not described. For
            // example, Foo(int a, object props) gives paramCount 1.
            int paramCount = ret.IsWithProperties ? parameters.Length - 1 : parameters.Length;
            // With exactly one parameter, that parameter's type meta becomes Inbound directly,
            // renamed Input, and ConvertParamsToNet may convert the whole object as the single
            // argument. With more parameters, BuildInbound builds a container with one member per
            // parameter.
            if (paramCount == 1)
            {
               
                ret.Inbound = Build(GetParameterType(parameters[0]), parameters[0].Name);
                ret.Inbound.Name = STR_Input;
                ret.Parameters.Add(new MethodMetaParameter
                {
                    Name = name,
                    Index = 0,
                    Type = GetParameterType(parameters[0]),
                    MemberType = MemberType.Referenced,
                    MetaObject = ret.Inbound
                });

            }
            else if (paramCount > 0)
            {
                ret.Inbound = BuildInbound(ret, STR_Input, parameters, ret.IsWithProperties);
            }


            // Display holds Inbound then Outbound as referenced objects;
            // ConvertReturnValueToLorlavia relies on this order.
            ret.Display = new NetMetaObject() { Name = name };
            if (ret.Inbound != null)
            {
                ret.Display.Referenced.Add(ret.Inbound);
            }

            if (ret.Outbound != null)
            {
                ret.Display.Referenced.Add(ret.Outbound);
            }

            return ret;
        }

        private static NetMetaObject BuildSingleValueOutput(Type type)
        {
            var meta = new NetMetaObject { Name = STR_Output, IsSingleValue = true };
            AddElement(STR_Value, type, meta);
            return meta;
        }

        /// <summary>
        /// Each parameter becomes a child, an element or a referenced meta depending on its type.
        /// Each one is stamped with ParameterIndex, its position in the signature, which
        /// ConvertParamsToNet uses to put values back in order. For example, F(int a, Bar b, int[]
        /// c) gives a → Elements[0] with index 0, b → Referenced[0] with index 1, and c →
        /// Children[0] with index 2.
        /// </summary>
        private static NetMetaObject BuildInbound(MethodMetaObject methodMeta, string name, ParameterInfo[] parameters,
            bool isWithProperties)
        {
            var inbound = new NetMetaObject { Name = name };
            var parameterIndex = -1;
            var paramCount = isWithProperties ? parameters.Length - 1 : parameters.Length;
            for (var i = 0; i < paramCount; i++)
            {
                var parameterInfo = parameters[i];
                var parameterType = GetParameterType(parameterInfo);
                ++parameterIndex;

                if (parameterType.IsCollection())
                {
                    var meta = Build(parameterType, parameterInfo.Name);
                    meta.ParameterIndex = parameterIndex;
                    inbound.Children.Add(meta);
                    methodMeta.Parameters.Add(CreateCollectionParameter(inbound, parameterInfo, meta));
                }
                else if (parameterType.IsSingleValue())
                {
                    AddElement(parameterInfo.Name, GetParameterType(parameterInfo), inbound);
                    methodMeta.Parameters.Add(CreateSingleValueParameter(name, inbound, parameterInfo));
                    // AddElement appends, so the last element is the one just added for this
                    // parameter.
                    inbound.Elements[inbound.Elements.Count - 1].ParameterIndex = parameterIndex;
                }
                else
                {
                    var meta = Build(GetParameterType(parameterInfo), parameterInfo.Name);
                    meta.ParameterIndex = parameterIndex;

                    inbound.Referenced.Add(meta);
                    methodMeta.Parameters.Add(CreateReferencedParameter(inbound, parameterInfo, meta));
                }
            }

            return inbound;
        }

        /// <summary>
        /// Index is taken as Count - 1 of the matching Inbound list, so these helpers must be
        /// called right after the meta or element has been added there, as BuildInbound does.
        /// </summary>
        private static MethodMetaParameter CreateReferencedParameter(NetMetaObject inbound, ParameterInfo parameter, NetMetaObject paramMeta)
        {
            return new MethodMetaParameter
            {
                Name = parameter.Name,
                Index = inbound.Referenced.Count - 1,
                Type = GetParameterType(parameter),
                MemberType = MemberType.Referenced,
                MetaObject = paramMeta,
                IsOut = parameter.IsOut,
            };

        }

        private static MethodMetaParameter CreateSingleValueParameter(string name, NetMetaObject inbound, ParameterInfo parameter)
        {
            return new MethodMetaParameter
            {
                Name = parameter.Name,
                Index = inbound.Elements.Count - 1,
                Type = GetParameterType(parameter),
                MemberType = MemberType.Element,
                MetaObject = null,
                IsOut = parameter.IsOut,
            };
        }

        private static MethodMetaParameter CreateCollectionParameter(NetMetaObject inbound, ParameterInfo parameter, NetMetaObject paramMeta)
        {
            return new MethodMetaParameter
            {
                Name = parameter.Name,
                Index = inbound.Children.Count - 1,
                Type = GetParameterType(parameter),
                MemberType = MemberType.Child,
                MetaObject = paramMeta,
                IsOut = parameter.IsOut,
            };

        }

        /// <summary>
        /// Parameter types for ref and out parameters are unwrapped, so int&amp; is described as
        /// int.
        /// </summary>
        private static Type GetParameterType(ParameterInfo info)
        {
            if (info.ParameterType.IsByRef)
            {
                return info.ParameterType.GetElementType();
            }

            return info.ParameterType;
        }

        internal static NetMetaObject Build(Type type, string name)
        {
            return type.IsCollection() ? BuildArrayWrapper(type, name) : BuildObject(type, name);
        }

        private static NetMetaObject BuildObject(Type type, string name)
        {
            var meta = new NetMetaObject
            {
                DotNetType = type,
                Name = name
            };

            if (type.IsSingleValue())
            {
                meta.IsSingleValue = true;
                AddElement(name, type, meta);
            }
            else
            {
                AddProperties(type, meta);
            }
            return meta;
        }

        /// <summary>
        /// The returned meta describes the item type. It is flagged IsArrayWrapper and remembers
        /// the original collection type, and NetMetaObject uses its item DotNetType to create
        /// arrays when converting. A null name falls back to the item type's name.
        /// </summary>
        private static NetMetaObject BuildArrayWrapper(Type type, string name)
        {
            var itemsType = GetCollectionType(type);
            var result = Build(itemsType, name ?? itemsType.Name);
            result.IsArrayWrapper = true;
            result.CollectionType = type;
            return result;
        }

        /// <summary>
        /// Examples: int[] gives int; a class deriving from List&lt;Order&gt; gives Order;
        /// Dictionary&lt;K,V&gt; gives K, the first generic argument; a non-generic, non-array type
        /// gives null.
        /// </summary>
        public static Type GetCollectionType(Type collectionType)
        {
            if (collectionType.HasElementType)
            {
                return collectionType.GetElementType();
            }

            var baseType = collectionType.BaseType;
            if (baseType != null
                && baseType.IsGenericType
                && collectionType.BaseType.GetGenericTypeDefinition() == typeof(List<>))
            {
                return collectionType.BaseType.GetGenericArguments()[0];
            }

            if (collectionType.IsGenericType)
            {
                return collectionType.GetGenericArguments()[0];
            }

            return null;
        }

        /// <summary>
        /// A single-value type gets one Value element and is flagged IsSingleValue. Any other type
        /// gets one member for each public instance property or field that passes ShouldSkip.
        /// </summary>
        private static void AddProperties(Type type, NetMetaObject meta)
        {
            if (type.IsSingleValue())
            {
                AddElement(STR_Value, type, meta);
                meta.IsSingleValue = true;
                return;
            }
            // GetMembers with these flags also returns methods, events and constructors.
            // ShouldSkip drops them, so only properties and fields are classified.
            var props = type.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy).Where(memberInfo => !ShouldSkip(memberInfo)).ToArray();
            foreach (var prop in props)
            {
                if (prop.GetMemberClass().IsSingleValue())
                {
                    BuildValueTypeProperty(prop, meta);
                }

                else if (prop.GetMemberClass().IsCollection())
                {
                    BuildCollectionProperty(prop, meta);
                }
                else
                {
                    BuildReferencedProperty(prop, meta);
                }
            }
        }

        /// <summary>
        /// A member is skipped if it is not a property or field, or if it is an
        /// IExtensibleDataObject-named property or an indexer. It is also skipped if it is hidden
        /// by HideElementAttribute, XmlIgnore or Browsable(false), or if its type is an interface
        /// or abstract, since there is no concrete type to describe.
        /// </summary>
        private static bool ShouldSkip(MemberInfo prop)
        {
            if (!(prop is PropertyInfo || prop is FieldInfo))
            {
                return true;
            }

            if (IsExtensibleDataObjectProperty(prop))
            {
                return true;
            }

            if (IsUnsupportedMember(prop))
            {
                return true;
            }

            if (prop.HasAttribute(typeof(HideElementAttribute), true))
            {
                return true;
            }

            var propType = prop.GetMemberClass();
            if (propType.IsInterface || propType.IsAbstract)
            {
                return true;
            }

            foreach (var attrib in prop.GetCustomAttributes(true))
            {
                if (attrib is XmlIgnoreAttribute)
                {
                    return true;
                }

                if (attrib is System.ComponentModel.BrowsableAttribute browsableAttrib && !browsableAttrib.Browsable)
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsUnsupportedMember(MemberInfo member)
        {
            if (!(member is PropertyInfo))
            {
                return false;
            }

            if (((PropertyInfo)member).GetIndexParameters().Length != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The match is by name only, against the properties declared on IExtensibleDataObject. A
        /// property with such a name is skipped whatever type declares it.
        /// </summary>
        private static bool IsExtensibleDataObjectProperty(MemberInfo memberInfo)
        {
            if (!(memberInfo is PropertyInfo))
            {
                return false;
            }

            return typeof(System.Runtime.Serialization.IExtensibleDataObject)
                .GetProperties()
                .Any(propInfo => propInfo.Name == memberInfo.Name);
        }

        // keeps track of svc template properties which were added
        // to processed property names
        private static readonly Stack<string> _ReferencedPropertyNames = new Stack<string>();

        /// <summary>
        /// Adds nothing if the parent already has a referenced member of this name. It also adds
        /// nothing if a property of this name is still being built higher up the current recursion,
        /// which keeps a type such as Node with a Node Parent property from recursing forever.
        /// Because the check uses names only, a nested property sharing an ancestor's name is
        /// skipped too. Push and Pop bracket the build, and every exit after the push pops.
        /// </summary>
        private static void BuildReferencedProperty(MemberInfo memberInfo, NetMetaObject meta)
        {
            if (meta.Referenced.Contains(memberInfo.Name))
            {
                return;
            }

            if (_ReferencedPropertyNames.Contains(memberInfo.Name))
            {
                return;
            }

            _ReferencedPropertyNames.Push(memberInfo.Name);

            // A member whose ReflectedType is null, an interface or abstract adds no referenced
            // meta.
            if (memberInfo.ReflectedType == null || memberInfo.ReflectedType.IsInterface || memberInfo.ReflectedType.IsAbstract)
            {
                _ReferencedPropertyNames.Pop();
                return;
            }

            var propType = memberInfo.GetMemberClass();
            var readOnly = memberInfo.IsReadonlyMember();
            var name = memberInfo.Name;

            var result = BuildObject(propType, readOnly, name, MemberType.Referenced);
            // Setting MemberInfo on the returned copy builds its getter and setter delegates.
            result.MemberInfo = memberInfo;

            meta.Referenced.Add(result);

            _ReferencedPropertyNames.Pop();
        }

        /// <summary>
        /// For collection members, the polymorphism check uses the item type; for others, it uses
        /// the member type. Non-polymorphic members get a per-use copy of the cached type meta, and
        /// IsReadOnly is set on that copy.
        /// </summary>
        private static NetMetaObject BuildObject(Type type, bool readOnly, string name, MemberType memberType)
        {
            if (NetMetaCache.IsXmlPolymorphic(memberType == MemberType.Child ? GetCollectionItemType(type) : type))
            {
                return BuildPolymorphic(type, readOnly, name, memberType);
            }

            var result = NetMetaCache.GetMeta(type, name);
            result.IsReadOnly = readOnly;
            return result;
        }

        private static NetMetaObject BuildPolymorphic(Type type, bool readOnly, string name,
            MemberType memberType)
        {
            var meta = new NetMetaObject
            {
                DotNetType = type,
                Name = name,
                IsReadOnly = readOnly,
                PolymorphicRole = memberType == MemberType.Child ?
                        PolymorphicRole.CollectionWrapper :
                        PolymorphicRole.ReferencedWrapper
            };

            AddPolymorphicItems(type, memberType, meta);

            return meta;
        }

        /// <summary>
        /// Returns with no items added when the item type carries no XmlInclude. Otherwise each
        /// subtype meta, each a per-use copy from the cache, goes into Referenced for referenced
        /// members or into Children for collections.
        /// </summary>
        private static void AddPolymorphicItems(Type type, MemberType memberType, NetMetaObject meta)
        {
            var itemType = memberType == MemberType.Child ? GetCollectionItemType(type) : type;
            if (!NetMetaCache.IsXmlPolymorphic(itemType))
            {
                return;
            }
            meta.PolymorphicRole = memberType == MemberType.Referenced ?
                    PolymorphicRole.ReferencedWrapper :
                    PolymorphicRole.CollectionWrapper;

            foreach (var subMeta in NetMetaCache.GetMetasWithXmlInclude(itemType))
            {
                if (memberType == MemberType.Referenced)
                {
                    meta.Referenced.Add(subMeta);
                }
                else
                {
                    meta.Children.Add(subMeta);
                }
            }
        }

        private static void BuildCollectionProperty(MemberInfo memberInfo, NetMetaObject parent)
        {
            var propType = memberInfo.GetMemberClass();
            var name = memberInfo.Name;
            var readOnly = memberInfo.IsReadonlyMember();

            var meta = BuildObject(propType, readOnly, name, MemberType.Child);
            meta.IsReadOnly = memberInfo.IsReadonlyMember();
            meta.MemberInfo = memberInfo;
            // A polymorphic collection wrapper is stored under the parent's Referenced, with its
            // subtype metas in its own Children. A plain collection goes into the parent's
            // Children.
            if (meta.PolymorphicRole == PolymorphicRole.CollectionWrapper)
            {
                parent.Referenced.Add(meta);
            }
            else
            {
                parent.Children.Add(meta);
            }
        }

        /// <summary>
        /// For an array, this is the element type; otherwise it is the type of the public Item
        /// property, the indexer. For example, List&lt;Order&gt; gives Order.
        /// </summary>
        private static Type GetCollectionItemType(Type memberType)
        {
            return memberType.IsArray ? memberType.GetElementType()
                       : memberType.GetProperty("Item").PropertyType;
        }

        /// <summary>
        /// The element's MemberInfo is set so that its getter and setter delegates exist. Its flags
        /// come from the IsReadonlyMember and IsWriteableMember helpers.
        /// </summary>
        private static void BuildValueTypeProperty(MemberInfo memberInfo, NetMetaObject meta)
        {
            var element = AddElement(memberInfo.Name, memberInfo.GetMemberClass(), meta);
            element.MemberInfo = memberInfo;
            if (!memberInfo.IsReadonlyMember()) element.Flags |= NetMetaElementFlags.CanRead;
            if (memberInfo.IsWriteableMember()) element.Flags |= NetMetaElementFlags.CanWrite;
        }

        /// <summary>
        /// DataType is derived from the .NET type by GetDataTypeForNetType. The element is appended
        /// to the end of meta.Elements, which callers rely on to find it.
        /// </summary>
        private static NetMetaElement AddElement(string name, Type type, NetMetaObject meta)
        {
            var element = new NetMetaElement(type, name)
            {
                DataType = type.GetDataTypeForNetType()
            };
            meta.Elements.Add(element);
            return element;
        }
    }
}
