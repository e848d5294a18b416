/*
 * Declares test flow generation that returns its result wrapped in a Response.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer.REST.REST_Flows;

public  interface IRestTestFlowGeneration
{
    Response<TestflowGenerationResponse> GenerateTestFlow();
}
