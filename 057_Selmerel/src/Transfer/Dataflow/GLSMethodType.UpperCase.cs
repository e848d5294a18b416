/*
 * Two choices of GLS method type, REML and ML.
 */
using System.Xml.Serialization;

namespace Selmerel.Transfer.Dataflow;

public enum GLSMethodType
{
    REML,
    ML
}
