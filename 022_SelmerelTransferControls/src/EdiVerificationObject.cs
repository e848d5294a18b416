using Selmerel.Core;
using Selmerel.Edi;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// The EDI definition open in the EDI window with the dialect, version and repository that
    /// its references load from.
    /// </summary>
    public class EdiVerificationObject
    {
        public string Dialect { get; set; }
        public string Version { get; set; }
        public string RepositoryPath { get; set; }
        public EdiBase VerifiableObject { get; set; }

        /// <summary>
        /// Messages, segments, composite elements and elements have EDI rules; any other
        /// definition adds no message.
        /// </summary>
        public void Verify(VerificationContext context)
        {
            var verifier = new EdiVerifier(Dialect, Version, RepositoryPath);
            switch (VerifiableObject)
            {
                case EdiMessage message:
                    verifier.Verify(message, context);
                    break;
                case EdiSegment segment:
                    verifier.Verify(segment, context);
                    break;
                case EdiCompositeElement compositeElement:
                    verifier.Verify(compositeElement, context);
                    break;
                case EdiElement element:
                    verifier.Verify(element, context);
                    break;
            }
        }
    }
}
