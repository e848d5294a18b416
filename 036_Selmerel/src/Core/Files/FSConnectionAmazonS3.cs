using System.Net;
using Selmerel.Localization;
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;

namespace Selmerel.Core.Files;

public class FSConnectionAmazonS3: FSConnectionBase 
{
    /// <summary>
    /// Region name used when a bucket location comes back empty, which S3 returns for buckets in
    /// us-east-1.
    /// </summary>
    private const string _DefaultRegionString = "us-east-1";

    public FSConnectionAmazonS3(FtpConnectInfo info)
        : base(info)
    {
        CreateS3Client(CurrentRegionEndpoint);
    }

    /// <summary>
    /// Static, so the recorded region is shared by all connections while each keeps its own client;
    /// UpdateRegion therefore compares against the region of this connection's client.
    /// </summary>
    internal static RegionEndpoint CurrentRegionEndpoint = RegionEndpoint.USEast1;
    internal AmazonS3Client S3Client;

    /// <summary>
    /// Builds a new client only when the bucket's region differs from this client's region.
    /// </summary>
    public void UpdateRegion(string bucketName)
    {
        string bucketRegion = GetBucketRegion(bucketName);

        if (RegionEndpoint.GetBySystemName(bucketRegion) != S3Client.Config.RegionEndpoint)
        {
            CreateS3Client(RegionEndpoint.GetBySystemName(bucketRegion));
        }
    }

    public void CreateS3Client(RegionEndpoint endpoint)
    {
        // changing the endpoint after client creation doesn't seem to be working 
        // but we recreate the client whenever we want to change the endpoint 

        CurrentRegionEndpoint = endpoint;
        S3Client = new AmazonS3Client(ConnectInfo.Authentication.ConsumerKey.Value, ConnectInfo.Authentication.ConsumerSecret.Value, endpoint);
    }

    public override void TestConnection()
    {
        try
        {
            _ = AsyncHelpers.RunAndResult(() => S3Client.ListBucketsAsync());
        }
        catch (Exception ex)
        {
            throw new FSException(ex.Message, ex);
        }
    }

    // This is used for establishing working client.
    // It creates a client which has a region endpoint initially set to us-east-1
    // which we query for the bucket name which then gives us 
    // a correct server endpoint to create our working client with.
    public string GetBucketRegion(string bucketName)
    {
        AmazonS3Client regionClient;

        try
        {
            regionClient = new AmazonS3Client(ConnectInfo.Authentication.ConsumerKey.Value, ConnectInfo.Authentication.ConsumerSecret.Value, RegionEndpoint.USEast1);

            var getBucketLocationResponse = AsyncHelpers.RunAndResult(() => regionClient.GetBucketLocationAsync(bucketName));
            var region = getBucketLocationResponse.Location;

            if (string.IsNullOrEmpty(region))
            {
                region = _DefaultRegionString;
            }

            return region;
        }
        catch (AmazonS3Exception ex) when (ex.StatusCode == HttpStatusCode.Forbidden)
        {
            throw new FSException(Localizable.Messages.CloudBucketNotFoundExceptionMessage.Text, ex);
        }
    }

    /// <summary>
    /// Listing errors are raised at the first enumeration, since this is an iterator.
    /// </summary>
    public IEnumerable<FSItem> GetBucketList()
    {
        ListBucketsResponse listBucketsResponse;

        try
        {
            listBucketsResponse = AsyncHelpers.RunAndResult(() => S3Client.ListBucketsAsync());
        }
        catch (Exception ex)
        {
            throw new FSException(Localizable.Strings.FailedToRetrieveBucketList + ex.Message);
        }

        foreach (var bucket in listBucketsResponse.Buckets)
        {
            yield return new FSItem { Name = bucket.BucketName, IsDirectory = true };
        }
    }
}
