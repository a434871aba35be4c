/*
 * Gathers every panel of the policy editor into one model, with the policy's identity, name,
 * description, enabled state, order and warning dialog flags. Validation runs per property and
 * through four class-level validators on the whole model. IsFullyConfigured asks each panel
 * whether it holds settings and so reports whether every part of the policy has been filled in;
 * remote policies use a shorter list.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Models;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    [UnifiedPolicyModelvalidator(ErrorMessageResourceName = "PanelRequireMessage", ErrorMessageResourceType = typeof(Resources.Resources))]
    [ValidateByHitsPanelConstraints(ErrorMessageResourceName = "HitsPanelConstraintRequireMessage", ErrorMessageResourceType = typeof(Resources.Resources))]
    [ValidateSchedulePanel]
    [ValidatePolicyAction]
    public class UnifiedPolicySettingsViewModel
    {
        public Guid Id { get; set; }

        public RuleType RuleType { get; set; }

        public bool IsRemote { get; set; }

        public DateTime LastModified { get; set; }

        /// <summary>
        /// The name is required and capped at 255 characters; the description below is capped at
        /// 1024, and both use the same length message.
        /// </summary>
        [StringLength(255, ErrorMessageResourceName = "NameCannotBeLongerThan", ErrorMessageResourceType = typeof(Resources.Resources))]
        [Required]
        [DisplayName("Policy Name")]
        public string PolicyName { get; set; }

        [StringLength(1024, ErrorMessageResourceName = "NameCannotBeLongerThan", ErrorMessageResourceType = typeof(Resources.Resources))]
        [DisplayName("Policy Description")]
        public string PolicyDescription { get; set; }

        public bool PolicyEnabled { get; set; }

        public int Order { get; set; }

        public WebsitesPanel WebsitesPanel { get; set; }

        public ApplicationsPanel ApplicationsPanel { get; set; }

        public UsersPanel UsersPanel { get; set; }

        public ActionPanel ActionPanel { get; set; }

        public LimitByBandWidthPanel LimitByBandWidthPanel { get; set; }

        public LimitByTimePanel LimitByTimePanel { get; set; }

        public FileTypesPanel FileTypesPanel { get; set; }

        public SchedulePanel SchedulePanel { get; set; }

        public NotifyAdministratorsPanel NotifyAdministratorsPanel { get; set; }

        public NotifyBreacherPanel NotifyBreacherPanel { get; set; }

        public NotifyLogAlertPanel NotifyLogAlertPanel { get; set; }

        public NotifyByHitsPanel NotifyByHitsPanel { get; set; }

        public ActivityLoggingPanel ActivityLoggingPanel { get; set; }

        public ScheduleExpiryPanel ScheduleExpiryPanel { get; set; }

        public ExceptionsPanel ExceptionsPanel { get; set; }

        public bool ShowEditWarningModal { get; set; }

        public bool ShowCreateWarningModal { get; set; }

        /// <summary>
        /// Every panel it touches must be set before calling, since each is used without a null
        /// check.
        /// </summary>
        public bool IsFullyConfigured()
        {
            // Remote policies pass with websites, users, schedule and exceptions filled in; the
            // other panels are not looked at.
            if (IsRemote)
            {
                return
                        !this.WebsitesPanel.IsEmpty() &&
                        !this.UsersPanel.IsEmpty() &&
                        !this.SchedulePanel.IsEmpty() &&
                        !this.ExceptionsPanel.IsEmpty();
            }

            // For local policies the two notify panels are judged by their IsConfigured flags
            // rather than IsEmpty, and only one of the two limits is needed: bandwidth threshold 0
            // with time threshold 30 still passes that last clause. ActionPanel is never
            // consulted.
            return
                    !this.WebsitesPanel.IsEmpty() &&
                    !this.ApplicationsPanel.IsEmpty() &&
                    !this.UsersPanel.IsEmpty() &&
                    !this.FileTypesPanel.IsEmpty() &&
                    !this.SchedulePanel.IsEmpty() &&
                    !this.ExceptionsPanel.IsEmpty() &&
                    !this.ScheduleExpiryPanel.IsEmpty() &&                    
                    this.NotifyAdministratorsPanel.IsConfigured &&
                    this.NotifyBreacherPanel.IsConfigured &&
                    !this.NotifyByHitsPanel.IsEmpty() &&
                    !this.NotifyLogAlertPanel.IsEmpty() &&
                    !this.ActivityLoggingPanel.IsEmpty() && (!this.LimitByBandWidthPanel.IsEmpty() || !this.LimitByTimePanel.IsEmpty());
        }
    }
}
