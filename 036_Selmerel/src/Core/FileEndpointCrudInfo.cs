/*
 * Holds the settings for a CRUD endpoint over a file: its path, resource, description, pagination
 * flag and a table.
 */
using System;

namespace Selmerel.Core
{
    public class FileEndpointCrudInfo
    {
        public FileEndpointCrudInfo(FilePath filePath,string resource)
        {
            FilePath = filePath;
            Resource = resource;
        }
        
        public FilePath FilePath { get; set; }
        public string Resource { get; set; }
        /// <summary>
        /// Each instance gets a fresh GUID.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Description { get; set; } = string.Empty;
        public bool EnablePagination { get; set; }
        public Table Table = new Table();
    }
}
