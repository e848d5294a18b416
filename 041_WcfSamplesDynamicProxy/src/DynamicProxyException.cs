using System;
using System.Collections.Generic;
using System.Linq;

namespace WcfSamples.DynamicProxy
{
    /// <summary>
    /// Thrown when a WSDL cannot be imported; <see cref="MetadataImportErrors"/> lists every problem.
    /// </summary>
    public class DynamicProxyException : ApplicationException
    {
        public DynamicProxyException(string message, IEnumerable<MetadataConversionError> metadataImportErrors)
            : base(message)
        {
            MetadataImportErrors = metadataImportErrors.ToList();
        }

        public IEnumerable<MetadataConversionError> MetadataImportErrors { get; }
    }
}
