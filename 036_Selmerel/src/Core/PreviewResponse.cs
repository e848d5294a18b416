/*
 * Response shapes for preview, visualization and script runs. PreviewResponse returns an AObject
 * with column options, an error count and a MoreRecords flag; VisualizeResponse returns raw bytes
 * instead. The three run responses carry error and output strings with an ExecutionType, and
 * RunPythonResponse adds an output file path. PreviewRecord pairs one ADataRow with its index,
 * error flag and MetaObject.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Core
{
    [Serializable]
    public class PreviewResponse
    {

        public AObject Data { get; set; }
        public PreviewColumnOptions ColumnOptions { get; set; }
        public int RecordsWithErrors { get; set; }
        public bool MoreRecords { get; set; }
        public PreviewResponse() { }
    }

    [Serializable]
    public class VisualizeResponse
    {
        public byte[] Data;
        public int RecordsWithErrors { get; set; }
        public bool MoreRecords { get; set; }
        public VisualizeResponse() { }
    }

    [Serializable]
    public class RunRResponse
    {
        public string ErrorString;
        public ExecutionType executionType;
        public string OutputString;
        public RunRResponse()
        {
        }
    }
    
    [Serializable]
    public class RunPyResponse
    {
        public string ErrorString;
        public ExecutionType executionType;
        public string OutputString;
        public RunPyResponse()
        {
        }
    }
    

    [Serializable]
    public class PreviewRecord
    {
        public int Index { get; set; }
        public ADataRow Data { get; set; }
        public bool HasError { get; set; }
        public MetaObject Meta { get; set; }
    }

    [Serializable]
    public class RunPythonResponse
    {
        public string ErrorString;
        public ExecutionType executionType;
        public string outputFilePath;
        public string OutputString;
        public RunPythonResponse()
        {
        }
    }
}
