/*
 * Passes command-line arguments through a temp file. DepositArgs joins them with "||" into a file
 * named by an index and returns that index. RetrieveArgs reads, deletes and splits that file, and
 * index 0 means nothing to read.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Lorlavia
{
	internal class ParamKeeper
	{
		public static int DepositArgs(string[] args)
		{
			int tempFileIndex = WriteArgsToFile(args);
			return tempFileIndex;
		}

		public static string[] RetrieveArgs(int index)
		{
			if (index == 0)
				return new string[0];

			string[] args = ReadArgsFromFile(index);

			return args;
		}

		private static int WriteArgsToFile(string[] args)
		{
			try
			{
				DateTime dt = DateTime.Now;
				string content = GetArgString(args);
				// The index is seconds times 1000 plus milliseconds, giving 0 to 59999; at 12.345
				// s it is 12345. At exactly 0.000 s it is 0, which RetrieveArgs treats as empty.
				int index = (dt.Second * 1000) + dt.Millisecond;
				FilePath.WriteAllText(GetFilePath(index), content);
				return index;
			}
			catch (Exception)
			{
				return 0;
			}		
		}

		private static string[] ReadArgsFromFile(int index)
		{
			try
			{
				string filePath = GetFilePath(index);
				string content = FilePath.ReadAllText(filePath);
				// The file is deleted once read, so each index can be retrieved only once.
				FilePath.DeleteFile(filePath);
				// Empty arguments are dropped by the split, and an argument containing "||" comes
				// back as several.
				string[] args = content.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
				return args;
			}
			catch (Exception)
			{
				return new string[0];
			}
		}

		private static string GetArgString(string[] args)
		{
			string ret = string.Empty;

			foreach (string arg in args)
			{
				if (ret != string.Empty)
					ret += "||";

				ret += arg;
			}

			return ret;
		}

		private static string GetFilePath(int index)
		{
			string fileName = $"Arg_{index}";
			string filePath = FilePath.Combine(TempFileManager.GetTempPath(), fileName);
			return filePath;
		}
	}
}
