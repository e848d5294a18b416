/*
 * Plain data holder pairing before and current ATL commands with an action type and description.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class DataPrepTransactionMeta
    {
        public AtlCommand Before;
        public AtlCommand Current;
        public DataPrepActionType ActionType;
        public string Description;
    }
}
