/*
 * Reader options type that adds no members to the base reader options.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    public class MqReaderOptions : ReaderOptions
    {
        public MqReaderOptions()
        {

        }
    }
}
