/*
 * A filter command built with no level, so its level keeps the enum's default value.
 */
namespace Selmerel.TransferControls
{
    internal class ProfileCommandChangeDetailLogLevelDummy : ProfileCommandChangeDetailLogLevel
    {
        public ProfileCommandChangeDetailLogLevelDummy()
        {
        }
    }
}
