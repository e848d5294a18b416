/*
 * Ways a document can match a map, with Unknown as 0; each string and file-name match has a regex
 * variant.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.IDP
{
    public enum DocumentToMapMatchType
    {
        Unknown,
        LayoutMatch,
        LayoutIsASuperset,
        DocumentSampleFormatMatch,
        StringMatch,
        StringMatchWithRegex,
        FileNameStringMatch,
        FileNameStringMatchWithRegex
    }
}
