/*
 * Reads an appSettings value by key and converts it with the caller's converter. It returns
 * default(T) when the key is missing or the conversion throws, and a failed conversion is traced
 * at Information level.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using LandetroTrace = LANDETRO.WebMonitor.UI.Infrastructure.Log;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    public static class AppSettingsHelper
    {
        public static T GetValue<T>(string key, Func<string, T> converter)
        {
            string appSettingValue = ConfigurationManager.AppSettings[key];

            if (appSettingValue != null)
            {
                try
                {
                    return converter(appSettingValue);
                }
                catch (Exception e)
                {
                    LandetroTrace.Trace.TraceEvent(TraceEventType.Information, 
                                                 0, 
                                                 string.Format("Could not retrive application setting with key {0}: {1}", key, e));
                }
            }

            // This default is also returned for a missing key, so callers cannot tell it from a
            // stored default value.
            return default(T);
        }
    }
}
