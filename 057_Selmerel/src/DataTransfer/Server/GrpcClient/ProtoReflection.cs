/*
 * Generated protobuf reflection support for the gRPC message contract used by the client. The
 * static constructor builds the file descriptor once from an embedded serialized form and links it
 * to the descriptor of the well-known Any type. It also registers the GrpcMessage class and its
 * parser, so the protobuf runtime can map message fields to the listed properties.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Selmerel.DataTransfer.Server.GrpcClient {

  public static class ProtoReflection {

    #region Descriptor
    /// <summary>File descriptor for Server/GrpcClient/Protos/Proto.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Always set by the time it is read, since the runtime runs the static constructor before
      // any static member is accessed.
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    static ProtoReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiRTZXJ2ZXIvR3JwY0NsaWVudC9Qcm90b3MvUHJvdG8ucHJvdG8SEWdycGND",
            "b21tdW5pY2F0aW9uGhlnb29nbGUvcHJvdG9idWYvYW55LnByb3RvIncKC0dy",
            "cGNNZXNzYWdlEhkKEWdycGNfbWVzc2FnZV90eXBlGAEgASgJEg8KB3BheWxv",
            "YWQYAiABKAkSEQoJY2xpZW50X2lkGAMgASgJEhQKDGlzX0hhbmRzaGFrZRgE",
            "IAEoCBITCgt0ZW5hbnRfbmFtZRgFIAEoCTJlChFHcnBjQ29tbXVuaWNhdGlv",
            "bhJQCgpHcnBjU3RyZWFtEh4uZ3JwY0NvbW11bmljYXRpb24uR3JwY01lc3Nh",
            "Z2UaHi5ncnBjQ29tbXVuaWNhdGlvbi5HcnBjTWVzc2FnZSgBMAFCKKoCJUFz",
            "dGVyYS5EYXRhVHJhbnNmZXIuU2VydmVyLkdycGNDbGllbnRiBnByb3RvMw=="));
      // The property names are matched to the message fields in the order given.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.AnyReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Selmerel.DataTransfer.Server.GrpcClient.GrpcMessage), global::Selmerel.DataTransfer.Server.GrpcClient.GrpcMessage.Parser, new[]{ "GrpcMessageType", "Payload", "ClientId", "IsHandshake", "TenantName" }, null, null, null, null)
          }));
    }
    #endregion

  }
}
#endregion Designer generated code
