namespace WcfSamples.DynamicProxy
{
    /// <summary>
    /// How a <see cref="DynamicProxyFactory"/> reads a WSDL.
    /// </summary>
    public class DynamicProxyFactoryOptions
    {
        /// <summary>
        /// When true, any problem importing the WSDL fails the factory with a
        /// <see cref="DynamicProxyException"/>; otherwise the ports that cannot be imported are left out.
        /// </summary>
        public bool Strict { get; set; }
    }
}
