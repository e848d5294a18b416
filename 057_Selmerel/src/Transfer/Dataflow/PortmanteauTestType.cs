/*
 * Portmanteau test variant, Box-Pierce or Ljung-Box, with hyphenated display labels.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum PortmanteauTestType
    {
        [EnumDescription("Box-Pierce")]
        BoxPierce,
        [EnumDescription("Ljung-Box")]
        LjungBox
    }
}
