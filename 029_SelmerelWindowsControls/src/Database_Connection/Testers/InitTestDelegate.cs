/*
 * Declares an empty internal class with no members or behavior.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System.Windows.Forms;

namespace Selmerel.WindowsControls.Database_Connection.Testers
{
    internal class InitTestDelegate
    {
    }
}
