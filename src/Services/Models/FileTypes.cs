using System;
using System.Collections.Generic;
using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// A file type the engine recognises, and what a policy does with it.
    /// </summary>
    public class FileType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ContentType { get; set; }
        public PolicyActionType PolicyAction { get; set; }
        public bool IsScanned { get; set; }
        public bool ShowDownloadWindow { get; set; }
    }

    /// <summary>
    /// A group of file types.
    /// </summary>
    public class FileTypeCategory
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public IEnumerable<FileType> FileTypes { get; set; }
    }

    /// <summary>
    /// A content type an administrator added to a download policy.
    /// </summary>
    public class CustomDownloadPolicyEntity
    {
        public string ContentType { get; set; }
        public string Description { get; set; }
        public PolicyActionType PolicyAction { get; set; }
    }

    /// <summary>
    /// A content type an administrator added to a virus-scanning policy.
    /// </summary>
    public class CustomSecurityPolicyEntity
    {
        public string ContentType { get; set; }
        public string Description { get; set; }
        public bool IsScanned { get; set; }
        public bool ShowDownloadWindow { get; set; }
        public PolicyActionType PolicyAction { get; set; }
    }

    /// <summary>
    /// A download-control policy: an action per file type.
    /// </summary>
    public class DownloadPolicy
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
        public bool Default { get; set; }
        public IEnumerable<string> ApplyPolicyTo { get; set; }
        public IEnumerable<FileType> EntityPolicyList { get; set; }
        public IEnumerable<CustomDownloadPolicyEntity> CustomEntityPolicyList { get; set; }
        public bool NotifyAdministrators { get; set; }
        public IEnumerable<string> NotifyAdministratorsEmails { get; set; }
        public string NotifyAdministratorsMessage { get; set; }
        public bool NotifyBreacher { get; set; }
        public string NotifyBreacherMessage { get; set; }
    }

    /// <summary>
    /// A virus-scanning policy: the engines used and the action and scan per file type.
    /// </summary>
    public class VirusScanningPolicy
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
        public bool Default { get; set; }
        public IEnumerable<string> ApplyPolicyTo { get; set; }
        public IEnumerable<FileType> EntityPolicyList { get; set; }
        public IEnumerable<CustomSecurityPolicyEntity> CustomEntityPolicyList { get; set; }
        public bool UseBitDefender { get; set; }
        public bool UseKaspersky { get; set; }
        public bool UseVipre { get; set; }
        public bool NotifyAdministrators { get; set; }
        public IEnumerable<string> NotifyAdministratorsEmails { get; set; }
        public string NotifyAdministratorsMessage { get; set; }
        public bool NotifyBreacher { get; set; }
        public string NotifyBreacherMessage { get; set; }
    }

    /// <summary>
    /// Which kinds of files make the Kaspersky engine take the policy's action.
    /// </summary>
    public class AntivirusScanningEngineOptions
    {
        public bool IsTriggerActionForCorruptedFilesEnabled { get; set; }
        public bool IsTriggerActionForHiddenFilesEnabled { get; set; }
        public bool IsTriggerActionForSuspiciousFilesEnabled { get; set; }
    }
}
