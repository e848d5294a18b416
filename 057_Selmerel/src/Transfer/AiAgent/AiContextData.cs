/*
 * Wraps the user info passed to the primary constructor and offers one method that returns fixed
 * text.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent
{
    public class AiContextData(UserInfo userInfo)
    {
        UserInfo UserInfo { get; set; } = userInfo;
        

        public string GetSomeData() => "Some data";
        
        
    }
}
