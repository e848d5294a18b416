using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;

namespace WcfSamples.DynamicProxy
{
    /// <summary>
    /// A WSDL operation seen as a method of <see cref="DynamicProxy.ObjectType"/>: its parameters are
    /// the request message's elements, its return type that of the response's element, and
    /// invoking it on <see cref="DynamicObject.ObjectInstance"/> posts a SOAP envelope to the
    /// endpoint and reads the response body. No code is generated.
    /// </summary>
    public class SoapOperationMethod : MethodInfo
    {
        private readonly Type _DeclaringType;
        private SoapOperationParameter[] _Parameters = Array.Empty<SoapOperationParameter>();

        public SoapOperationMethod(Type declaringType, string name)
        {
            _DeclaringType = declaringType;
            OperationName = name;
        }

        public string OperationName { get; }

        public string SoapAction { get; set; }

        /// <summary>
        /// Element that wraps the parameters in the body (the operation element for rpc style,
        /// the request element for document/literal wrapped); null when the parameter element
        /// itself is the body content.
        /// </summary>
        public XmlQualifiedName RequestWrapper { get; set; }

        /// <summary>
        /// True when the result is a child element of the response element, false when the
        /// response element itself holds the value.
        /// </summary>
        public bool ResultIsWrapped { get; set; }

        public XmlQualifiedName ResultXsdType { get; set; } = XmlQualifiedName.Empty;

        public Type ResultType { get; set; } = typeof(void);

        internal void SetParameters(SoapOperationParameter[] parameters)
        {
            _Parameters = parameters;
        }

        /// <summary>
        /// Builds the body content of the request: the wrapper element (if any) holding one
        /// element per non-null argument; XML parameters are written as raw content.
        /// </summary>
        public string BuildBody(object[] args)
        {
            var sb = new StringBuilder();
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment };
            using (var writer = XmlWriter.Create(sb, settings))
            {
                if (RequestWrapper != null)
                    writer.WriteStartElement("m", RequestWrapper.Name, RequestWrapper.Namespace);

                for (int i = 0; i < _Parameters.Length; i++)
                {
                    var value = args != null && i < args.Length ? args[i] : null;
                    if (value == null)
                        continue;

                    var parameter = _Parameters[i];
                    writer.WriteStartElement(parameter.Name, parameter.ElementNamespace ?? string.Empty);
                    if (parameter.IsXml)
                        writer.WriteRaw((string)value);
                    else
                        writer.WriteString(SoapOperationParameter.ToXmlText(value, parameter.XsdType));
                    writer.WriteEndElement();
                }

                if (RequestWrapper != null)
                    writer.WriteEndElement();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Reads the result from the first element of the response body: a simple value is
        /// converted to <see cref="ResultType"/>, anything else is returned as XML text.
        /// </summary>
        public object ReadResult(XmlElement responseElement)
        {
            if (ResultType == typeof(void) || responseElement == null)
                return null;

            if (ResultIsWrapped && ResultXsdType.IsEmpty)
                return responseElement.InnerXml;

            var valueElement = ResultIsWrapped
                ? responseElement.ChildNodes.OfType<XmlElement>().FirstOrDefault()
                : responseElement;

            if (valueElement == null)
                return null;

            return ResultType == typeof(string) && ResultXsdType.Namespace != "http://www.w3.org/2001/XMLSchema"
                ? valueElement.InnerXml
                : SoapOperationParameter.FromXmlText(valueElement.InnerText, ResultType, ResultXsdType);
        }

        public override object Invoke(object obj, BindingFlags invokeAttr, Binder binder, object[] parameters, CultureInfo culture)
        {
            var proxy = obj as DynamicProxy;
            if (proxy == null)
                throw new TargetException("The operation " + OperationName + " must be invoked on its DynamicProxy.ObjectInstance.");

            try
            {
                return proxy.Call(this, parameters);
            }
            catch (Exception ex)
            {
                throw new TargetInvocationException(ex);
            }
        }

        public override string Name => OperationName;

        public override Type DeclaringType => _DeclaringType;

        public override Type ReflectedType => _DeclaringType;

        public override Type ReturnType => ResultType;

        public override ParameterInfo[] GetParameters() => _Parameters.ToArray<ParameterInfo>();

        public override MethodAttributes Attributes => MethodAttributes.Public;

        public override RuntimeMethodHandle MethodHandle =>
            throw new NotSupportedException("A WSDL operation has no runtime method handle.");

        public override ICustomAttributeProvider ReturnTypeCustomAttributes => null;

        public override MethodInfo GetBaseDefinition() => this;

        public override MethodImplAttributes GetMethodImplementationFlags() => MethodImplAttributes.Managed;

        public override object[] GetCustomAttributes(bool inherit) => Array.Empty<object>();

        public override object[] GetCustomAttributes(Type attributeType, bool inherit) => (object[])Array.CreateInstance(attributeType, 0);

        public override bool IsDefined(Type attributeType, bool inherit) => false;
    }
}
