/*
 * Names the script to run and whether it trains or predicts.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

public interface IMLProcessInfo
{
    string ScriptName { get; set; }
    MLMethodType MethodType { get; set; }
}
