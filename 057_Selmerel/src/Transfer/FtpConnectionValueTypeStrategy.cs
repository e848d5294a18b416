/*
 * Narrows the document's file connections to those whose provider type is Ftp or SSHFtp and offers
 * their keys for an FTP connection selector.
 */
using System.Collections;
using Selmerel.Core;
using Selmerel.Core.Files;

namespace Selmerel.Transfer;

internal sealed partial class FtpConnectionValueTypeStrategy : IPropertyEditorItemSourceStrategy
{
    public FtpConnectionValueTypeStrategy(DesignerContext designerContext)
    {
        DesignerContext = designerContext;
    }

    public DesignerContext DesignerContext { get; }

    public bool CanHandle(ParameterValueType valueType)
    {
        return valueType == ParameterValueType.FtpConnectionName;
    }

    /// <summary>
    /// Offers the keys of the FTP and SFTP file connections.
    /// </summary>
    public IEnumerable GetItemSource(ParameterPropertyInfo parameter, object dataObject)
    {
        // Unlike the sibling strategies, DesignerContext is dereferenced here without a null
        // check. ToArray takes a snapshot of the matching keys at call time.
        return DesignerContext.DocumentContext.FileConnectionInfos
            .Where(item => item.Value.ProviderType is FSProviderType.Ftp or FSProviderType.SSHFtp)
            .Select(item => item.Key)
            .ToArray();
    }
}
