/*
 * Picks the manager class for a view mode. Object, Field and Document each get their own manager,
 * built with the same path, transformation flag and host, and any other mode throws
 * InvalidLineageMode.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.DataTransfer;

public class LineageManagerFactory
{
    public static LineageManagerBase GetLineageManager(LineageViewMode mode,
        string path,
        bool hideAllTransformations,
        IServerComponentHost host)
    {
        switch (mode)
        {
            case LineageViewMode.Object:
                return new ObjectLineageManager(host, path, hideAllTransformations);
            case LineageViewMode.Field:
                return new FieldLineageManager(host, path, hideAllTransformations);
            case LineageViewMode.Document:
                return new DocumentLineageManager(host, path, hideAllTransformations);
            default:
                throw new Exception(Localizable.Messages.InvalidLineageMode.Text);
        }
    }
}
