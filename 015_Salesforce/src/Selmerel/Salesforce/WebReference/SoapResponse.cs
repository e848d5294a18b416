namespace Selmerel.Salesforce.WebReference
{
    /// <summary>
    /// Body of an operation's response: the content of its result element(s).
    /// </summary>
    public class SoapResponse<T>
    {
        public T result;
    }
}
