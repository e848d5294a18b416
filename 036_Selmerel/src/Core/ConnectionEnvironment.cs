/*
 * Deployment environments numbered implicitly from PlayTest at 0 to Mongo at 11. Every member has
 * an EnumDescription.
 */
namespace Selmerel.Core;

public enum ConnectionEnvironment
{
    [EnumDescription("PlayTest")]
    PlayTest,

    [EnumDescription("UAT")]
    UAT,

    [EnumDescription("Staging")]
    Staging,

    /// <summary>
    /// Local's description, "local", is the only one here that differs in case from its member
    /// name.
    /// </summary>
    [EnumDescription("local")]
    Local,

    [EnumDescription("Production")]
    Production,

    [EnumDescription("Docspire")]
    Docspire,


    [EnumDescription("Client")]Client,
    [EnumDescription("SelmerelCloud")]SelmerelCloud,
    [EnumDescription("MockOnly")]MockOnly,
    [EnumDescription("Full")]Full,
    [EnumDescription("Cloud")]Cloud,
    [EnumDescription("Mongo")]Mongo
}
