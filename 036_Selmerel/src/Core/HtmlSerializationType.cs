/*
 * Chooses rendering data as HTML cards or as a table.
 */
using Selmerel.Core;

namespace Selmerel.Core;

    public enum HtmlSerializationType
    {
        Card, 
        Table
    }
