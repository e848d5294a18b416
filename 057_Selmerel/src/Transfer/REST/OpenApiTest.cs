/*
 * MSTest tests that load an OpenAPI JSON document embedded in the assembly and pass it to
 * OpenApiReader with a fixed base URL, once to read the document and once to build an API set.
 */
using System.IO;
using System.Reflection;
using Selmerel.Generator.Utils;
using Microsoft.OpenApi;
using Microsoft.OpenApi.Any;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Newtonsoft.Json;
using Selmerel.Core;

namespace Selmerel.Transfer.REST
{
    [TestClass]
    public class OpenApiTest
    {
        const string resourceName = @"Selmerel.DataTransfer.REST2.Lorlavia.json";

        const string baseUrl = "https://192.168.10.108:5050/api";

        [TestMethod]
        public void ReadLorlavia()
        {
            // With no assertions, the test passes as long as reading the embedded stream completes
            // without throwing.
            var reader = new OpenApiReader();
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                reader.ReadApiDocument(stream, baseUrl);
        }

        private Stream CreateStream() => Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);

        [TestMethod]
        public void BuildApiSet()
        {
            var reader = new OpenApiReader();
            using (var stream = CreateStream())
                reader.BuildApiSet(stream, baseUrl);
        }

        [TestMethod]
        public void BuildRestApiSet()
        {

        }
    }
}
