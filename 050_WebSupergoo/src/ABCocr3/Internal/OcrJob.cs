/*
 * Runs one OCR pass on an OcrTask: it creates a native engine, applies the license, logs and
 * variables, runs recognition, and fills task.Results and task.Error. The same task object is
 * returned. Engine errors are captured by pointing the native error log at a temporary file and
 * reading it back after the run.
 */
using System;
using System.Collections.Generic;

using System.Text;
using System.IO;

namespace WebSupergoo.ABCocr3.Internal
{
    /// <summary>
    /// Provides implementation details of the OCR worker.
    /// </summary>
    class OcrJob : IOcrJob
    {
        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public OcrJob()
        {
        }
        #endregion

        /// <summary>
        /// Performs the actual work of OCR
        /// </summary>
        public OcrTask Run(OcrTask task)
        {
            bool hasErrorLog = false;
            bool doOcr = false;
            string temp = TempFile.GetTempFileName(h.bz(146976812));
            NTess tess = NTess.New();
            try
            {
                // The license is adopted before Init, so the engine starts under it. Null progress
                // or control file names leave those logs unset.
                XSettings.AdoptLicense(task.LicenseText, task.LicenseInstallation);
                tess.SetProgressLog(task.ProgressFile);
                tess.SetControlLog(task.ControlFile);
                hasErrorLog = tess.SetErrorLog(temp);
                doOcr = tess.Init(task.DataPath, task.Language.ToLowerInvariant(), (int)task.Segmentation);
                if (task.Variables != null)
                {
                    foreach (KeyValuePair<string, string> pair in task.Variables)
                    {
                        // Each value becomes UTF-8 bytes, and each byte is read as one code page
                        // 1252 character, so 'é' (0xC3 0xA9) reaches the engine as the two
                        // characters 'Ã©'.
                        string value = Encoding.GetEncoding(1252).GetString(Encoding.UTF8.GetBytes(pair.Value));
                        tess.SetVariable(pair.Key, value);
                    }
                }
                if (doOcr)
                {
                    // The timeout is applied only after a successful Init. The default
                    // TimeSpan.Zero passes 0, and the cast truncates TotalMilliseconds.
                    tess.TimeoutMS = (int)task.Timeout.TotalMilliseconds;
                    task.Results = tess.Ocr(task.File);
                }
            }
            finally
            {
                // The progress log is released and the error log is read while the engine still
                // exists. End runs only if Init succeeded, and Delete frees the native object
                // last.
                tess.SetProgressLog(null);
                if (hasErrorLog)
                {
                    task.Error = GetError(tess, temp);
                }
                if (doOcr)
                {
                    tess.End();
                }
                if (!tess.IsNull)
                {
                    tess.Delete();
                }
            }
            GC.KeepAlive(this);
            return task;
        }

        internal static string GetError(NTess tess, string errLogPath)
        {
            string logText = string.Empty;
            try
            {
                try
                {
                    // The error log is detached before the file is read and reattached afterwards.
                    // The temporary file is deleted in the finally block whatever happens.
                    tess.SetErrorLog(null);
                    if (File.Exists(errLogPath))
                    {
                        using (StreamReader reader = File.OpenText(errLogPath))
                        {
                            logText = reader.ReadToEnd();
                        }
                    }
                    tess.SetErrorLog(errLogPath);
                }
                catch (Exception ex)
                {
                    // A read failure yields the exception message followed by any text read before
                    // the failure.
                    logText = h.bz(146976823) + ex.Message + h.bz(146976778) + logText;
                }
            }
            finally
            {
                TempFile.DeleteFile(errLogPath);
            }
            // An empty log yields null, so task.Error stays null when the engine wrote nothing.
            if (logText.Length > 0)
                return logText;
            return null;
        }
    }

    [Serializable]
    sealed class OcrTask
    {
        public string Language = h.bz(146976787);
        public Dictionary<string, string> Variables = null;
        public string LicenseText = null;
        public XSettings.LicenseInstallationType LicenseInstallation;
        public Segmentation Segmentation = Segmentation.Auto;
        public string Results;
        public string Error;
        public TimeSpan Timeout = TimeSpan.Zero;
        public string DataPath = string.Empty;
        public string File = string.Empty;

        public string ProgressFile;
        public string ControlFile;
    }
}
