using System.ServiceModel.Description;

namespace WcfSamples.DynamicProxy
{
    /// <summary>
    /// Takes generated proxy source code and returns the modified source code.
    /// </summary>
    public delegate string ProxyCodeModifier(string proxyCode);
    
}
