/*
 * Element-level passthrough set transformation that states whether it uses mirror layouts.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
	public interface IElementLevelPassthruSetTransformation
	{
		bool IsUsingMirrorLayouts { get; }
	}
}
