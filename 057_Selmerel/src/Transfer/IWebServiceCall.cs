namespace Selmerel.Transfer
{
    /// <summary>
    /// Turns raw incoming bytes into one record.
    /// </summary>
    public interface IDeserializesIncomingData
    {
        RecordObject Deserialize(byte[] data);
    }

    public interface IMessageTranslator
    {
        System.IO.Stream GetMessageStream(object obj);
    }

    public interface IRtDataflowTask : IDataflowTask
    {
        RtTransactionContext TransactionContext { get; set; }
    }

    /// <summary>
    /// Holds state for one scope; Release returns what accumulated, optionally in a transaction.
    /// </summary>
    public interface IScopedProcessContext
    {
        /// <summary>
        /// mapGroup defaults to 0 and task to null when omitted.
        /// </summary>
        void Process(Selmerel.Core.IDataObject mapped, int mapGroup = 0, IRtDataflowTask task = null);
        System.Collections.Generic.IEnumerable<Selmerel.Core.IDataObject> Release(RtTransactionContext tc = null);
    }

    /// <summary>
    /// Processes records per scope; create one context with CreateContext and pass it back to
    /// ProcessScoped and Release.
    /// </summary>
    public interface IScopedProcessor
    {
        IScopedProcessContext CreateContext();
        System.Collections.Generic.IEnumerable<Selmerel.Core.IDataObject> Release(IScopedProcessContext rtc, RtTransactionContext tc = null);
        void ProcessScoped(IRtDataflowTask task, IScopedProcessContext rtc);
    }

    public interface IWebServiceCall
    {
        WebServiceInfo ServiceInfo { get; set; }
    }

    public enum MissingDimensionOption
    {
        DontCheck,
        LeaveNull,
        UseDefaultKey,
        CreatePlaceholder,
    }

    public delegate void ReverseEngineerEvent (ReverseEngineerEventArgs args);

    /// <summary>
    /// How a free text field finds its value relative to the matching string.
    /// </summary>
    public enum UdFreeTextValueLocation
    {
        RestOfTheLine,                             // Field can be a single value from rest of line
        FirstValidValueFollowingMatchingString,    // a value of a subsequent field on the current line or next line
        MatchingStringIsTheValue,                  // matching string is the value
        MeetsMatchingSpecs                        // for use with unlabeled lines: value meets matching string criteria
    }

    public enum UdTableFieldValueSelectType
    {
        Header,
        Index
    }

    /// <summary>
    /// How a text field is compared against its matching specification.
    /// </summary>
    public enum UdTextMatchhType
    {
        ExactMatch,
        CaseInsensitiveMatch,
        RegularExpression,
        ValueFromList
    }
}
