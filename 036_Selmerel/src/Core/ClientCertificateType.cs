/*
 * Certificate kinds numbered 0 to 5; Partner and FtpImplicit have no EnumDescription.
 */
namespace Selmerel.Core
{
    public enum ClientCertificateType
    {
        [EnumDescription("Pem file")]
        PemFile,

        [EnumDescription("Pfx file")]
        PfxFile,

        [EnumDescription("Certificate file")]
        cerFile,
        [EnumDescription("A Symmetric")]ASymmetric,
        Partner,
        FtpImplicit
    }
}
