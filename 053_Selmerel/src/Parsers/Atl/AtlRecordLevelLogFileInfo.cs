/*
 * File reference for record-level log output, with a record limit defaulting to 1000, a log type
 * and a flag for generating a new file; its file type is checked with IsProfFile.
 */
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl
{
	public class AtlRecordLevelLogFileInfo : AtlFileInfo
	{
        public AeConstant Limit { get; set; } = new AeConstant(1000, DataType.Integer, false);

        public AtlRecordLevelLogFileInfo(AtlExpression path) : base(path)
		{
		}

        public bool GenerateNewFile { get; set; }

		public override FileTypeGroup FileTypeGroup => FileTypeGroups.RecordLevelLogFile;

		public LogType RecordLogType { get; set; }

		public override bool? IsValidFileType()
		{
			return FileType?.IsProfFile();
		}
	}
}
