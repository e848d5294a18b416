using System.Net.Http;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// Extend the ByteArrayContent to enable manual disposing of the object
    /// so we can reuse the file object in the uploading process.
    /// </summary>
    internal class ManuallyDisposableByteArrayContent : ByteArrayContent
    {
        public ManuallyDisposableByteArrayContent(byte[] content) : base(content) { }


        /// <summary>
        /// Left empty so that disposing the owning multipart content leaves this content usable.
        /// Only DisposeManually releases it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

        }

        public void DisposeManually(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
