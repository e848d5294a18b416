using System;
using SQLite;

namespace JaldaLin
{
    /// <summary>
    /// A program stored in the "programs" table, the programs of the tile grid.
    /// </summary>
    [Table("programs")]
    public class ProgramEntity : Program
    {
        /// <summary>
        /// A new program with its own UniqueId and default values.
        /// </summary>
        public static ProgramEntity Create()
        {
            var program = new ProgramEntity { UniqueId = Guid.NewGuid() };
            program.SetDefaultValues();
            return program;
        }
    }
}
