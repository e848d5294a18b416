"""The data_context that the AI preamble hands a node's code with agent_context.

Written from its callers: the preamble (PythonRunSettings) builds it with the auth token, `AiDataContext(token)`,
and before a node's entry point gives it the session of the agent context, `_set_session(session)` or
`_set_session_base(session_base)`. It reaches the engine through an AiDataReader on that session, and the server's
tools through tools.py, which the environment manager generates beside it (Tools(ai_data_reader), each tool calling
ai_data_reader.CallArtifact). The environment manager copies this file into the venv's site-packages as
aidatacontext.py (PyEnvUtils.CopyStandardDependenciesAsync).
"""
from Selmerel.Transfer.AiAgent import AiDataReader


class AiDataContext:
    def __init__(self, token):
        # The token authorizes the generated API wrappers of deployed documents, which this build does not generate.
        self._reader = AiDataReader(None)

    def _set_session(self, session):
        self._reader._Session = session

    def _set_session_base(self, session_base):
        self._reader._SessionBase = session_base

    @property
    def tools(self):
        # Imported when first used: the environment manager rewrites tools.py at each start.
        from tools import Tools
        return Tools(self._reader)
