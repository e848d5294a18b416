/*
 * Converts between DataModelVerifictionMode and ContextType in both directions. For the three
 * named pairs the two switches are inverses. Any other value falls back to the read-and-write
 * deployment pair.
 */
namespace Selmerel.Transfer
{
    public static class VerificationModeExtensionMethods
    {
        public static ContextType GetVerificationContext(this DataModelVerifictionMode verificationMode)
        {
            // For example, ForwardEngineering gives DataModelForFE, which GetVerificationMode maps
            // back to ForwardEngineering.
            return verificationMode switch
            {
                DataModelVerifictionMode.ReadAndWriteDeployment => ContextType.DataModelForReadAndWriteDeployment,
                DataModelVerifictionMode.ReadOnlyDeployment => ContextType.DataModelForReadOnlyDeployment,
                DataModelVerifictionMode.ForwardEngineering => ContextType.DataModelForFE,
                _ => ContextType.DataModelForReadAndWriteDeployment
            };
        }

        public static DataModelVerifictionMode GetVerificationMode(this ContextType verificationContext)
        {
            // Any other context type becomes ReadAndWriteDeployment, so converting back yields
            // DataModelForReadAndWriteDeployment rather than the original value.
            return verificationContext switch
            {
                ContextType.DataModelForReadAndWriteDeployment => DataModelVerifictionMode.ReadAndWriteDeployment,
                ContextType.DataModelForReadOnlyDeployment => DataModelVerifictionMode.ReadOnlyDeployment,
                ContextType.DataModelForFE => DataModelVerifictionMode.ForwardEngineering,
                _ => DataModelVerifictionMode.ReadAndWriteDeployment
            };
        }
    }
}
