using System;
using System.Runtime.InteropServices;

namespace JaldaLin
{
    /// <summary>
    /// Lays raw protocol bytes onto a sequential (packed) struct and back, through the marshaller.
    /// Input shorter than the struct is padded with zeros; longer input is cut to the struct size.
    /// </summary>
    public static class SequentialStructParser
    {
        public static T GetStruct<T>(byte[] data) where T : struct
        {
            var size = Marshal.SizeOf<T>();
            var buffer = new byte[size];
            Array.Copy(data, 0, buffer, 0, Math.Min(size, data.Length));

            var handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure<T>(handle.AddrOfPinnedObject());
            }
            finally
            {
                handle.Free();
            }
        }

        public static byte[] GetBytes<T>(T value) where T : struct
        {
            var size = Marshal.SizeOf<T>();
            var buffer = new byte[size];
            var ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(value, ptr, false);
                Marshal.Copy(ptr, buffer, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }

            return buffer;
        }
    }
}
