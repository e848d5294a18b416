using System;
using Selmerel.Core;
using Selmerel.Core.RestApi;

namespace Selmerel.DataContracts.Rest_Api
{
    /// <summary>
    /// What the AWS Signature Version 4 signers of one request share: the complete URL, the time of
    /// signing and the credentials, region and service of the signing scope.
    /// </summary>
    public class Aws4SignContext : DisposableBase
    {
        public Aws4SignContext(Url url, AwsSignatureAuthInfo authInfo)
        {
            CompleteUrl = new Uri(url.GetFullUrl());
            AuthInfo = authInfo;
            SigningTime = DateTime.UtcNow;
        }

        public Uri CompleteUrl { get; }

        public AwsSignatureAuthInfo AuthInfo { get; }

        /// <summary>
        /// The time of signing, in UTC; the date header and the signing scope both come from it.
        /// </summary>
        public DateTime SigningTime { get; }

        public string AmzDate => SigningTime.ToString(AwsConstants.DateFormat);

        public string DateStamp => SigningTime.ToString(AwsConstants.DateStampFormat);

        /// <summary>
        /// The canonical URI: the escaped path of the URL, "/" when it has none.
        /// </summary>
        public string Resource => string.IsNullOrEmpty(CompleteUrl.AbsolutePath) ? "/" : CompleteUrl.AbsolutePath;

        public string Region => AuthInfo.GetRegionOrDefault();

        /// <summary>
        /// "sagemaker" for the SageMaker profile; otherwise the service name given, or the first
        /// part of the host name when none is given (e.g. "execute-api" for
        /// execute-api.us-east-1.amazonaws.com).
        /// </summary>
        public string Service
        {
            get
            {
                if (AuthInfo.AuthType == AwsSignatureAuthType.SageMaker)
                    return "sagemaker";

                if (!string.IsNullOrWhiteSpace(AuthInfo.ServiceName))
                    return AuthInfo.ServiceName;

                return CompleteUrl.Host.Split('.')[0];
            }
        }

        public string AccessKey => AuthInfo.AccessKey?.Value;

        public string SecretKey => AuthInfo.SecretKey?.Value;

        /// <summary>
        /// date/region/service/aws4_request
        /// </summary>
        public string CredentialScope => $"{DateStamp}/{Region}/{Service}/{AwsConstants.Aws4_Request}";
    }
}
