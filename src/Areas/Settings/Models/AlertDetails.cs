/*
 * Extends Alert with threshold, interval, bandwidth settings, notify targets and user message.
 * Threshold is a long, but its range caps it at 1 to Int32.MaxValue. NotifyUserMessage is always
 * required here, and the security alert POST drops that error when NotifyUser is false. UserToAdd
 * is a single input checked with UniqueEntry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using LANDETRO.WebMonitor.UI.Common;
using LANDETRO.WebMonitor.UI.Infrastructure;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class AlertDetails : Alert
    {
        [WebMonitorRequired]
        [Display(Name = "Threshold")]
        [WebMonitorRange(1, Int32.MaxValue)]
        public long Threshold { get; set; }

        public AlertTimeInterval AlertTimeInterval { get; set; }

        public BandwidthAlertThresholdType BandwidthAlertThresholdType { get; set; }

        public BandwidthAlertType BandwidthAlertType { get; set; }

        public IEnumerable<string> NotifyEntities { get; set; }

        public bool NotifyUser { get; set; }

        [WebMonitorStringLength(1024)]
        [WebMonitorRequired]
        [Display(Name = "Message")]
        public string NotifyUserMessage { get; set; }

        [Display(Name = "item")]
        [UniqueEntry]
        public string UserToAdd { get; set; }
    } // AlertDetails class
} // Settings namespace
