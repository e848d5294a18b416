/*
 * Describes a function by code, description and return value, with a parameter list that starts
 * empty and holds each parameter's name and description.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace Selmerel.Core
{
    public class FunctionDescriptor
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public List<FunctionParameterDescriptor> Parameters = new List<FunctionParameterDescriptor>();
        public string ReturnValue { get; set; }
    }

    public class FunctionParameterDescriptor
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
