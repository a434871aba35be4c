using System;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// How an engine is updated: automatic update on or off, the check interval in hours (at first
    /// 30, the least that every engine's page takes: WebGrade's from 30, the others' from 1), the
    /// mail after a successful update, and for product updates the weekly day and time.
    /// </summary>
    public class EngineSettings
    {
        public bool Enabled { get; set; }
        public int CheckInterval { get; set; } = 30;
        public bool NotifySuccessfullUpdates { get; set; }
        public DayOfWeek DayOfWeek { get; set; }
        public DateTime RunAt { get; set; }
        public int WeeksInterval { get; set; }
    }

    /// <summary>
    /// The last update request of an engine (State "Started" or "Cancelled", or null when none was
    /// made) and the engine's local version (0 while unknown).
    /// </summary>
    public class EngineUpdateStatus
    {
        public string State { get; set; }
        public DateTime? RequestedAt { get; set; }
        public long LastLocalEngineVersion { get; set; }
    }

    /// <summary>
    /// An engine's update settings and status. Enabled, CheckInterval and NotifySuccessfullUpdates
    /// are the auto-update page's flat view of EngineSettings.
    /// </summary>
    public class EngineData
    {
        public EngineData()
        {
            EngineSettings = new EngineSettings();
            UpdateStatus = new EngineUpdateStatus();
        }

        public EngineType EngineType { get; set; }
        public EngineSettings EngineSettings { get; set; }
        public EngineUpdateStatus UpdateStatus { get; set; }
        public string GeneralStatus { get; set; }
        public string LicenseStatus { get; set; }

        public bool Enabled
        {
            get { return EngineSettings.Enabled; }
            set { EngineSettings.Enabled = value; }
        }

        public int CheckInterval
        {
            get { return EngineSettings.CheckInterval; }
            set { EngineSettings.CheckInterval = value; }
        }

        public bool NotifySuccessfullUpdates
        {
            get { return EngineSettings.NotifySuccessfullUpdates; }
            set { EngineSettings.NotifySuccessfullUpdates = value; }
        }
    }

    /// <summary>
    /// What the Kaspersky engine blocks besides infected files.
    /// </summary>
    public class KasperskyDetails
    {
        public bool BlockSuspicious { get; set; }
        public bool BlockCorrupted { get; set; }
        public bool BlockPasswordProtected { get; set; }
    }
}
