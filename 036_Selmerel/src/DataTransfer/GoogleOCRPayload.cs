using System;
using Newtonsoft.Json;

namespace Selmerel.DataTransfer
{
    /// <summary>
    /// Represents the complete payload sent to Google Vision OCR API.
    /// </summary>
    public class GoogleOCRPayload
    {
        /// <summary>
        /// JSON names are lowercase to match the Vision API request body.
        /// </summary>
        [JsonProperty("requests")] public GoogleOCRRequest[] Requests { get; set; }

        /// <summary>
        /// imageBytes is expected to be already base64-encoded text, since it goes straight into
        /// the "content" field; each payload carries exactly one request with one feature.
        /// </summary>
        public GoogleOCRPayload(string imageBytes, string featureType)
        {
            Requests = new[]
            {
                new GoogleOCRRequest
                {
                    Image = new GoogleOCRImage { Content = imageBytes },
                    Features = new[] { new GoogleOCRFeature { Type = featureType } }
                }
            };
        }
    }

    /// <summary>
    /// Represents the inner request payload.
    /// </summary>
    public class GoogleOCRRequest
    {
        [JsonProperty("image")] public GoogleOCRImage Image { get; set; }

        [JsonProperty("features")] public GoogleOCRFeature[] Features { get; set; }
    }

    /// <summary>
    /// Represents an image content block.
    /// </summary>
    public class GoogleOCRImage
    {
        [JsonProperty("content")] public string Content { get; set; }
    }

    /// <summary>
    /// Represents a feature type (e.g., TEXT_DETECTION).
    /// </summary>
    public class GoogleOCRFeature
    {
        [JsonProperty("type")] public string Type { get; set; }
    }
}
