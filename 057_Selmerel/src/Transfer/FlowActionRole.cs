/*
 * Roles a flow action can play, such as loop, skip, breakpoint or start; Normal is value 0.
 */
namespace Selmerel.Transfer
{
	public enum FlowActionRole
	{
		Normal, 
		OutsideInput,
		Singleton,
		Transformation,
		Detached,
		Loop,
		Skip,
		SelfContainedLoop,
		Breakpoint,
		Start,
		Tool,
		Input,
		Lookup,
		SubflowInput
	}
}
