/*
 * Contract whose single method builds an object node menu as IPopupMenuBase.
 */
using System.Windows.Controls;

namespace Selmerel.BaseControls;

public interface IMetaObjectTreeToolbarBuilder
{
    IPopupMenuBase BuildObjectNodeMenu();
}
