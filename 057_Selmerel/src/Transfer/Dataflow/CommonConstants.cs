namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Parameter labels shared by flow steps.
    /// </summary>
    public static class CommonConstants
    {
        /// <summary>
        /// Parameter labels of the CDC hash step.
        /// </summary>
        public static class CdcHashParameters
        {
            public const string PerformFullLoad = "PerformFullLoad";
        }
    }
}
