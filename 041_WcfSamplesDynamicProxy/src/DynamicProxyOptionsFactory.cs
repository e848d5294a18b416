/*
 * Picks the binding-options class that matches an endpoint's binding, testing BasicHttpBinding,
 * then WSHttpBinding, then CustomBinding; subclasses of these also match through the is tests. Any
 * other binding raises InvalidOperationException whose message embeds the endpoint's string form.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using Selmerel.Localization;

namespace WcfSamples.DynamicProxy
{
    public class DynamicProxyOptionsFactory
    {
        public DynamicProxyBindingOptions CreateOptions(ServiceEndpoint endPoint)
        {
            if (endPoint.Binding is BasicHttpBinding)
            {
                return new BaiscBindingOptions(endPoint);
            }
            else if (endPoint.Binding is WSHttpBinding)
            {
                return new WsBindingOptions(endPoint);
            }
            else if (endPoint.Binding is CustomBinding)
            {
                return new CustomBindingOptions(endPoint);
            }

            throw new InvalidOperationException(string.Format(Localizable.Messages.EndpointP0IsNotSupported.Text, endPoint));
        }
    }
}
