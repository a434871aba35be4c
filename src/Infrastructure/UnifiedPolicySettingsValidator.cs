/*
 * Class-level rules for a policy settings view model, each attribute testing a different
 * combination of its panels. Four of the attributes take a UnifiedPolicySettingsViewModel and
 * throw ArgumentException for anything else. ValidateTimePanel instead takes a LimitByTimePanel
 * and passes any other object. Most checks treat a null panel the same as one whose IsEmpty
 * returns true. Each attribute returns one ValidationResult, so within an attribute only the first
 * broken rule is reported.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services.Models;
using LANDETRO.WebMonitor.UI.Areas.Manage.Models;
using RuleType = LANDETRO.WebMonitor.UI.Models.RuleType;
using SurfTimeUnits = LANDETRO.WebMonitor.UI.Models.SurfTimeUnits;

namespace LANDETRO.WebMonitor.UI.Infrastructure
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class UnifiedPolicyModelvalidator : ValidationAttribute
    {

        public UnifiedPolicyModelvalidator()
            : base()
        {
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var viewModel = value as UnifiedPolicySettingsViewModel;
            if (viewModel == null)
            {
                // This throws rather than returning a failed result, so placing the attribute on
                // another model type surfaces as an exception during validation; the other three
                // view-model rules do the same.
                throw new ArgumentException("Argument is null or not an UnifiedPolicySettingsViewModel", "value");
            }

            // A temporary-allow rule passes when no hits threshold is set. Once one is set, the
            // rule fails only if both the websites and the users panels are empty. Example: hits
            // set, websites empty, users filled gives success.
            if (viewModel.RuleType == RuleType.TemporaryAllowAccess)
            {
                if(viewModel.NotifyByHitsPanel == null || viewModel.NotifyByHitsPanel.IsEmpty())
                { 
                    return ValidationResult.Success;
                }
                else if((viewModel.WebsitesPanel == null || viewModel.WebsitesPanel.IsEmpty()) &&
                    (viewModel.UsersPanel == null || viewModel.UsersPanel.IsEmpty()))    
                {
                    return new ValidationResult(ErrorMessageString);
                }
                return ValidationResult.Success;
            }
            else
            {
                // Any other rule type needs at least one of seven panels to hold something:
                // websites, applications, users, file types, schedule, bandwidth or time. Only
                // when all seven are empty does the innermost branch return the error; one filled
                // panel falls through to success.
                if(viewModel.WebsitesPanel == null || viewModel.WebsitesPanel.IsEmpty())
                {
                    if (viewModel.ApplicationsPanel == null || viewModel.ApplicationsPanel.IsEmpty())
                    {
                         if (viewModel.UsersPanel == null || viewModel.UsersPanel.IsEmpty())
                         {
                             if (viewModel.FileTypesPanel == null || viewModel.FileTypesPanel.IsEmpty())
                             {
                                 if (viewModel.SchedulePanel == null || viewModel.SchedulePanel.IsEmpty())
                                 {
                                     if (viewModel.LimitByBandWidthPanel == null || viewModel.LimitByBandWidthPanel.IsEmpty())
                                     {
                                         if (viewModel.LimitByTimePanel == null || viewModel.LimitByTimePanel.IsEmpty())
                                         {
                                             return new ValidationResult(ErrorMessageString);
                                         }
                                     }
                                 }
                             }
                         }
                    }
                }
            }

            return ValidationResult.Success;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ValidateByHitsPanelConstraints : ValidationAttribute
    {
        public ValidateByHitsPanelConstraints()
            : base()
        {
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var viewModel = value as UnifiedPolicySettingsViewModel;
            if (viewModel == null)
            {
                throw new ArgumentException("Argument is null or not an UnifiedPolicySettingsViewModel", "value");
            }

            // Fails when a hits threshold is set but nothing reacts to it: neither the breacher
            // nor the administrators notification is configured, and the log alert panel is empty.
            // The three notification panels are read without null checks, so they must exist
            // whenever the hits panel is filled.
            if (viewModel.NotifyByHitsPanel != null && !viewModel.NotifyByHitsPanel.IsEmpty() && !viewModel.NotifyBreacherPanel.IsConfigured
                && !viewModel.NotifyAdministratorsPanel.IsConfigured && viewModel.NotifyLogAlertPanel.IsEmpty())
            {
                return new ValidationResult(ErrorMessageString);
            }

            return ValidationResult.Success;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ValidatePolicyAction : ValidationAttribute
    {

        public ValidatePolicyAction()
            : base()
        {
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var viewModel = value as UnifiedPolicySettingsViewModel;
            if (viewModel == null)
            {
                throw new ArgumentException("Argument is null or not an UnifiedPolicySettingsViewModel", "value");
            }

            // ActionPanel is read without a null check, so it must be present. For Allow, the
            // checks run in this order: file AV scanning, URL scanning, a bandwidth limit, a time
            // limit. The first one that holds decides the message, so Allow with both scanning
            // flags on reports only the file-scanning message.
            if (viewModel.ActionPanel.Action == FilterAction.Allow)
            {
                if (viewModel.FileTypesPanel != null)
                {
                    if (viewModel.FileTypesPanel.AvScanning)
                    {
                        return new ValidationResult(Resources.Resources.AllowMonitorActionAndScanFileNotPermitedMessage);
                    }
                }

                if (viewModel.WebsitesPanel != null)
                {
                    if (viewModel.WebsitesPanel.UrlScanning)
                    {
                        return new ValidationResult(Resources.Resources.AllowActionAndUrlScanningNotPermitedMessage);
                    }
                }

                if (viewModel.LimitByBandWidthPanel != null && !viewModel.LimitByBandWidthPanel.IsEmpty())
                {
                    return new ValidationResult(Resources.Resources.AllowActionAndBandwidthNotPermitedMessage);
                }

                if (viewModel.LimitByTimePanel != null && !viewModel.LimitByTimePanel.IsEmpty())
                {
                    return new ValidationResult(Resources.Resources.AllowActionAndTimeNotPermitedMessage);
                }

            }

            // PassThrough also rejects file AV scanning, with the same message as Allow. It then
            // requires some form of notification or logging.
            if (viewModel.ActionPanel.Action == FilterAction.PassThrough)
            {
                if (viewModel.FileTypesPanel != null)
                {
                    if (viewModel.FileTypesPanel.AvScanning)
                    {
                        return new ValidationResult(Resources.Resources.AllowMonitorActionAndScanFileNotPermitedMessage);
                    }
                }

                // The error needs all four panels to be present and also unconfigured or empty. If
                // any of them is null, the whole condition is false and the model passes.
                if (viewModel.NotifyBreacherPanel != null && !viewModel.NotifyBreacherPanel.IsConfigured && 
                    viewModel.NotifyAdministratorsPanel != null && !viewModel.NotifyAdministratorsPanel.IsConfigured &&
                    viewModel.NotifyLogAlertPanel != null && viewModel.NotifyLogAlertPanel.IsEmpty() &&
                    viewModel.ActivityLoggingPanel != null && viewModel.ActivityLoggingPanel.IsEmpty() )
                {
                    return new ValidationResult(Resources.Resources.PassThroughActionRequirementMessage);
                }
            }

            return ValidationResult.Success;
        }
    }


    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ValidateTimePanel : ValidationAttribute
    {

        public ValidateTimePanel()
            : base()
        {
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // This rule reads a time limit panel, not the whole view model. A null, other-typed or
            // empty panel takes the else branch and passes.
            var viewModel = value as LimitByTimePanel;
            bool isResolved = false;
            if (viewModel != null && !viewModel.IsEmpty())
            {
                switch (viewModel.MeasureUnit)
                {
                    case SurfTimeUnits.Minutes:
                        {
                            switch (viewModel.TimeScale)
                            {
                                case ThresholdTimeInterval.Hour:
                                    {
                                        // Minute caps are 60 per hour, 1440 per day (24 × 60) and
                                        // 10080 per week (7 × 1440). Only an upper bound is
                                        // checked, so zero or negative values pass. Example: 90
                                        // minutes per hour fails, while 90 minutes per day passes.
                                        isResolved = (viewModel.TimeThresholdValue <= 60);
                                        break;
                                    }
                                case ThresholdTimeInterval.Day:
                                    {
                                        isResolved = (viewModel.TimeThresholdValue <= 1440);
                                        break;
                                    }
                                case ThresholdTimeInterval.Week:
                                    {
                                        isResolved = (viewModel.TimeThresholdValue <= 10080);
                                        break;
                                    }
                                case ThresholdTimeInterval.Month:
                                    {
                                        // A month counts as 30 days of 1440 minutes.
                                        isResolved = (viewModel.TimeThresholdValue <= 43200);
                                        break;
                                    }
                            }

                            break;
                        }
                    case SurfTimeUnits.Hours:
                        {
                            switch (viewModel.TimeScale)
                            {
                                // Hours against an hourly scale leaves isResolved false, so this
                                // pairing always ends in the error below.
                                case ThresholdTimeInterval.Hour:
                                    {
                                        break;
                                    }
                                case ThresholdTimeInterval.Day:
                                    {
                                        // Hour caps are 24 per day and 168 per week (7 × 24).
                                        // Example: 30 hours per day fails.
                                        isResolved = (viewModel.TimeThresholdValue <= 24);
                                        break;
                                    }
                                case ThresholdTimeInterval.Week:
                                    {
                                        isResolved = (viewModel.TimeThresholdValue <= 168);
                                        break;
                                    }
                                case ThresholdTimeInterval.Month:
                                    {
                                        // A month counts as 30 days of 24 hours. A unit or scale not
                                        // listed in these cases also leaves the setting rejected.
                                        isResolved = (viewModel.TimeThresholdValue <= 720);
                                        break;
                                    }
                            }
                            break;
                        }
                }
            }
            else
            {
                isResolved = true;
            }

            // Any panel that reached the switch without a case setting isResolved to true is
            // rejected with one shared message, whatever its unit or scale.
            if (!isResolved)
            {
                return new ValidationResult(Resources.Resources.TimeThresholdWrongConfigMessage);
            }

            return ValidationResult.Success;
        }       
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ValidateSchedulePanel : ValidationAttribute
    {

        public ValidateSchedulePanel()
            : base()
        {
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var viewModel = value as UnifiedPolicySettingsViewModel;
            if (viewModel == null)
            {
                throw new ArgumentException("Argument is null or not an UnifiedPolicySettingsViewModel", "value");
            }

            // Temporary-allow rules must have an expiry schedule that is present and not empty;
            // other rule types pass without this check.
            if (viewModel.RuleType == RuleType.TemporaryAllowAccess)
            {
                if (viewModel.ScheduleExpiryPanel == null || viewModel.ScheduleExpiryPanel.IsEmpty())
                {
                    return new ValidationResult(Resources.Resources.ScheduleExpirePanelNeeded);
                }
            }

            return ValidationResult.Success;
        }
    }
}
