"""Member access on the engine's .NET dynamic objects in a node's code: agent_context.State and the records in it
(Selmerel.Core.DynamicDataObject), as in agent_context.State.InputMessage.Message.

Written from its caller, the AI preamble (PythonRunSettings: `import dynamic`, then `dynamic._patch()` before a node's
code runs); the environment manager copies it into the venv's site-packages (PyEnvUtils.CopyStandardDependenciesAsync).
"""


def _patch():
    """Gives DynamicDataObject's members (TryGetMember, TrySetMember) as Python attributes.

    Python.NET 3.2, which this build references, binds the members of a .NET DynamicObject itself, so there is
    nothing to patch in.
    """
