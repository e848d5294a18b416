using System;
using System.IO;
using System.Threading.Tasks;
using Amazon.S3;
using Amazon.S3.Transfer;

namespace Selmerel.DataContracts.AI.Aws;

public class S3Uploader
{
    private readonly AmazonS3Client _s3Client;

    public S3Uploader(AmazonS3Client s3Client)
    {
        _s3Client = s3Client;
    }

    public async Task<string> UploadFileAsync(string filePath, string bucketName)
    {
        var fileTransferUtility = new TransferUtility(_s3Client);

        // A missing file throws here, before any transfer starts.
        var fileSize = new FileInfo(filePath).Length;
        var partSize = CalculatePartSize(fileSize);

        var uploadRequest = new TransferUtilityUploadRequest
        {
            BucketName = bucketName,
            FilePath = filePath,
            Key = Path.GetFileName(filePath),
            PartSize = partSize,
            StorageClass = S3StorageClass.Standard, // Explicitly set the storage class
            ServerSideEncryptionMethod = ServerSideEncryptionMethod.None, // Explicitly set server-side encryption
            CannedACL = S3CannedACL.NoACL // Explicitly set ACL
        };

        await fileTransferUtility.UploadAsync(uploadRequest);

        // The key has no folder prefix, so the URI is just the bucket followed by the file name.
        return $"s3://{bucketName}/{Path.GetFileName(filePath)}";
    }

    /// <summary>
    /// Rounds fileSize / 10000 up so that the upload needs at most 10,000 parts, then clamps the
    /// value between 5 MB and 5 GB. A 100 MB file (104,857,600 bytes) gives 10,486 bytes, which is
    /// raised to 5 MB; a 100 GB file gives 10,737,419 bytes, which is kept as it is.
    /// </summary>
    private long CalculatePartSize(long fileSize)
    {
        const long minPartSize = 5 * 1024 * 1024L; // 5MB
        const long maxPartSize = 5 * 1024 * 1024 * 1024L; // 5GB

        long partSize = (fileSize + 10000L - 1L) / 10000L;
        partSize = Math.Max(minPartSize, partSize);

        return Math.Min(maxPartSize, partSize);
    }
}
