/*
 * Resolves the read and write locations of the default-agents SQLite file and exposes agent reads
 * and writes over them. Reads use Resources/AiDefaultAgents/DefaultAgents.db under the application
 * base directory. Writes use that same relative path below Transfer/Selmerel.DataTransfer,
 * resolved from the current working directory: five levels up for a full client, one level up
 * otherwise. AddFlow writes to the write copy, creating it if needed, and then copies the whole
 * file over the read copy so later reads see the change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer
{
    public class AiFlowServerDirectoryHelper
    {
        private static readonly string _sqlLiteFileRelativeFilePath =
            FilePath.Combine("Resources", "AiDefaultAgents", "DefaultAgents.db");
        
        private static readonly string _ReadRelativeFilePath = _sqlLiteFileRelativeFilePath;

        private static readonly string _WriteRelativeFilePathServer =
            FilePath.Combine("..", "Transfer", "Selmerel.DataTransfer", _sqlLiteFileRelativeFilePath);
        
        private static readonly string _WriteRelativeFilePathFullClient =
            FilePath.Combine("../../../../..", "Transfer", "Selmerel.DataTransfer", _sqlLiteFileRelativeFilePath);

        private string _ReadFilePath => 
            FilePath.Combine(AppDomain.CurrentDomain.BaseDirectory, _ReadRelativeFilePath);
        
        private string _WriteFilePath
        {
            get
            {
                // For a full client the path resolves to the working directory plus
                // ../../../../../Transfer/Selmerel.DataTransfer/Resources/AiDefaultAgents/DefaultAgents.db,
                // normalized by GetFullPath.
                var relativeWriteFilePath = JaldaLinContext.IsFullClient ? 
                    _WriteRelativeFilePathFullClient : _WriteRelativeFilePathServer;

                return FilePath.GetFullPath(FilePath.Combine(FilePath.GetCurrentDirectory(), relativeWriteFilePath));
            }
        }
        
        /// <summary>
        /// Each access builds a new persister; only the write one creates the file and table when
        /// they are missing.
        /// </summary>
        private AiDefaultAgentsPersister _WriteRepository => new AiDefaultAgentsPersister(_WriteFilePath, createIfNotExists: true);
        private AiDefaultAgentsPersister _ReadRepository => new AiDefaultAgentsPersister(_ReadFilePath);

        public IEnumerable<DefaultAgentDTO> GetDefaultAiAgentNames()
        {
            try
            {
                var flowInfos = _ReadRepository.GetAllDefaultAgents();
                var agents = flowInfos.Select(f => new DefaultAgentDTO()
                {
                    AgentName = f.AgentName,
                    AgentResourcePath = f.AgentResourcePath,
                    AgentType = f.AgentType
                });
                // Any exception, such as a missing read file, yields an empty sequence instead of
                // propagating.
                return agents.Count() > 0 ? agents : Enumerable.Empty<DefaultAgentDTO>();
            }
            catch
            {
                return Enumerable.Empty<DefaultAgentDTO>();
            }
        }

        public DefaultAgentInfo ReadFlow(string agentResourcePath)
        {
            var response = _ReadRepository.GetAllDefaultAgents().ToList();
            // Matching uses exact, case-sensitive string equality over the full list; when a match
            // is found, the agent is then queried again by path.
            var info = response.FirstOrDefault(f => f.AgentResourcePath == agentResourcePath) ??
                       throw new FileNotFoundException($"Flow '{agentResourcePath}' not found in database or embedded resources.");
            var result = _ReadRepository.GetAgentByAgentPath(info.AgentResourcePath);
            return result;
        }

        public void AddFlow(DefaultAgentInfo info)
        {
            void CopyFileFromWriteToReadDirectory()
            {
                // Overwrites the read file with the write file, so the read copy is replaced as a
                // whole.
                FilePath.Copy(_WriteFilePath, _ReadFilePath, true);
            }

            _WriteRepository.AddOrUpdateFlow(info);
            CopyFileFromWriteToReadDirectory();
        }

        public IEnumerable<DefaultAgentInfo> GetFlowDetails()
        {
            return _ReadRepository.GetAllDefaultAgents();
        }
        
        public bool FlowExists(string agentResourcePath)
        {
            return  _ReadRepository.FlowExists(agentResourcePath);
        }
    }
}
