/*
 * Defines a class with a single constructor that accepts a UserInfo and keeps no fields.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using Selmerel.Core;
using System.Security.Cryptography;

namespace Selmerel.Transfer.AiAgent;

public class PythonServer
{
    public PythonServer(UserInfo userInfo)
    {
    }
}
