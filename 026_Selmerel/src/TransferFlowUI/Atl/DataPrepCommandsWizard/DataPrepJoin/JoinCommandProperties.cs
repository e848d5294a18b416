/*
 * Plain data holders carrying join settings and stored right-dataset command info between the join
 * editor controls.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepJoin;

public class JoinCommandProperties
{
    public IMetaObject LeftDatasetMeta;
    public AtlJoinType JoinType;
    public AtlSelectedKeys JoinKeys;
    public IDataObject VariableData;
    public string LeftDatasetName;
}

public class JoinControlProperties
{
    /// <summary>
    /// Its Command must be an AtlJoin.
    /// </summary>
    public AtlCommandInfo AtlRightDataset;
    public JoinCommandProperties JoinCommandProperties;
}
