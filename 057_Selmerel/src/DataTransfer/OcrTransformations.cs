/*
 * Prepares images for Google Vision text detection and turns its response into word annotations.
 * GetBase64ImageBytesAsString base64-encodes an image file, halving its size repeatedly until the
 * encoding fits a 10 MB limit. PerformGoogleOCRApiCall wraps that string in a TEXT_DETECTION
 * payload, sends it through the host proxy of the flow runtime context, and reduces the reply to a
 * JSON array of per-word annotations. ParseAnnotations then maps such an array onto Annotation
 * objects with their bounding polygons.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System;
using Newtonsoft.Json;
using Selmerel.Core;
using System.Linq;
using System.IO;
using System.Net.Http.Headers;
using System.Text;
using Selmerel.Transfer;
using System.Threading;
using Selmerel.Transfer.AiAgent;
using ImageMagick;

namespace Selmerel.DataTransfer
{
    public class Annotation
	{
		[JsonProperty("description")]
		public required string Description { get; set; }

		[JsonProperty("boundingPoly")]
		public required BoundingPoly BoundingPoly { get; set; }
        [JsonProperty("annotation")]
        public int Page { get; set; }

    }

    public class BoundingPoly
	{
		[JsonProperty("vertices")]
		public required List<Vertex> Vertices { get; set; }
	}

    public class OcrHelper
    {
        private const int MaxBase64BytesMB = 10;
        /// <summary>
        /// 10 * 1024 * 1024 gives a limit of 10,485,760 base64 characters.
        /// </summary>
        private const int MaxBase64Bytes = MaxBase64BytesMB * 1024 * 1024;

        private IFlowRuntimeContext _context;

        public OcrHelper(IFlowRuntimeContext context)
        {
            _context = context;
        }

        public string GetBase64ImageBytesAsString(string imageFilePath)
        {
            byte[] imageBytes = File.ReadAllBytes(imageFilePath);
            // Base64 needs four characters per three bytes; a 9,000,000-byte file gives
            // 12,000,000, above the limit, so it goes to the resize path.
            int base64Length = (int)Math.Ceiling((double)imageBytes.Length * 4 / 3);

            if (base64Length <= MaxBase64Bytes)
            {
                return Convert.ToBase64String(imageBytes);
            }

            using (var image = new MagickImage(imageFilePath))
            {
                // Each pass halves width and height, about a quarter of the pixels, and
                // re-measures the encoded result until the estimate falls to the limit.
                while (base64Length > MaxBase64Bytes)
                {
                    int newWidth = (int)(image.Width * 0.5);
                    int newHeight = (int)(image.Height * 0.5);

                    image.Resize((uint)newWidth, (uint)newHeight);

                    // From the first resize on, the bytes are PNG whatever the file's original
                    // format was.
                    imageBytes = image.ToByteArray(MagickFormat.Png);
                    base64Length = (int)Math.Ceiling((double)imageBytes.Length * 4 / 3);
                }

                return Convert.ToBase64String(imageBytes);
            }
        }


        public async Task<string> PerformGoogleOCRApiCall(string imageBytes, string endpoint, CancellationToken cancellationToken)
        {
            var payload = new GoogleOCRPayload(imageBytes, "TEXT_DETECTION");
            var jsonPayload = SerializeToJson(payload);

            var content = new StringContent(jsonPayload, Encoding.UTF8, "application/json");
            try
            {
                var responseBody = await _context.Host.ProxyAsync.PerformGoogleOCRApiCall(endpoint, content, cancellationToken);

                return ExtractTextAnnotations(responseBody);
            }
            catch (System.Exception ex)
            {
                // Any failure, from the proxy call or from parsing the reply, is rethrown as
                // CPException with only the message text.
                throw new CPException("Error: " + ex.Message);
            }
        }

        public string SerializeToJson(object payload, JsonSerializerSettings settings = null)
        {
            settings ??= new JsonSerializerSettings { Formatting = Formatting.None };
            return JsonConvert.SerializeObject(payload, settings);
        }

        private string ExtractTextAnnotations(string responseBody)
        {
            var responseObject = JObject.Parse(responseBody);
            var responses = responseObject["responses"] as JArray;
            // A missing or empty responses array yields the JSON text of an empty list rather than
            // an error.
            if (responses == null || responses.Count == 0)
            {
                return SerializeToJson(new List<JToken>());
            }

            // Only the first response is read; one without textAnnotations also yields an empty
            // list.
            if (responses[0] is not JObject response || !response.TryGetValue("textAnnotations", out var textAnnotationsToken))
            {
                return SerializeToJson(new List<JToken>());
            }

            var textAnnotations = ExtractAnnotations(textAnnotationsToken);
            return SerializeToJson(textAnnotations);
        }

        private List<JToken> ExtractAnnotations(JToken textAnnotationsToken)
        {
            // In Vision's textAnnotations the first entry holds the whole detected text, so
            // skipping it keeps only the per-word entries; a token that isn't an array gives an
            // empty list.
            return (textAnnotationsToken as JArray ?? new JArray()).Skip(1).ToList();
        }

        public List<Annotation> ParseAnnotations(string json)
        {
            // A JSON null deserializes to null and is replaced by an empty list.
            return JsonConvert.DeserializeObject<List<Annotation>>(json) ?? new List<Annotation>();
        }
    }

}
