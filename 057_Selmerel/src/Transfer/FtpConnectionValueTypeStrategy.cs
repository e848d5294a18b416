using Selmerel.Core;

namespace Selmerel.Transfer;

internal sealed partial class FtpConnectionValueTypeStrategy : IPropertyEditorItemSourceStrategy
{
    /// <summary>
    /// Handles FtpConnectionType parameters. DesignerContext is non-nullable here.
    /// </summary>
    public FtpConnectionValueTypeStrategy(DesignerContext designerContext)
    {
        DesignerContext = designerContext;
    }

    public DesignerContext DesignerContext { get; }

    public bool CanHandle(ParameterValueType valueType)
    {
        return valueType == ParameterValueType.FtpConnectionType;
    }
}
