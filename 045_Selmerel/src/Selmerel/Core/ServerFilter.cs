
namespace Selmerel.Core
{
    ///<summary>
    ///The enumerator defines the type of server that the user wants to use
    ///</summary>
    public enum ServerFilter
    {
        /// <summary>
        ///This enum tells the user that it is going to <see cref="AllServers"/>
        /// </summary>
        [EnumDescription("All Servers")]
        AllServers,
    }
}
