/*
 * Exposes the EnumListBox editor under this namespace, adding no behaviour.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.Editors;

namespace Selmerel.WindowsControls;

public class FlagEnumListBoxWPF : EnumListBox
{ }
