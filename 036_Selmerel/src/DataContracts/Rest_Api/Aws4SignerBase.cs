/*
 * Base for the request signers: it holds the shared signing context and the StringBuilder that
 * every signer in one chain appends to, plus hashing helpers.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Selmerel.Core;
using RestSharp;

namespace Selmerel.DataContracts.Rest_Api
{
    public abstract class Aws4SignerBase : DisposableBase, IAws4Signer
    {
        public abstract void Sign(RestRequest request);

        protected Aws4SignContext Context { get;}        
        protected StringBuilder Builder { get;}

        protected Aws4SignerBase(Aws4SignContext context, StringBuilder builder)
        {
            Context = context;
            Builder = builder;
        }
        
        /// <summary>
        /// Returns the SHA-256 digest as lowercase hex, so any input yields 64 characters.
        /// </summary>
        protected string ComputeHash(byte[] bytesToHash)
        {
            using (var sha256 = SHA256.Create())
            {
                var resultBytes = (sha256.ComputeHash(bytesToHash));
                return ToHexString(resultBytes);
            }
        }

        protected string ToHexString(IReadOnlyCollection<byte> items)
        {
            // Each byte becomes two hex digits, so the capacity is exact; x2 pads with a zero,
            // giving 0a for byte 10.
            var hex = new StringBuilder(items.Count * 2);
            items.ForEach(item => hex.AppendFormat("{0:x2}", item));
            
            return hex.ToString();
        }
    }
}
