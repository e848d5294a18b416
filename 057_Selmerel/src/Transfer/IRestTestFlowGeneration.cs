/*
 * Contract for generating a REST test flow, returned wrapped in a response object.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer;

public interface IRestTestFlowGeneration
{
    Response<TestflowGenerationResponse> GenerateTestFlow();
}
