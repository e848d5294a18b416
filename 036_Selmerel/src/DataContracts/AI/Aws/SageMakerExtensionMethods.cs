using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts.AI.Aws;
using Newtonsoft.Json.Linq;
using static System.Collections.Specialized.BitVector32;
using Amazon.S3;

namespace Selmerel.DataContracts.AI.Aws;

using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;
using static System.Collections.Specialized.BitVector32;

public static class SageMakerExtensionMethods
{
    /// <summary>
    /// The result is llmType, a 14-digit UTC timestamp and the first 8 hex digits of a new GUID,
    /// joined by hyphens; the GUID part keeps two names made in the same second distinct.
    /// </summary>
    public static string GenerateJobName(this string llmType)
    {
        var guidPart = Guid.NewGuid().ToString("N").Substring(0, 8); // Shortened GUID
        var datePart = DateTime.UtcNow.ToString("yyyyMMddHHmmss"); // Timestamp
        return $"{llmType}-{datePart}-{guidPart}";
    }

    public static string GetS3BucketName(this string directory)
    {
        if (directory.StartsWith("s3://", StringComparison.OrdinalIgnoreCase))
        {
            return GetBucketNameFromS3Uri(directory);
        }

        if (directory.StartsWith(UriPath.STR_Prot_Cp, StringComparison.OrdinalIgnoreCase))
        {
            return GetBucketNameFromCpPath(directory);
        }
        return string.Empty; // If it's neither, return an empty string.
    }

    private static string GetBucketNameFromS3Uri(string directory)
    {
        var uri = new Uri(directory);
        // The whole host is the bucket name, since bucket names may contain dots.
        return uri.Host; // Assumes the format 's3://bucketname/...'
    }

    private static string GetBucketNameFromCpPath(string directory)
    {
        // The string is split on single backslashes, so prefix\\data\file.txt gives the prefix, an
        // empty part, data and file.txt, and index 2 is data; with fewer than three parts the
        // result is empty.
        var parts = directory.Split('\\'); // Assumes the format 'CP:\\bucketname\...'
        return parts.Length > 2 ? parts[2] : string.Empty;
    }

    public static async Task<string> UploadDataToS3Async(this string filePath, AWSCreds creds, string bucket)
    {
        var s3Client = new AmazonS3Client(creds.AccessKey.Value, creds.SecretKey.Value, creds.RegionEndpoint);
        var s3Uploader = new S3Uploader(s3Client);

        return await s3Uploader.UploadFileAsync(filePath, bucket);
    }

    /// <summary>
    /// FileMode.Create replaces any existing file, and the using block closes the stream even if
    /// serialization throws.
    /// </summary>
    public static void SaveConfig(this SageMakerDeployment config, string filePath)
    {
        var serializer = new XmlSerializer(typeof(SageMakerDeployment));
        using (var writer = new FileStream(filePath, FileMode.Create))
        {
            serializer.Serialize(writer, config);
        }
    }
}
