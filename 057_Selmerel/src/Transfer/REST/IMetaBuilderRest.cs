/*
 * Builds an AObject from a string sample with a top name, or from a stream.
 */
using System.IO;
using Selmerel.Core;

namespace Selmerel.Transfer.Rest
{
    public interface IMetaBuilderRest
    {
        AObject Build(string sample, string topMetaName);
        AObject Build(Stream sample);
    }
}
