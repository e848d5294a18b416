/*
 * Holds the deployment-name pattern: a leading letter, then only letters, digits or underscores
 * ("Prod_2" matches, "2Prod" does not).
 */
namespace Selmerel.TransferFlowUI
{
    public class DeploymentConstants
    {
        #region REGEX
        public const string RegexSTR_DeploymentNameFormat = @"^[A-Za-z]+([A-Za-z0-9_]+)*$";
        #endregion
    }
}
