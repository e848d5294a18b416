/*
 * Exposes an import form's API sets and whether the connection already exists.
 */
using Selmerel.Core;
using System.Collections.Generic;

namespace Selmerel.QueryEditor.Api_Browser
{
    public interface IFormApiImport
    {
        List<RestApiSet> ApiSets { get; set; }
        bool IsExistingConnection { get; set; }
    }
}
