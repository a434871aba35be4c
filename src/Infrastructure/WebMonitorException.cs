/*
 * Wraps another exception and sorts it into a WebMonitorExceptionType that says which part of the
 * backend failed. Both constructors classify the inner exception through GetExceptionType, which
 * can also be called on its own for any exception.
 */
using System;
using System.ServiceModel;
using System.IO;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    public class WebMonitorException : Exception
    {
        public WebMonitorExceptionType Type { get; set; }

        /// <summary>
        /// Fault subcode names are compared with these strings exactly, braces and case included;
        /// any other name gives General.
        /// </summary>
        private const string BackendDatabaseExceptionId = "{5C74DE4F-6E55-41D4-A8DC-2D1640F6017A}";
        private const string ConfigurationDatabaseExceptionId = "{1FB020D4-533F-4B34-A1C2-6ABD588A69C0}";
        private const string FilterCommExceptionId = "{ED2E95D9-6598-4F54-B8B9-8DDA3D7157A8}";

        public WebMonitorException(Exception innerException) :
            base("Unable to perform action, see inner exception for more details.", innerException)
        {
            Type = GetExceptionType(innerException);
        }

        public WebMonitorException(string message, Exception innerException) :
            base(message, innerException)
        {
            Type = GetExceptionType(innerException);
        }

        /// <summary>
        /// A null ex fails every is test and yields General, as does a FaultException with no code,
        /// no subcode or an empty subcode name.
        /// </summary>
        public static WebMonitorExceptionType GetExceptionType(Exception ex)
        {
            if (ex is FaultException)
            {
                FaultException faultException = ex as FaultException;

                if (faultException.Code != null && faultException.Code.SubCode != null &&
                    !String.IsNullOrEmpty(faultException.Code.SubCode.Name))
                {
                    switch (faultException.Code.SubCode.Name)
                    {
                        case BackendDatabaseExceptionId:
                            return WebMonitorExceptionType.Data;
                        case ConfigurationDatabaseExceptionId:
                            return WebMonitorExceptionType.Settings;
                        case FilterCommExceptionId:
                            return WebMonitorExceptionType.Filter;
                        default:
                            return WebMonitorExceptionType.General;
                    }
                }

                return WebMonitorExceptionType.General;
            }
            else if (ex is CommunicationException || ex is PipeException)
            {
                return WebMonitorExceptionType.Communication;
            }
            else
                return WebMonitorExceptionType.General;
        }
    }
}
