/*
 * Packs a method name and parameter list into an AiRequestPacket with a fresh RequestId. It hands
 * the packet to the private InvokeMethod overload, then finds the matching method's return type on
 * _clientContextType by reflection.
 */
using Selmerel.Core.AI.Tools;

namespace Selmerel.Transfer.AiAgent;

public class AiClientContextMethodInvoker
{
    private Type _clientContextType;

    public Object? InvokeMethod(string methodName, List<AiParameter> parameters)
    {
        var request = BuildRequestPacket(methodName, parameters);
        var response = InvokeMethod(request);

        // The lookup matches public instance methods by name and by the runtime type of each
        // parameter value, in order.
        var returnType = _clientContextType.GetMethod(request.MethodName, 
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public,
            null, parameters.Select(p => p.Value.GetType()).ToArray(), null)!.ReturnType;

        return null;
    }

    private AiRequestPacket BuildRequestPacket(string methodName, List<AiParameter> parameters)
    {
        var request = new AiRequestPacket
        {
            RequestId = Guid.NewGuid(),
            MethodName = methodName,
            Parameters = parameters
        };

        return request;
    }

    AiResponsePacket InvokeMethod(AiRequestPacket aiRequest) 
    {
        return null;
    }
}
