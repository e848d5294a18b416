/*
 * Declares SQL text generation, either with no input or driven by the dynamic pushdown information
 * passed in an IHasDynamicPushdownInfo argument.
 */
using ExtensionAttribute = System.Runtime.CompilerServices.ExtensionAttribute;
using System.Dynamic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace Selmerel.Core;

public interface ISqlCodeGenerator
{
    string GenerateSql();

    string GenerateSql(IHasDynamicPushdownInfo info);
}
