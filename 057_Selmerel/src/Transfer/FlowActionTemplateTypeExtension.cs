/*
 * Lists every value defined by the FlowActionTemplateType enum.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer;

public static class FlowActionTemplateTypeExtension
{
	public static IReadOnlyList<FlowActionTemplateType> AllTypes()
	{
		return (FlowActionTemplateType[])Enum.GetValues(typeof(FlowActionTemplateType));
	}
}
