/*
 * Carries the CheckableItem whose check state changed, as sent by ItemCheckedChanged.
 */
using System;

namespace Selmerel.BaseControls;

public class CheckableItemChangedEventArgs : EventArgs
{
	public CheckableItem Item { get; set; }
}
