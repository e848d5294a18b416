namespace WcfSamples.DynamicProxy
{
    /// <summary>
    /// Credential kind of a peer transport.
    /// </summary>
    public enum PeerTransportCredentialType
    {
        Password,
        Certificate
    }
}
