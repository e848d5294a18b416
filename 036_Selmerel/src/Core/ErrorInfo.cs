/*
 * Captures an exception as a serializable ErrorInfo record and rebuilds exceptions from it. The
 * Exception constructor strips one wrapper layer, copies message, trace, source and class name,
 * and recurses through InnerException to build a chain linked by InnerErrorInfo. API errors are
 * flagged and can receive a status code and help link. BuildException walks the chain back into
 * exceptions, ToString flattens it into text, and Save and Read round-trip it through XML files.
 * UnhandledErrorEventArgs carries one record to error handlers.
 */
using System;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;
using JsonIgnore = System.Text.Json.Serialization.JsonIgnoreAttribute;

namespace Selmerel.Core
{
    [Serializable]
    public class ErrorInfo
    {
        /// <summary>
        /// Every constructor except the format one chains here, stamping the OS and product version
        /// of the process creating the record.
        /// </summary>
        public ErrorInfo()
        {
            OSVersion = GetOSInfo();
            ProductVersion = GetVersionInfo();
        }

        public ErrorInfo(string errorText) : this()
        {
            Message = errorText;
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, so OSVersion and ProductVersion stay
        /// null; format and args follow string.Format rules.
        /// </summary>
        public ErrorInfo(string format, params object[] args)
        {
            Message = string.Format(format, args);
        }

        /// <summary>
        /// ex itself goes into OriginalException, but every field below is read from the exception
        /// one wrapper layer down.
        /// </summary>
        public ErrorInfo(Exception ex) : this()
        {
            OriginalException = ex;
            Exception exception = ex.RemoveWrappers();

            Message = exception.Message;

            // Caps the message at 10000 characters, so a 25000-character message keeps its first
            // 10000.
            if (Message.Length > 10000)
            {
                Message = Message.Substring(0, 10000);
            }

            StackTrace = exception.StackTrace;
            SourceObject = exception.Source;

            // A CPException rebuilt from a record reports that record's class name, so the
            // original type name survives a BuildException round trip instead of becoming
            // CPException.
            if (exception is CPException cpException && cpException.ErrorInfo != null)
            {
                ExceptionClassName = cpException.ErrorInfo.ExceptionClassName;
            }
            else
            {
                ExceptionClassName = exception.GetType().FullName;
            }

            IsCPException = exception is CPException;

            if (IsCPException)
            {
                AdditionalData = ((CPException)exception).AdditionalData;
            }

            // Recurses so each nested inner exception gets its own record; the chain ends where
            // InnerException is null.
            if (exception.InnerException != null)
            {
                InnerErrorInfo = new ErrorInfo(exception.InnerException);
            }

            if (exception is DbProviderException dbException && dbException.ErrorContext != null)
            {
                DbConnectionTimeout = dbException.ErrorContext.ConnectionTimeout;
                DbCommandTimeout = dbException.ErrorContext.CommandTimeout;
            }

            // The record counts as an API error if the unwrapped exception is ApiExceptionBase, or
            // if either the original or the unwrapped exception is a CPException whose record is
            // flagged. When the unwrapped exception is not ApiExceptionBase, SetInfo copies
            // nothing, and StatusCode stays 500.
            if (IsApiError(exception, ex) || ExceptionHasApiError(exception))
            {
                IsAPIException = true;
                SetInfo(exception);
            }
        }

        private void SetInfo(Exception innerException)
        {
            if (innerException is not ApiExceptionBase apiEx)
            {
                return;
            }

            // Stores the ErrorCode enum as its integer value.
            StatusCode = (int)apiEx.ErrorCode;
            HelpLink = apiEx.HelpLink;
        }

        /// <summary>
        /// Copies fields one by one. InnerErrorInfo and OriginalException become shared references,
        /// not deep copies, and the versions come from other rather than the current process.
        /// </summary>
        public ErrorInfo(ErrorInfo other) : this()
        {
            OriginalException = other.OriginalException;
            Message = other.Message;
            Code = other.Code;
            StackTrace = other.StackTrace;
            SourceObject = other.SourceObject;
            ExceptionClassName = other.ExceptionClassName;
            IsCPException = other.IsCPException;
            InnerErrorInfo = other.InnerErrorInfo;
            AdditionalData = other.AdditionalData;
            ProductVersion = other.ProductVersion;
            OSVersion = other.OSVersion;
            DbConnectionTimeout = other.DbConnectionTimeout;
            DbCommandTimeout = other.DbCommandTimeout;
            IsAPIException = other.IsAPIException;
            StatusCode = other.StatusCode;
        }

        public bool IsAPIException { get; set; }

        public string HelpLink { get; set; }

        public bool IsCPException { get; set; }
        public bool IsUnhandledException { get; set; }

        public bool IsCrash { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// The code an outside service reported with the error (for example a failed OpenAI
        /// fine-tuning job's error code).
        /// </summary>
        public string Code { get; set; }

        public string StackTrace { get; set; }

        public string SourceObject { get; set; }

        public string ExceptionClassName { get; set; }

        public ErrorInfo InnerErrorInfo { get; set; }

        public string AdditionalData { get; set; }

        [XmlIgnore, Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public Exception OriginalException { get; set; }

        public string ProductVersion { get; set; }

        public string OSVersion { get; set; }

        /// <summary>
        /// Stays 500 unless an ApiExceptionBase supplies a code. The Db timeouts stay -1 unless a
        /// DbProviderException carries an error context.
        /// </summary>
        public int StatusCode { get; set; } = 500;

        public int DbConnectionTimeout { get; set; } = -1;
        public int DbCommandTimeout { get; set; } = -1;

        private void SetStatusCode(Exception innerException)
        {
            if (innerException is ApiExceptionBase ex)
            {
                StatusCode = (int)ex.ErrorCode;
            }
        }

        private bool IsApiError(Exception innerException, Exception exception)
        {
            return innerException is ApiExceptionBase || ExceptionHasApiError(exception);
        }

        private bool ExceptionHasApiError(Exception exception)
        {
            return exception is CPException cpException &&
                   cpException.ErrorInfo != null &&
                   cpException.ErrorInfo.IsAPIException;
        }

        public static ErrorInfo Read(string filePath)
        {
            // Deserializes a file written by Save; Load does the same.
            return (ErrorInfo)XmlConverter.XmlFileToClassObject(filePath, typeof(ErrorInfo));
        }

        public void Save(string filePath)
        {
            XmlConverter.ClassObjectToXmlFile(this, filePath);
        }

        public static ErrorInfo Load(string filePath)
        {
            return (ErrorInfo)XmlConverter.XmlFileToClassObject(filePath, typeof(ErrorInfo));
        }

        /// <summary>
        /// Checks this record's AdditionalData first, then looks only one level down in
        /// InnerErrorInfo; it returns null when there is no inner record.
        /// </summary>
        public string GetSqlStatement()
        {
            if (!string.IsNullOrWhiteSpace(AdditionalData))
            {
                return AdditionalData;
            }

            return InnerErrorInfo?.AdditionalData;
        }

        /// <summary>
        /// Builds the innermost level first, so a chain A→B yields CPException(A) whose inner
        /// exception is B.BuildException(). Subclass overrides such as ApiExceptionErrorInfo apply
        /// at each level.
        /// </summary>
        public virtual Exception BuildException()
        {
            if (InnerErrorInfo == null)
                return new CPException(this);

            return new CPException(this, InnerErrorInfo.BuildException());
        }

        /// <summary>
        /// Appends the message and trace, then AdditionalData through a localized format, then
        /// recurses into the inner record, so ToString lists the chain from the outermost record
        /// first.
        /// </summary>
        private void GetDetail(StringBuilder builder)
        {
            builder.Append($"{Message}\n{StackTrace}");


            if (!string.IsNullOrEmpty(AdditionalData))
            {
                builder.Append(string.Format(Localizable.Strings.nAdditionalDataP0n, AdditionalData));
            }

            if (InnerErrorInfo != null)
            {
                InnerErrorInfo.GetDetail(builder);
            }
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            GetDetail(builder);

            return builder.ToString();
        }

        public static string GetVersionInfo()
        {
            try
            {
                string version = null;

                // On a cloud server the version comes from BUILD_VERSION, or "unknown" when that
                // is unset. Elsewhere it comes from the entry assembly, which gives null if there
                // is no entry assembly or version. Any exception gives "unknown".
                if (JaldaLinContext.IsCurrentlyRunningOnCloud && JaldaLinContext.IsServer)
                {
                    version = Environment.GetEnvironmentVariable("BUILD_VERSION") ?? "unknown";
                }
                else
                {
                    version = Assembly.GetEntryAssembly()?.GetName()?.Version?.ToString();
                }

                return version;
            }
            catch
            {
                return "unknown";
            }
        }

        public static string GetOSInfo()
        {
            try
            {
                return Environment.OSVersion.ToString();
            }
            catch
            {
                return "unknown";
            }
        }
    }

    /// <summary>
    /// Event payload carrying one ErrorInfo, either built from an exception or supplied directly.
    /// </summary>
    public class UnhandledErrorEventArgs : EventArgs
    {
        public UnhandledErrorEventArgs()
        {
        }

        public UnhandledErrorEventArgs(Exception ex)
        {
            ErrorInfo = new ErrorInfo(ex);
        }

        public UnhandledErrorEventArgs(ErrorInfo errorInfo)
        {
            ErrorInfo = errorInfo;
        }

        public ErrorInfo ErrorInfo { get; set; }
    }
}
