/*
 * Pairs a script name with the ML method type it runs.
 */
namespace Selmerel.DataContracts;

public class MLProcessInfo:IMLProcessInfo
{
    public string ScriptName { get; set; }
    
    public MLMethodType MethodType { get; set; }
}
