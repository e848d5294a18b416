namespace Selmerel.DataContracts
{
    /// <summary>
    /// Simple DTO for join merge keys to be used with AI agents and tools.
    /// This provides a cleaner interface than the complex Selmerel.Transfer.Dataflow.JoinMergeKey.
    /// </summary>
    public class JoinMergeKeyDto
    {
        /// <summary>
        /// Field name from the left input stream to use as join key
        /// </summary>
        public string LeftKey { get; set; }

        /// <summary>
        /// Field name from the right input stream to use as join key
        /// </summary>
        public string RightKey { get; set; }
    }
}
