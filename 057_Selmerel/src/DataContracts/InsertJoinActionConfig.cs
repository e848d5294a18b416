namespace Selmerel.DataContracts
{
    /// <summary>
    /// Configuration for creating a Join action.
    /// </summary>
    public class InsertJoinActionConfig
    {
        /// <summary>
        /// Full node path for the Join action in format: ActionName.ActionName.PropertyName
        /// Example: "Join.Join.LeftPortProperty"
        /// </summary>
        public string LeftNodePath { get; set; }

        /// <summary>
        /// Full node path for the Join action in format: ActionName.ActionName.PropertyName
        /// Example: "Join.Join.RightPortProperty"
        /// </summary>
        public string RightNodePath { get; set; }

        /// <summary>
        /// Join keys/merge keys - array of field pairs to join on
        /// </summary>
        public JoinMergeKeyDto[] JoinKeys { get; set; }

        /// <summary>
        /// Type of join operation (Inner, LeftOuter, RightOuter, FullOuter)
        /// </summary>
        public JoinTypeDto JoinType { get; set; }

        /// <summary>
        /// Whether to sort the Left input stream. Sorted input must be <b>true</b> for the join process to start processing records until end-of-file is encountered in
        /// both input streams. If you know that both inputs are sorted, set this flag to <b>true</b> to make the join process more efficient.
        /// </summary>
        public bool SortLeftInput { get; set; }

        /// <summary>
        /// Whether to sort the Right input stream. Sorted input must be <b>true</b> for the join process to start processing records until end-of-file is encountered in
        /// both input streams. If you know that both inputs are sorted, set this flag to <b>true</b> to make the join process more efficient.
        /// </summary>
        public bool SortRightInput { get; set; }

        /// <summary>
        /// Name for the join action (optional)
        /// </summary>
        public string ActionName { get; set; }

        /// <summary>
        /// Path to the dataflow file that should have the Join action added
        /// </summary>
        public string DataflowPath { get; set; }
    }
}
