/*
 * Lists hash and signature algorithms; only the three SHA members carry descriptions.
 */
using Selmerel.Core;

namespace Selmerel.Core;

public enum EnumEncryptionAlgorithm
{
    [EnumDescription("SHA256")]
    SHA256,

    [EnumDescription("SHA384")]
    SHA384,

    [EnumDescription("SHA512")]
    SHA512,
    ECDSA,
    Ed25519,
    RSA
}
