namespace Selmerel.Core;

/// <summary>
/// Defines the AWS SigV4 authentication profile to use when signing REST API requests.
/// </summary>
public enum AwsSignatureAuthType
{
    /// <summary>
    /// Standard AWS SigV4 signing using the service name from the endpoint/URL for both
    /// the scope and HMAC derivation. Compatible with the vast majority of AWS REST APIs.
    /// </summary>
    Default,

    /// <summary>
    /// AWS SigV4 signing with "sagemaker" hardcoded for both the signing scope and HMAC
    /// derivation, regardless of the actual URL host used. Required for SageMaker endpoints
    /// whose parent shared connection uses service name "sagemaker".
    /// </summary>
    SageMaker,
}
