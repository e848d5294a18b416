/*
 * Flow item whose parameters are stored as XML with meta, processed in a context, and read or
 * updated as ActionParameterInfo.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public interface ISupportsParameters2: IFlowItemData, IEntityNamed, INamed, ICloneable, IHasFilePaths, ISupportsLineage
    {
        string ParameterXml { get; set; }

        IMetaObject ParameterMeta { get; }

        void ProcessParameters(ParameterContext context);

        ActionParameterInfo GetParameters();

        void UpdateParameters(ActionParameterInfo parameters);
    }
}
