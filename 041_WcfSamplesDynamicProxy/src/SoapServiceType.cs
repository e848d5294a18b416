using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace WcfSamples.DynamicProxy
{
    /// <summary>
    /// The type of a <see cref="DynamicProxy"/> for one WSDL port: it is <see cref="DynamicProxy"/>
    /// plus one public method per operation of the port (see <see cref="SoapOperationMethod"/>).
    /// </summary>
    public class SoapServiceType : TypeDelegator
    {
        private readonly string _Name;
        private readonly List<SoapOperationMethod> _Operations = new List<SoapOperationMethod>();

        public SoapServiceType(string name) : base(typeof(DynamicProxy))
        {
            _Name = name;
        }

        public override string Name => _Name;

        public override string FullName => typeof(DynamicProxy).Namespace + "." + _Name;

        internal SoapOperationMethod AddOperation(string name)
        {
            var method = new SoapOperationMethod(this, name);
            _Operations.Add(method);
            return method;
        }

        public IEnumerable<SoapOperationMethod> Operations => _Operations;

        protected override MethodInfo GetMethodImpl(string name, BindingFlags bindingAttr, Binder binder,
            CallingConventions callConvention, Type[] types, ParameterModifier[] modifiers)
        {
            var comparison = (bindingAttr & BindingFlags.IgnoreCase) != 0 ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            // An operation name may repeat (WSDL 1.1 overloading); the first one declared is used.
            return (MethodInfo)_Operations.FirstOrDefault(op => string.Equals(op.Name, name, comparison)
                                                               && (types == null || op.GetParameters().Select(p => p.ParameterType).SequenceEqual(types)))
                   ?? base.GetMethodImpl(name, bindingAttr, binder, callConvention, types, modifiers);
        }

        public override MethodInfo[] GetMethods(BindingFlags bindingAttr)
        {
            return _Operations.Cast<MethodInfo>().Concat(base.GetMethods(bindingAttr)).ToArray();
        }
    }
}
