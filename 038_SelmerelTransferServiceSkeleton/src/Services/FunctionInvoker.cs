using System.Reflection;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.TransferServiceSkeleton.Services;

public class FunctionInvoker
{
    /// <summary>
    /// Returns the first candidate whose parameters the payload satisfies by name and exact type;
    /// overloads with object parameters are tried last.
    /// </summary>
    public RuleFunction MatchFunction(string functionName, Dictionary<string, object> payload)
    {
        // Step 1: Get all matching functions for the base function name
        var matchFunctions = GetMatchedFunction(functionName);
        if (matchFunctions.Count == 0)
        {
            return null; // No function found with the base name
        }

        if (payload == null)
        {
            payload = new Dictionary<string, object>(); // Ensure payload is not null
        }

        // Match the function with the correct parameters
        foreach (var function in matchFunctions)
        {
            var parameters = function.MethodInfo.GetParameters();
            bool isMatch = true;

            foreach (ParameterInfo param in parameters)
            {
                // Check if payload contains the parameter or if it's optional
                if (!payload.TryGetValue(param?.Name, out var value))
                {
                    if (!param.IsOptional)
                    {
                        isMatch = false;
                        break; // Required parameter missing -> No match
                    }
                    continue; // Optional parameter missing -> its default is used
                }

                // A supplied value has to pass the type check.
                if (!IsExactTypeMatch(param.ParameterType, value))
                {
                    isMatch = false;
                    break;
                }
            }

            if (isMatch)
            {
                return function; // Perfect match found
            }
        }

        // No function found
        return null;
    }

    public object InvokeFunction(RuleFunction function, Dictionary<string, object> payload)
    {
        // Get the MethodInfo from the RuleFunction
        MethodInfo method = function.MethodInfo;

        // Create an instance of the declaring class (if not static)
        object instance = null;
        if (!method.IsStatic)
        {
            if (method.DeclaringType == null || method.DeclaringType.IsAbstract)
            {
                throw new InvalidOperationException($"Cannot instantiate abstract or null class '{method.DeclaringType?.Name}'.");
            }
            instance = Activator.CreateInstance(method.DeclaringType);
        }
        
        object[] invocationArgs = new object[method.GetParameters().Length];

        // Match parameters from the payload
        for (int i = 0; i < method.GetParameters().Length; i++)
        {
            var param = method.GetParameters()[i];

            if (!payload.TryGetValue(param?.Name, out var value) && param.IsOptional)
            {
                value = Type.Missing;
            }
            // If conversion fails, the raw payload value is passed and Invoke may reject it.
            invocationArgs[i] = ConvertValue(value, param.ParameterType) ?? value;
        }

        var result = method.Invoke(instance, invocationArgs);
        
        return new FunctionResponse
        {
            Value = result
        };
    }

    private bool IsExactTypeMatch(Type parameterType, object value)
    {
        if (value == null)
        {
            // Null fits reference types and Nullable<T> only.
            return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null;
        }

        Type valueType = value.GetType();

        if (Nullable.GetUnderlyingType(parameterType) != null)
        {
            // Handle Nullable types (int?)
            parameterType = Nullable.GetUnderlyingType(parameterType);
        }

        // Check if types match or if value type is assignable to parameter type
        return parameterType == valueType || parameterType.IsAssignableFrom(valueType);
    }

    private object ConvertValue(object value, Type targetType)
    {
        if (value == null || targetType == null)
        {
            return null;
        }

        try
        {
            // Handle Nullable types and type conversions
            if (Nullable.GetUnderlyingType(targetType) != null)
            {
                targetType = Nullable.GetUnderlyingType(targetType);
            }

            return Convert.ChangeType(value, targetType);
        }
        catch
        {
            // Return null if conversion fails
            return null;
        }
    }


    /// <summary>
    /// Throws a bad-request exception when nothing is found, so MatchFunction's null return for an
    /// empty list is never reached.
    /// </summary>
    private List<RuleFunction> GetMatchedFunction(string funcName)
    {
        string baseFunctionName = ExtractBaseFunctionName(funcName);

        // Perform case-insensitive lookup
        var matchingFunctions = FindFunctions(baseFunctionName);

        // Tries the part before the first underscore first, then the full name.
        if (!matchingFunctions.Any()) // Ensures we check if the list is empty
        {
            matchingFunctions = FindFunctions(funcName);
        }

        if (!matchingFunctions.Any())
        {
            throw new SelmerelApiBadRequestException("No function found with this name.");
        }

        return matchingFunctions;
    }



    private string ExtractBaseFunctionName(string funcName)
    {
        var parts = funcName.Split('_');
        return parts.Length > 0 ? parts[0] : funcName; // Get "LeftStr" from "LeftStr_string_int"
    }
    
    private List<RuleFunction> FindFunctions(string functionName) =>
        JaldaLinContext.Functions.Functions
            .Where(function => MatchFunction(function, functionName))
            .OfType<RuleFunction>()
            .Where(IsFunctionExposedAsApi)
            .OrderBy(HasObjectParameter)
            .ToList();


    private static bool IsFunctionExposedAsApi(RuleFunction func) =>
        func.MethodInfo.GetCustomAttribute<FunctionAttribute>() is { PublishAsApi: true };

    /// <summary>
    /// Sort key: functions with an object parameter get 1, so they come after typed overloads.
    /// </summary>
    private static int HasObjectParameter(RuleFunction func) =>
        func.MethodInfo.GetParameters().Any(param => param.ParameterType == typeof(object)) ? 1 : 0;

    
    
    private static bool MatchFunction(IMetaFunction metaFunction, string functionName) =>
        JaldaLinContext.Comparers.CaseInsensitiveComparer.Compare(metaFunction.Name, functionName) == 0;
}
