/*
 * Caches metas for the whole process: type metas keyed by Type, typeless metas in a list, and
 * method metas keyed by MethodInfo. Type lookups return a new NetMetaObject built from the cached
 * one, so each caller can set its own name and indexes. Method lookups return the cached instance
 * itself. Building happens under one shared lock. Registering a type meta also registers each
 * nested referenced and child meta that is not registered yet.
 */
using System.Collections.Concurrent;
using System.Reflection;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    public static class NetMetaCache
    {
        public const string namespaceName = "Selmerel.NetObjectBuilder";
        private static readonly object _Locker = new object();
        private static readonly ConcurrentDictionary<Type, NetMetaObject> Metas = new ConcurrentDictionary<Type, NetMetaObject>();
        private static readonly List<NetMetaObject> MetasWithoutTypes = new List<NetMetaObject>();
        private static readonly ConcurrentDictionary<MethodInfo, MethodMetaObject> Methods = new ConcurrentDictionary<MethodInfo, MethodMetaObject>();

        /// <summary>
        /// Single-value types are rebuilt on every call and never cached. The dictionary is checked
        /// again inside the lock, because another thread may have added the type after GetMeta's
        /// unlocked check.
        /// </summary>
        private static NetMetaObject Add(Type type, string name)
        {
            NetMetaObject result;
            lock (_Locker)
            {
                if (type.IsSingleValue())
                {
                    result = NetMetaBuilder.Build(type, name);
                    result.IsSingleValue = true;
                    return result;
                }

                if (Metas.TryGetValue(type, out result))
                {
                    return result;
                }
                result = NetMetaBuilder.Build(type, name);
                AddToDictionary(result);
            }
            return result;
        }

        /// <summary>
        /// The name goes on the returned copy. When this call is the first to build the type, the
        /// name is also given to the cached meta.
        /// </summary>
        public static NetMetaObject GetMeta(Type type, string name)
        {
            if (!Metas.TryGetValue(type, out var result))
            {
                result = Add(type, name);
            }

            return new NetMetaObject(result, name);
        }

        public static NetMetaObject[] GetMetasWithXmlInclude(Type type, bool toLorlaviaOnly = false)
        {
            return type.GetCustomAttributes(typeof(XmlIncludeAttribute), false)
                .Cast<XmlIncludeAttribute>()
                .Select(attribute => GetMeta(attribute.Type, attribute.Type.Name))
                .ToArray();
        }

        /// <summary>
        /// This check includes inherited XmlInclude attributes, while GetMetasWithXmlInclude reads
        /// only the type's own. An inheriting type therefore counts as polymorphic but gets only
        /// the subtype metas declared on itself.
        /// </summary>
        public static bool IsXmlPolymorphic(Type type)
        {
            return type.GetCustomAttributes(typeof(XmlIncludeAttribute), true).Length != 0;
        }

        public static NetMetaObject GetMeta(NetMetaObject meta, string name)
        {
            return new NetMetaObject(meta, name);
        }

        /// <summary>
        /// Uses double-checked lookup around the lock. The name is used only when the method is
        /// first built; later calls return the cached meta with its original name.
        /// </summary>
        public static MethodMetaObject GetMeta(MethodInfo methodInfo, string name = null)
        {
            MethodMetaObject methodMeta;
            if (Methods.TryGetValue(methodInfo, out methodMeta))
            {
                return methodMeta;
            }
            lock (_Locker)
            {
                if (Methods.TryGetValue(methodInfo, out methodMeta))
                {
                    return methodMeta;
                }
                methodMeta = NetMetaBuilder.Build(methodInfo, name);
                Methods.TryAdd(methodInfo, methodMeta);
                return methodMeta;
            }
        }

        /// <summary>
        /// Recursion stops at metas that are already registered, so shared or cyclic graphs are
        /// walked once. The first meta registered for a type is kept.
        /// </summary>
        private static void AddToDictionary(NetMetaObject meta)
        {
            if (meta.DotNetType != null ? Metas.ContainsKey(meta.DotNetType) : MetasWithoutTypes.Contains(meta))
                return;

            if (meta.DotNetType != null)
            {
                Metas.TryAdd(meta.DotNetType, meta);
            }
            else
            {
                MetasWithoutTypes.Add(meta);
            }

            foreach (NetMetaObject item in meta.Referenced)
            {
                AddToDictionary(item);
            }

            foreach (NetMetaObject item in meta.Children)
            {
                AddToDictionary(item);
            }
        }
    }
}
