/*
 * Converts between FileType arrays and the JobFileTypes flags value. Only Df, Wf, Wfs and Aif have
 * a mapping; Aif corresponds to the Ai flag. Any other value throws ArgumentException in either
 * direction. ToJobTypes combines the flags with OR, and ToFileTypes expands a flags value back
 * into one FileType per flag it contains.
 */
using System;
using System.Linq;

namespace Selmerel.Core
{
    public static class JobFileTypConverter
    {
        /// <summary>
        /// An empty array gives None, and duplicates OR in harmlessly. Example: [Df, Wf, Df] gives
        /// Df | Wf.
        /// </summary>
        public static JobFileTypes ToJobTypes(FileType[] fileTypes)
        {
            JobFileTypes types = JobFileTypes.None;
            for (int i = 0; i < fileTypes.Length; ++i)
            {
                types |= ConvertToJobType(fileTypes[i]);
            }
            return types;
        }

        public static FileType[] ToFileTypes(this JobFileTypes jobTypes)
        {
            // HasFlag(None) is always true, so None is skipped and the result contains
            // one entry for each set flag.
            return jobTypes.GetType().GetEnumValues().Cast<Enum>().Where(jobTypes.HasFlag).Cast<JobFileTypes>().Where(value => value != JobFileTypes.None).Select(value => ConvertToFileType(value)).ToArray();
        }

        /// <summary>
        /// Any flag value not listed here throws, so ToFileTypes fails on such a value instead of
        /// skipping it.
        /// </summary>
        private static FileType ConvertToFileType(JobFileTypes jobTypes)
        {
            return jobTypes switch
            {
                JobFileTypes.None => FileType.None,
                JobFileTypes.Df => FileType.Df,
                JobFileTypes.Wf => FileType.Wf,
                JobFileTypes.Wfs => FileType.Wfs,
                JobFileTypes.Ai => FileType.Aif,
                _ => throw new ArgumentException($"Job type {jobTypes} not supported."),
            };
        }

        private static JobFileTypes ConvertToJobType(FileType fileType)
        {
            return fileType switch
            {
                FileType.Wf => JobFileTypes.Wf,
                FileType.Df => JobFileTypes.Df,
                FileType.Wfs => JobFileTypes.Wfs,
                FileType.Aif => JobFileTypes.Ai,
                _ => throw new ArgumentException($"File type {fileType} not supported."),
            };
        }
    }
}
