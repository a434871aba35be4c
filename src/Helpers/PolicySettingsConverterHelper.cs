/*
 * Converts web-filtering policy data between the management UI's panel-based view model and the
 * service model, and builds the sidebar, summary and quick-edit data the views show. Saving goes
 * through ConvertPolicyViewModelToPolicyServiceModel, which copies the header fields and then
 * hands one shared settings object to a chain of per-panel Convert methods, each writing only its
 * own fields. Loading goes the other way through ConvertPolicyServiceModelToPolicyViewModel, whose
 * Create methods each return one panel stamped with the mapped rule type and the remote flag. Enum
 * pairs are mapped by the static AutoMapper Mapper, whose maps must be configured before any of
 * these methods run, except the hits time scale, which uses hand-written switches. String lists
 * coming from the view are HTML-decoded through the Decode extension before they reach the service
 * model.
 */
using AutoMapper;
using LANDETRO.WebMonitor.UI.Areas.Manage.Models;
using LANDETRO.WebMonitor.UI.Common;
using LANDETRO.WebMonitor.UI.Common.Extensions;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using DayOfWeek = System.DayOfWeek;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    /// <summary>
    /// Declares no fields, so the class keeps no state between calls; methods either return new
    /// objects or write into the model passed to them.
    /// </summary>
    public static class PolicySettingsConverterHelper
    {
        #region Default Policy mapper

        /// <summary>
        /// Maps only the header, the action panel and activity logging; no panel converter runs, so
        /// sites, users, thresholds, notifications and schedules keep the service model's defaults.
        /// ActionPanel and ActivityLoggingPanel are read without null checks and must be set.
        /// </summary>
        public static Services.Models.UnifiedPolicySettings ConvertDefaultPolicyViewModelToDefaultPolicyServiceModel(
        UnifiedPolicySettingsViewModel policySettingsViewModel)
        {
            var serviceSettings = new Services.Models.UnifiedPolicySettings
            {
                ID = policySettingsViewModel.Id,
                RuleType = Mapper.Map<Services.Models.RuleType>(policySettingsViewModel.RuleType),
                Action = policySettingsViewModel.ActionPanel.Action,
                AccesApprovalEnabled = policySettingsViewModel.ActionPanel.IsEnabledAccessRequest,
                Name = policySettingsViewModel.PolicyName,
                Description = policySettingsViewModel.PolicyDescription,
                Enabled = policySettingsViewModel.PolicyEnabled,
                Order = policySettingsViewModel.Order,
                LastModified = policySettingsViewModel.LastModified,
                ActivityLogging = new ActivityLogging
                {
                    IsEnabled = policySettingsViewModel.ActivityLoggingPanel.IsEnabled,
                    IsFullUrlEnabled = policySettingsViewModel.ActivityLoggingPanel.IsFullUrlEnabled
                }
            };

            return serviceSettings;
        }

        #endregion

        /// <summary>
        /// Full save path. ActionPanel is dereferenced directly and must be non-null; every other
        /// panel may be null, because each converter checks its own panel. ActivityLogging is not
        /// set here but by ConvertActivityLoggingPanel, and only when its panel exists.
        /// </summary>
        public static Services.Models.UnifiedPolicySettings ConvertPolicyViewModelToPolicyServiceModel(
            UnifiedPolicySettingsViewModel policySettingsViewModel)
        {

            var serviceSettings = new Services.Models.UnifiedPolicySettings
            {
                ID = policySettingsViewModel.Id,
                RuleType = Mapper.Map<Services.Models.RuleType>(policySettingsViewModel.RuleType),
                Action = policySettingsViewModel.ActionPanel.Action,
                AccesApprovalEnabled = policySettingsViewModel.ActionPanel.IsEnabledAccessRequest,
                Name = policySettingsViewModel.PolicyName,
                Description = policySettingsViewModel.PolicyDescription,
                Enabled = policySettingsViewModel.PolicyEnabled,
                Order = policySettingsViewModel.Order,
                LastModified = policySettingsViewModel.LastModified
            };
            // Each converter writes a different set of fields, and ConvertNotifyByHitsPanel reads
            // the notification panels from the view model rather than from the settings, so the
            // results do not depend on this call order.
            ConvertWebSitesPanel(policySettingsViewModel, serviceSettings);
            ConvertApplicationsPanel(policySettingsViewModel, serviceSettings);
            ConvertUsersPanel(policySettingsViewModel, serviceSettings);
            ConvertLimitByBandwidthPanel(policySettingsViewModel, serviceSettings);
            ConvertLimitByTimePanel(policySettingsViewModel, serviceSettings);
            ConvertFileTypesPanel(policySettingsViewModel, serviceSettings);
            ConvertSchedulePanel(policySettingsViewModel, serviceSettings);
            ConvertNotifyAdministratorsPanel(policySettingsViewModel, serviceSettings);
            ConvertNotifyBreacherPanel(policySettingsViewModel, serviceSettings);
            ConvertActivityLoggingPanel(policySettingsViewModel, serviceSettings);
            ConvertExceptionsPanel(policySettingsViewModel, serviceSettings);
            ConvertScheduleExpiryPanel(policySettingsViewModel, serviceSettings);
            ConvertNotifyLogAlertPanel(policySettingsViewModel, serviceSettings);
            ConvertNotifyByHitsPanel(policySettingsViewModel, serviceSettings);
            return serviceSettings;
        }

        #region Method To Convert UnifiedPolicySettingsViewModel to Services model

        /// <summary>
        /// Sets ScheduleExpiry only for a present, non-empty panel; otherwise the field keeps
        /// whatever value the new settings object started with.
        /// </summary>
        private static void ConvertScheduleExpiryPanel(UnifiedPolicySettingsViewModel policySettingsViewModel,
            Services.Models.UnifiedPolicySettings settings)
        {
            if (policySettingsViewModel.ScheduleExpiryPanel != null &&
                !policySettingsViewModel.ScheduleExpiryPanel.IsEmpty())
            {
                // Date and time come from two separate pickers; for example an ExpireDate of day D
                // at any time plus an ExpireTime of 14:30 gives day D at 14:30.
                settings.ScheduleExpiry = new ScheduleExpiry
                {
                    ExpireDateTime =
                        CombineTime(policySettingsViewModel.ScheduleExpiryPanel.ExpireDate,
                        policySettingsViewModel.ScheduleExpiryPanel.ExpireTime)
                };
            }
        }

        /// <summary>
        /// Takes the calendar date of the first value at midnight and adds the time of day of the
        /// second, so the date part of time and the clock part of date are both ignored.
        /// </summary>
        private static DateTime CombineTime(DateTime date, DateTime time)
        {
            return date.Date + time.TimeOfDay;
        }


        /// <summary>
        /// Checks only for null, not IsEmpty, so a present but empty panel still overwrites all
        /// five exclusion fields, possibly with empty or null lists.
        /// </summary>
        private static void ConvertExceptionsPanel(UnifiedPolicySettingsViewModel policySettingsViewModel,
            Services.Models.UnifiedPolicySettings settings)
        {
            if (policySettingsViewModel.ExceptionsPanel != null)
            {
                settings.ExcludedUsers =
                    policySettingsViewModel.ExceptionsPanel.ExceptedADUsers.Decode(s => HttpUtility.HtmlDecode(s));
                settings.ExcludedGroups =
                    policySettingsViewModel.ExceptionsPanel.ExceptedADGroups.Decode(s => HttpUtility.HtmlDecode(s));
                // Sites and IPs go across as they are; only users, groups and applications pass
                // through HTML decoding.
                settings.ExcludedSites = policySettingsViewModel.ExceptionsPanel.ExceptedSites;
                settings.ExcludedApplications =
                    policySettingsViewModel.ExceptionsPanel.ExceptedApplications.Decode(s => HttpUtility.HtmlDecode(s));
                settings.ExcludedIPs = policySettingsViewModel.ExceptionsPanel.ExceptedIPs;
            }
        }

        /// <summary>
        /// Replaces ActivityLogging with a new object built from the panel; with no panel, the
        /// field keeps its initial value.
        /// </summary>
        private static void ConvertActivityLoggingPanel(UnifiedPolicySettingsViewModel policySettingsViewModel,
            Services.Models.UnifiedPolicySettings settings)
        {
            if (policySettingsViewModel.ActivityLoggingPanel != null)
            {
                settings.ActivityLogging = new ActivityLogging
                {
                    IsEnabled = policySettingsViewModel.ActivityLoggingPanel.IsEnabled,
                    IsFullUrlEnabled = policySettingsViewModel.ActivityLoggingPanel.IsFullUrlEnabled
                };
            }
        }


        /// <summary>
        /// Writes BreacherNotificationInfo only when the panel exists and IsConfigured is true; the
        /// message is copied without decoding. CreateNotifyBreacherPanel sets IsConfigured from
        /// whether a stored message exists, so an untouched round trip keeps it off.
        /// </summary>
        private static void ConvertNotifyBreacherPanel(UnifiedPolicySettingsViewModel policySettingsViewModel,
            UnifiedPolicySettings settings)
        {
            if (policySettingsViewModel.NotifyBreacherPanel != null)
            {
                if (policySettingsViewModel.NotifyBreacherPanel.IsConfigured)
                {
                    settings.BreacherNotificationInfo = new BreacherNotificationInfo
                    {
                        Message = policySettingsViewModel.NotifyBreacherPanel.BreacherMessage
                    };
                }
            }
        }

        /// <summary>
        /// Same rule as the breacher panel: nothing is written unless the panel is present and
        /// configured, and an unconfigured panel leaves AdminNotificationInfo untouched.
        /// </summary>
        private static void ConvertNotifyAdministratorsPanel(UnifiedPolicySettingsViewModel policySettingsViewModel,
            UnifiedPolicySettings settings)
        {
            if (policySettingsViewModel.NotifyAdministratorsPanel != null)
            {
                if (policySettingsViewModel.NotifyAdministratorsPanel.IsConfigured)
                {
                    // The null-coalescing fallback guarantees Emails is an empty sequence rather
                    // than null whenever Decode yields null.
                    settings.AdminNotificationInfo = new AdminNotificationInfo
                    {
                        Emails =
                            policySettingsViewModel.NotifyAdministratorsPanel.IncludedEmails.Decode(
                                s => HttpUtility.HtmlDecode(s)) ?? Enumerable.Empty<string>(),
                        Message = policySettingsViewModel.NotifyAdministratorsPanel.AdminMessage
                    };
                }
            }
        }


        /// <summary>
        /// Copies the flag only when the panel exists; a missing panel leaves LogAlert at its
        /// initial value.
        /// </summary>
        private static void ConvertNotifyLogAlertPanel(UnifiedPolicySettingsViewModel policySettingsViewModel,
            UnifiedPolicySettings settings)
        {
            if (policySettingsViewModel.NotifyLogAlertPanel != null)
            {
                settings.LogAlert = policySettingsViewModel.NotifyLogAlertPanel.IsEnabled;
            }
        }

        /// <summary>
        /// Skipped entirely for remote policies or when there is no hits panel, leaving
        /// HitsNotificationInfo unset.
        /// </summary>
        private static void ConvertNotifyByHitsPanel(UnifiedPolicySettingsViewModel policySettingsViewModel,
            UnifiedPolicySettings settings)
        {
            if (!policySettingsViewModel.IsRemote && policySettingsViewModel.NotifyByHitsPanel != null)
            {
                // True when at least one of the admin, breacher or log-alert panels is present and
                // not empty, meaning some notification is turned on.
                var defaultHits = (policySettingsViewModel.NotifyAdministratorsPanel != null &&
                                   !policySettingsViewModel.NotifyAdministratorsPanel.IsEmpty()) ||
                                  (policySettingsViewModel.NotifyBreacherPanel != null &&
                                   !policySettingsViewModel.NotifyBreacherPanel.IsEmpty()) ||
                                  (policySettingsViewModel.NotifyLogAlertPanel != null &&
                                   !policySettingsViewModel.NotifyLogAlertPanel.IsEmpty());
                // When a notification is on but the hits panel was left empty, the count falls
                // back to one; for example, an admin notification with an empty hits panel and
                // TimeScale Day gives HitsCount 1 per Day. Otherwise the panel's own Hits value is
                // used as entered, even when every notification is off.
                if (policySettingsViewModel.NotifyByHitsPanel.IsEmpty() && defaultHits)
                {
                    settings.HitsNotificationInfo = new HitsNotificationInfo
                    {
                        HitsCount = 1,
                        TimeScale = ToServiceTimeScale(policySettingsViewModel.NotifyByHitsPanel.TimeScale)
                    };
                }
                else
                {
                    settings.HitsNotificationInfo = new HitsNotificationInfo
                    {
                        HitsCount = policySettingsViewModel.NotifyByHitsPanel.Hits,
                        TimeScale = ToServiceTimeScale(policySettingsViewModel.NotifyByHitsPanel.TimeScale)
                    };
                }
            }
        }

        /// <summary>
        /// Hand-written mapping from the view's interval enum to the service one; any value other
        /// than the four listed becomes Hour. ToViewTimeScale is its inverse with the same
        /// fallback.
        /// </summary>
        private static TimeIntervalType ToServiceTimeScale(HitsTimeInterval timeInterval)
        {
            switch (timeInterval)
            {
                case HitsTimeInterval.Hour:
                    return TimeIntervalType.Hour;
                case HitsTimeInterval.Day:
                    return TimeIntervalType.Day;
                case HitsTimeInterval.Week:
                    return TimeIntervalType.Week;
                case HitsTimeInterval.Month:
                    return TimeIntervalType.Month;
                default:
                    return TimeIntervalType.Hour;
            }
        }

        /// <summary>
        /// A non-empty panel yields a LINQ projection that runs lazily, so the view items are read
        /// again each time ScheduleItems is enumerated. The day cast keeps the underlying number,
        /// so the view's day values map onto System.DayOfWeek by numeric value alone.
        /// </summary>
        private static void ConvertSchedulePanel(UnifiedPolicySettingsViewModel policySettingsViewModel,
            UnifiedPolicySettings settings)
        {
            if (policySettingsViewModel.SchedulePanel != null && !policySettingsViewModel.SchedulePanel.IsEmpty())
            {
                settings.ScheduleItems =
                    policySettingsViewModel.SchedulePanel.ScheduleItems.Select(item => new Services.Models.ScheduleItem
                    {
                        StartTime = item.StartTime,
                        EndTime = item.EndTime,
                        ActiveDays = item.ActiveDays.Select(day => (DayOfWeek) day)
                    });
            }
            else
            {
                // An empty sequence rather than null, so code enumerating ScheduleItems does not
                // need a null check.
                settings.ScheduleItems = Enumerable.Empty<Services.Models.ScheduleItem>();
            }
        }

        /// <summary>
        /// Writes nothing for a missing or empty panel. AvSettings is read without a null check, so
        /// a non-empty panel must carry one; the engine flags are copied even when AvScanning is
        /// false.
        /// </summary>
        private static void ConvertFileTypesPanel(UnifiedPolicySettingsViewModel policySettingsViewModel,
            UnifiedPolicySettings settings)
        {
            if (policySettingsViewModel.FileTypesPanel != null && !policySettingsViewModel.FileTypesPanel.IsEmpty())
            {
                settings.IncludedFileTypes =
                    policySettingsViewModel.FileTypesPanel.InlcudedFileTypes.Decode(s => HttpUtility.HtmlDecode(s));
                settings.IncludedFileTypeCategories =
                    policySettingsViewModel.FileTypesPanel.IncludedCategories.Decode(s => HttpUtility.HtmlDecode(s));
                settings.IncludedCustomFileTypes =
                    policySettingsViewModel.FileTypesPanel.InlcudedCustomFileTypes.Decode(s => HttpUtility.HtmlDecode(s));
                settings.AvScanning = policySettingsViewModel.FileTypesPanel.AvScanning;
                // Both engine flags are copied from the panel's AvSettings and placed in a new
                // service object.
                settings.AvEnginesSetting = new AvEnginesSetting
                {
                    UseBitDefender = policySettingsViewModel.FileTypesPanel.AvSettings.UseBitDefender,
                    UseKaspersky = policySettingsViewModel.FileTypesPanel.AvSettings.UseKaspersky
                };
                settings.DownloadWindow = policySettingsViewModel.FileTypesPanel.DownloadWindow;
            }
        }

        /// <summary>
        /// Writes TimeThreshold only for a non-empty panel; the unit and scale enums are converted
        /// through the configured AutoMapper maps.
        /// </summary>
        private static void ConvertLimitByTimePanel(UnifiedPolicySettingsViewModel policySettingsViewModel,
            UnifiedPolicySettings settings)
        {
            if (policySettingsViewModel.LimitByTimePanel != null && !policySettingsViewModel.LimitByTimePanel.IsEmpty())
            {
                settings.TimeThreshold = new TimeThreshold
                {
                    ThresholdValue = policySettingsViewModel.LimitByTimePanel.TimeThresholdValue,
                    MeasureUnit = Mapper.Map<Services.Models.SurfTimeUnits>(policySettingsViewModel.LimitByTimePanel.MeasureUnit),
                    TimeScale = Mapper.Map<TimeIntervalType>(policySettingsViewModel.LimitByTimePanel.TimeScale)
                };
            }
        }


        /// <summary>
        /// Same pattern as the time threshold: a missing or empty panel leaves BandwidthThreshold
        /// unset, and direction, unit and scale are each mapped enum to enum.
        /// </summary>
        private static void ConvertLimitByBandwidthPanel(UnifiedPolicySettingsViewModel policySettingsViewModel,
            UnifiedPolicySettings settings)
        {
            if (policySettingsViewModel.LimitByBandWidthPanel != null &&
                !policySettingsViewModel.LimitByBandWidthPanel.IsEmpty())
            {
                settings.BandwidthThreshold = new BandwidthThreshold
                {
                    ThresholdValue = policySettingsViewModel.LimitByBandWidthPanel.BandwidthThresholdValue,
                    BandwidthDirection =
                        Mapper.Map<Services.Models.BandwidthDirection>(policySettingsViewModel.LimitByBandWidthPanel.BandWidthDirection),
                    MeasureUnit =
                        Mapper.Map<Services.Models.BandwidthMeasureUnit>(policySettingsViewModel.LimitByBandWidthPanel.MeasureUnit),
                    TimeScale = Mapper.Map<TimeIntervalType>(policySettingsViewModel.LimitByBandWidthPanel.TimeScale)
                };
            }
        }

        /// <summary>
        /// AD users and groups are HTML-decoded; IPs are copied as they are.
        /// </summary>
        private static void ConvertUsersPanel(UnifiedPolicySettingsViewModel policySettingsViewModel,
            UnifiedPolicySettings settings)
        {
            if (policySettingsViewModel.UsersPanel != null && !policySettingsViewModel.UsersPanel.IsEmpty())
            {
                settings.IncludedUsers =
                    policySettingsViewModel.UsersPanel.IncludedADUsers.Decode(s => HttpUtility.HtmlDecode(s));
                settings.IncludedGroups =
                    policySettingsViewModel.UsersPanel.IncludedADGroups.Decode(s => HttpUtility.HtmlDecode(s));
                settings.IncludedIPs = policySettingsViewModel.UsersPanel.IncludedIPs;
            }
        }

        /// <summary>
        /// Both the application list and the category list are HTML-decoded before storage.
        /// </summary>
        private static void ConvertApplicationsPanel(UnifiedPolicySettingsViewModel policySettingsViewModel,
            UnifiedPolicySettings settings)
        {
            if (policySettingsViewModel.ApplicationsPanel != null &&
                !policySettingsViewModel.ApplicationsPanel.IsEmpty())
            {
                settings.IncludedApplications =
                    policySettingsViewModel.ApplicationsPanel.IncludedApplications.Decode(s => HttpUtility.HtmlDecode(s));
                settings.IncludedApplicationsCategory =
                    policySettingsViewModel.ApplicationsPanel.IncludedApplicationsCategory.Decode(
                        s => HttpUtility.HtmlDecode(s));
            }
        }

        /// <summary>
        /// Sites are copied as entered while web categories are decoded. Reputation becomes null
        /// when the range IsDefault; CreateWebSitesPanel does the reverse by turning a null
        /// Reputation into a new RepIndexRange, so the two map onto each other whenever IsDefault
        /// holds for a newly constructed range.
        /// </summary>
        private static void ConvertWebSitesPanel(UnifiedPolicySettingsViewModel policySettingsViewModel,
            UnifiedPolicySettings settings)
        {
            if (policySettingsViewModel.WebsitesPanel != null && !policySettingsViewModel.WebsitesPanel.IsEmpty())
            {
                settings.IncludedSites = policySettingsViewModel.WebsitesPanel.IncludedSites;
                settings.UrlScanning = policySettingsViewModel.WebsitesPanel.UrlScanning;
                settings.IncludedWebCategories =
                    policySettingsViewModel.WebsitesPanel.IncludedWebCategories.Decode(s => HttpUtility.HtmlDecode(s));
                settings.Reputation = policySettingsViewModel.WebsitesPanel.RepIndexRange.IsDefault()
                    ? null
                    : policySettingsViewModel.WebsitesPanel.RepIndexRange.ConvertViewModelReputationIndexRange();
            }
        }

        #endregion

        #region Method to convert Service model to UnifiedPolicySettingsViewModel

        /// <summary>
        /// Load path. The header is copied, then every panel is built by its Create method, each
        /// stamped with the mapped rule type and isRemote. ActivityLogging,
        /// BreacherNotificationInfo, AdminNotificationInfo, ScheduleItems, TimeThreshold and
        /// BandwidthThreshold are dereferenced without checks and must be non-null, whereas
        /// ScheduleExpiry, HitsNotificationInfo and Reputation may be null. LastModified is not
        /// carried into the view model.
        /// </summary>
        public static UnifiedPolicySettingsViewModel ConvertPolicyServiceModelToPolicyViewModel(
            Services.Models.UnifiedPolicySettings policy, bool isRemote = false)
        {
            var policySettingsViewModel = new UnifiedPolicySettingsViewModel
            {
                Id = policy.ID,
                RuleType = Mapper.Map<Models.RuleType>(policy.RuleType),
                IsRemote = isRemote,
                PolicyName = policy.Name,
                PolicyDescription = policy.Description,
                Order = policy.Order,
                PolicyEnabled = policy.Enabled,
                ShowEditWarningModal = policy.ShowEditWarningModal,
                ShowCreateWarningModal = policy.ShowCreateWarningModal
            };
            // Each Create call reads only the policy and isRemote, so the panels are independent
            // of one another and of this order.
            policySettingsViewModel.ActionPanel = CreateActionPanel(policy, isRemote);
            policySettingsViewModel.WebsitesPanel = CreateWebSitesPanel(policy, isRemote);
            policySettingsViewModel.ApplicationsPanel = CreateApplicationsPanel(policy, isRemote);
            policySettingsViewModel.UsersPanel = CreateUsersPanel(policy, isRemote);
            policySettingsViewModel.LimitByBandWidthPanel = CreateLimitByBandwidthPanel(policy, isRemote);
            policySettingsViewModel.LimitByTimePanel = CreateLimitByTimePanel(policy, isRemote);
            policySettingsViewModel.FileTypesPanel = CreateFileTypesPanel(policy, isRemote);
            policySettingsViewModel.SchedulePanel = CreateSchedulePanel(policy, isRemote);
            policySettingsViewModel.NotifyAdministratorsPanel = CreateNotifyAdminsPanel(policy, isRemote);
            policySettingsViewModel.NotifyBreacherPanel = CreateNotifyBreacherPanel(policy, isRemote);
            policySettingsViewModel.ActivityLoggingPanel = CreateActivityLoggingPanel(policy, isRemote);
            policySettingsViewModel.ScheduleExpiryPanel = CreateScheduleExpirePanel(policy, isRemote);
            policySettingsViewModel.ExceptionsPanel = CreateExceptionsPanel(policy, isRemote);
            policySettingsViewModel.NotifyByHitsPanel = CreateNotifyByHitsPanel(policy, isRemote);
            policySettingsViewModel.NotifyLogAlertPanel = CreateNotifyLogAlertPanel(policy, isRemote);
            return policySettingsViewModel;
        }

        /// <summary>
        /// Log alert is a single flag, copied straight from the policy.
        /// </summary>
        private static NotifyLogAlertPanel CreateNotifyLogAlertPanel(Services.Models.UnifiedPolicySettings policy,
            bool isRemote)
        {
            var ruleType = Mapper.Map<Models.RuleType>(policy.RuleType);
            var notifyLogAlertPanel = new NotifyLogAlertPanel
            {
                IsEnabled = policy.LogAlert,
                RuleType = ruleType,
                IsPanelForRemotePolicy = isRemote
            };
            return notifyLogAlertPanel;
        }


        /// <summary>
        /// Exclusion lists are copied as stored; the HTML decoding happens only on the save path.
        /// </summary>
        private static ExceptionsPanel CreateExceptionsPanel(Services.Models.UnifiedPolicySettings policy,
            bool isRemote)
        {
            var ruleType = Mapper.Map<Models.RuleType>(policy.RuleType);
            var exceptionsPanel = new ExceptionsPanel
            {
                ExceptedADUsers = policy.ExcludedUsers,
                ExceptedADGroups = policy.ExcludedGroups,
                ExceptedSites = policy.ExcludedSites,
                ExceptedApplications = policy.ExcludedApplications,
                ExceptedIPs = policy.ExcludedIPs,
                IsPanelForRemotePolicy = isRemote,
                RuleType = ruleType
            };
            return exceptionsPanel;
        }

        /// <summary>
        /// The panel always carries the remote flag and rule type; the date and time pickers are
        /// filled only when the policy has an expiry.
        /// </summary>
        private static ScheduleExpiryPanel CreateScheduleExpirePanel(Services.Models.UnifiedPolicySettings policy,
            bool isRemote)
        {
            var ruleType = Mapper.Map<Models.RuleType>(policy.RuleType);
            var scheduleExpiryPanel = new ScheduleExpiryPanel
            {
                IsPanelForRemotePolicy = isRemote,
                RuleType = ruleType
            };
            // With no expiry, ExpireDate and ExpireTime keep the panel's defaults.
            if (policy.ScheduleExpiry != null)
            {
                // The stored moment is split so that each picker gets one part.
                scheduleExpiryPanel.ExpireDate = policy.ScheduleExpiry.ExpireDateTime.Date;
                // Seconds and smaller units are dropped and the time is placed on the first day of
                // year 1; for example 17:45:30 becomes 17:45, and saving again through CombineTime
                // gives 17:45:00.
                scheduleExpiryPanel.ExpireTime =
                    new DateTime(1, 1, 1, policy.ScheduleExpiry.ExpireDateTime.Hour,
                        policy.ScheduleExpiry.ExpireDateTime.Minute, 0);
            }
            return scheduleExpiryPanel;
        }

        /// <summary>
        /// ActivityLogging must be non-null here, as both flags are read from it directly.
        /// </summary>
        private static ActivityLoggingPanel CreateActivityLoggingPanel(Services.Models.UnifiedPolicySettings policy,
            bool isRemote)
        {
            var ruleType = Mapper.Map<Models.RuleType>(policy.RuleType);
            var activityLoggingPanel = new ActivityLoggingPanel
            {
                IsEnabled = policy.ActivityLogging.IsEnabled,
                IsFullUrlEnabled = policy.ActivityLogging.IsFullUrlEnabled,
                IsPanelForRemotePolicy = isRemote,
                RuleType = ruleType
            };
            return activityLoggingPanel;
        }

        /// <summary>
        /// Shows the stored breacher message or, when none is stored, the default for the policy's
        /// action.
        /// </summary>
        private static NotifyBreacherPanel CreateNotifyBreacherPanel(Services.Models.UnifiedPolicySettings policy,
            bool isRemote)
        {
            var ruleType = Mapper.Map<Models.RuleType>(policy.RuleType);
            // Starts from the generic message, which remains for any action other than Allow,
            // Block or Warn.
            var defaultMessage = Resources.Resources.NotifyUserMessage;
            switch (policy.Action)
            {
                case FilterAction.Allow:
                    defaultMessage = Resources.Resources.NotifyUserMessageAllow;
                    break;
                case FilterAction.Block:
                    defaultMessage = Resources.Resources.NotifyUserMessageBlock;
                    break;
                case FilterAction.Warn:
                    defaultMessage = Resources.Resources.NotifyUserMessageWarn;
                    break;
            }
            // IsConfigured is true exactly when a message is stored. IsMessageUpdated also
            // requires it to differ from the action's default, ignoring case; for example, with
            // Action Block and a stored message equal to the Block default except in capitals,
            // IsConfigured is true and IsMessageUpdated is false.
            var notifyBreacherPanel = new NotifyBreacherPanel
            {
                BreacherMessage =
                    policy.BreacherNotificationInfo.Message.IsNullOrEmpty()
                        ? defaultMessage
                        : policy.BreacherNotificationInfo.Message,
                RuleType = ruleType,
                IsPanelForRemotePolicy = isRemote,
                IsConfigured = !policy.BreacherNotificationInfo.Message.IsNullOrEmpty(),
                IsMessageUpdated =
                    !policy.BreacherNotificationInfo.Message.IsNullOrEmpty() &&
                    !policy.BreacherNotificationInfo.Message.Equals(defaultMessage,
                        StringComparison.InvariantCultureIgnoreCase)
            };
            return notifyBreacherPanel;
        }

        /// <summary>
        /// Hits and TimeScale are filled only when the policy has hits info; otherwise they keep
        /// the panel's defaults.
        /// </summary>
        private static NotifyByHitsPanel CreateNotifyByHitsPanel(Services.Models.UnifiedPolicySettings policy,
            bool isRemote)
        {
            var ruleType = Mapper.Map<Models.RuleType>(policy.RuleType);
            var panel = new NotifyByHitsPanel
            {
                RuleType = ruleType,
                IsPanelForRemotePolicy = isRemote,
            };

            if (policy.HitsNotificationInfo != null)
            {
                panel.Hits = policy.HitsNotificationInfo.HitsCount;
                panel.TimeScale = ToViewTimeScale(policy.HitsNotificationInfo.TimeScale);
            }

            return panel;
        }

        /// <summary>
        /// Inverse of ToServiceTimeScale; any unlisted service value is shown as Hour.
        /// </summary>
        private static HitsTimeInterval ToViewTimeScale(TimeIntervalType timeInterval)
        {
            switch (timeInterval)
            {
                case TimeIntervalType.Hour:
                    return HitsTimeInterval.Hour;
                case TimeIntervalType.Day:
                    return HitsTimeInterval.Day;
                case TimeIntervalType.Week:
                    return HitsTimeInterval.Week;
                case TimeIntervalType.Month:
                    return HitsTimeInterval.Month;
                default:
                    return HitsTimeInterval.Hour;
            }
        }


        /// <summary>
        /// Mirrors CreateNotifyBreacherPanel with the admin resources: stored message or action
        /// default, IsConfigured when a message exists, and IsMessageUpdated when it differs from
        /// the default ignoring case. Emails are passed through as stored.
        /// </summary>
        private static NotifyAdministratorsPanel CreateNotifyAdminsPanel(Services.Models.UnifiedPolicySettings policy,
            bool isRemote)
        {
            var ruleType = Mapper.Map<Models.RuleType>(policy.RuleType);
            var defaultMessage = Resources.Resources.NotifyAdminMessage;
            switch (policy.Action)
            {
                case FilterAction.Allow:
                    defaultMessage = Resources.Resources.NotifyAdminMessageAllow;
                    break;
                case FilterAction.Block:
                    defaultMessage = Resources.Resources.NotifyAdminMessageBlock;
                    break;
                case FilterAction.Warn:
                    defaultMessage = Resources.Resources.NotifyAdminMessageWarn;
                    break;
            }
            var notifyAdminPanel = new NotifyAdministratorsPanel
            {
                AdminMessage =
                    policy.AdminNotificationInfo.Message.IsNullOrEmpty()
                        ? defaultMessage
                        : policy.AdminNotificationInfo.Message,
                IncludedEmails = policy.AdminNotificationInfo.Emails,
                RuleType = ruleType,
                IsPanelForRemotePolicy = isRemote,
                IsConfigured = !policy.AdminNotificationInfo.Message.IsNullOrEmpty(),
                IsMessageUpdated =
                    !policy.AdminNotificationInfo.Message.IsNullOrEmpty() &&
                    !policy.AdminNotificationInfo.Message.Equals(defaultMessage,
                        StringComparison.InvariantCultureIgnoreCase)
            };
            return notifyAdminPanel;
        }

        /// <summary>
        /// ScheduleItems must be non-null. Unlike the lazy projection on the save path, both the
        /// items and their day lists are materialized with ToList.
        /// </summary>
        private static SchedulePanel CreateSchedulePanel(Services.Models.UnifiedPolicySettings policy, bool isRemote)
        {
            var ruleType = Mapper.Map<Models.RuleType>(policy.RuleType);
            var schedulePanel = new SchedulePanel
            {
                ScheduleItems = policy.ScheduleItems
                    .Select(item => new
                        Areas.Manage.Models.ScheduleItem
                    {
                        StartTime = item.StartTime,
                        EndTime = item.EndTime,
                        ActiveDays = item.ActiveDays.Select(day => (DayOfWeekAbbreviations) day).ToList()
                    })
                    .ToList(),
                RuleType = ruleType,
                IsPanelForRemotePolicy = isRemote
            };
            return schedulePanel;
        }

        /// <summary>
        /// File type lists, scanning flag and download window are copied as stored.
        /// </summary>
        private static FileTypesPanel CreateFileTypesPanel(Services.Models.UnifiedPolicySettings policy, bool isRemote)
        {
            var ruleType = Mapper.Map<Models.RuleType>(policy.RuleType);
            var filePanel = new FileTypesPanel
            {
                InlcudedFileTypes = policy.IncludedFileTypes,
                IncludedCategories = policy.IncludedFileTypeCategories,
                InlcudedCustomFileTypes = policy.IncludedCustomFileTypes,
                AvScanning = policy.AvScanning,
                DownloadWindow = policy.DownloadWindow,
                RuleType = ruleType,
                IsPanelForRemotePolicy = isRemote,
                AvSettings =
                    policy.AvScanning
                        ? new
                            Areas.Manage.Models.AvSettings
                        {
                            UseBitDefender = policy.AvEnginesSetting.UseBitDefender,
                            UseKaspersky = policy.AvEnginesSetting.UseKaspersky
                        }
                        : new
                            Areas.Manage.Models.AvSettings()
            };
            return filePanel;
        }

        /// <summary>
        /// TimeThreshold must be non-null; its unit and scale go through the AutoMapper enum maps
        /// in the reverse direction from ConvertLimitByTimePanel.
        /// </summary>
        private static LimitByTimePanel CreateLimitByTimePanel(Services.Models.UnifiedPolicySettings policy,
            bool isRemote)
        {
            var ruleType = Mapper.Map<Models.RuleType>(policy.RuleType);
            var limitByTimePanel = new LimitByTimePanel
            {
                TimeThresholdValue = policy.TimeThreshold.ThresholdValue,
                MeasureUnit = Mapper.Map<Models.SurfTimeUnits>(policy.TimeThreshold.MeasureUnit),
                TimeScale = Mapper.Map<ThresholdTimeInterval>(policy.TimeThreshold.TimeScale),
                RuleType = ruleType,
                IsPanelForRemotePolicy = isRemote
            };
            return limitByTimePanel;
        }

        /// <summary>
        /// BandwidthThreshold must be non-null; direction, unit and scale are mapped back to the
        /// view enums.
        /// </summary>
        private static LimitByBandWidthPanel CreateLimitByBandwidthPanel(Services.Models.UnifiedPolicySettings policy,
            bool isRemote)
        {
            var ruleType = Mapper.Map<Models.RuleType>(policy.RuleType);
            var bandWidthPanel = new LimitByBandWidthPanel
            {
                BandwidthThresholdValue = policy.BandwidthThreshold.ThresholdValue,
                BandWidthDirection =
                    Mapper.Map<Models.BandwidthDirection>(policy.BandwidthThreshold.BandwidthDirection),
                MeasureUnit = Mapper.Map<Models.BandwidthMeasureUnit>(policy.BandwidthThreshold.MeasureUnit),
                TimeScale =
                    Mapper.Map<ThresholdTimeInterval>(policy.BandwidthThreshold.TimeScale),
                RuleType = ruleType,
                IsPanelForRemotePolicy = isRemote
            };
            return bandWidthPanel;
        }

        /// <summary>
        /// Users, groups and IPs are passed to the panel as stored.
        /// </summary>
        private static UsersPanel CreateUsersPanel(Services.Models.UnifiedPolicySettings policy, bool isRemote)
        {
            var ruleType = Mapper.Map<Models.RuleType>(policy.RuleType);
            var usersPanel = new UsersPanel
            {
                IncludedADUsers = policy.IncludedUsers,
                IncludedADGroups = policy.IncludedGroups,
                IncludedIPs = policy.IncludedIPs,
                RuleType = ruleType,
                IsPanelForRemotePolicy = isRemote
            };
            return usersPanel;
        }

        /// <summary>
        /// Applications and categories are passed to the panel as stored.
        /// </summary>
        private static ApplicationsPanel CreateApplicationsPanel(Services.Models.UnifiedPolicySettings policy,
            bool isRemote)
        {
            var ruleType = Mapper.Map<Models.RuleType>(policy.RuleType);
            var applicationsPanel = new ApplicationsPanel
            {
                IncludedApplications = policy.IncludedApplications,
                IncludedApplicationsCategory = policy.IncludedApplicationsCategory,
                RuleType = ruleType,
                IsPanelForRemotePolicy = isRemote
            };
            return applicationsPanel;
        }

        /// <summary>
        /// A missing Reputation becomes a new RepIndexRange, so the panel always has a range to
        /// bind.
        /// </summary>
        private static WebsitesPanel CreateWebSitesPanel(Services.Models.UnifiedPolicySettings policy, bool isRemote)
        {
            var ruleType = Mapper.Map<Models.RuleType>(policy.RuleType);
            var webSitesPanel = new WebsitesPanel
            {
                IncludedSites = policy.IncludedSites,
                IncludedWebCategories = policy.IncludedWebCategories,
                RepIndexRange = policy.Reputation != null
                    ? policy.Reputation.ConvertPolicyReputationIndexRange()
                    : new LANDETRO.WebMonitor.UI.Areas.Manage.Models.RepIndexRange(),
                UrlScanning = policy.UrlScanning,
                IsPanelForRemotePolicy = isRemote,
                RuleType = ruleType
            };
            return webSitesPanel;
        }

        /// <summary>
        /// Copies the action and the access-request flag together with the remote flag and rule
        /// type.
        /// </summary>
        private static ActionPanel CreateActionPanel(Services.Models.UnifiedPolicySettings policy, bool isRemote)
        {
            var ruleType = Mapper.Map<Models.RuleType>(policy.RuleType);
            var actionPanel = new ActionPanel
            {
                Action = policy.Action,
                IsPanelForRemotePolicy = isRemote,
                RuleType = ruleType,
                IsEnabledAccessRequest = policy.AccesApprovalEnabled,
            };
            return actionPanel;
        }

        /// <summary>
        /// Builds a model for a new policy with every panel created, so views can bind without null
        /// checks. Access requests and activity logging start enabled and the rule type is Regular.
        /// </summary>
        public static UnifiedPolicySettingsViewModel GetEmptyPolicyModel(
            bool isRemote = false)
        {
            var policySettingsViewModel = new UnifiedPolicySettingsViewModel();
            policySettingsViewModel.IsRemote = isRemote;
            policySettingsViewModel.WebsitesPanel = new WebsitesPanel {IsPanelForRemotePolicy = isRemote};
            policySettingsViewModel.ApplicationsPanel = new ApplicationsPanel {IsPanelForRemotePolicy = isRemote};
            policySettingsViewModel.UsersPanel = new UsersPanel {IsPanelForRemotePolicy = isRemote};
            policySettingsViewModel.ActionPanel = new ActionPanel {IsEnabledAccessRequest = true, IsPanelForRemotePolicy = isRemote};
            policySettingsViewModel.LimitByBandWidthPanel = new LimitByBandWidthPanel {IsPanelForRemotePolicy = isRemote};
            policySettingsViewModel.LimitByTimePanel = new LimitByTimePanel {IsPanelForRemotePolicy = isRemote};
            // AvSettings is set explicitly because ConvertFileTypesPanel reads it without a null
            // check once the panel is filled in.
            policySettingsViewModel.FileTypesPanel = new FileTypesPanel {IsPanelForRemotePolicy = isRemote, AvSettings = new Areas.Manage.Models.AvSettings()};
            policySettingsViewModel.SchedulePanel = new SchedulePanel {IsPanelForRemotePolicy = isRemote};
            // The generic admin message is the fallback; the switch below may replace it.
            policySettingsViewModel.NotifyAdministratorsPanel = new NotifyAdministratorsPanel
            {
                IsPanelForRemotePolicy = isRemote,
                IsConfigured = false,
                AdminMessage = Resources.Resources.NotifyAdminMessage
            };
            policySettingsViewModel.NotifyBreacherPanel = new NotifyBreacherPanel
            {
                IsPanelForRemotePolicy = isRemote,
                IsConfigured = false
            };
            // ActionPanel.Action was never assigned above, so this switch sees the action enum's
            // default value. If that is not Allow, Block or Warn, the admin message stays generic
            // and BreacherMessage stays unset.
            switch (policySettingsViewModel.ActionPanel.Action)
            {
                case FilterAction.Allow:
                    policySettingsViewModel.NotifyAdministratorsPanel.AdminMessage =
                        Resources.Resources.NotifyAdminMessageAllow;
                    policySettingsViewModel.NotifyBreacherPanel.BreacherMessage = Resources.Resources.NotifyUserMessageAllow;
                    break;
                case FilterAction.Block:
                    policySettingsViewModel.NotifyAdministratorsPanel.AdminMessage =
                        Resources.Resources.NotifyAdminMessageBlock;
                    policySettingsViewModel.NotifyBreacherPanel.BreacherMessage = Resources.Resources.NotifyUserMessageBlock;
                    break;
                case FilterAction.Warn:
                    policySettingsViewModel.NotifyAdministratorsPanel.AdminMessage =
                        Resources.Resources.NotifyAdminMessageWarn;
                    policySettingsViewModel.NotifyBreacherPanel.BreacherMessage = Resources.Resources.NotifyUserMessageWarn;
                    break;
            }
            policySettingsViewModel.ActivityLoggingPanel = new ActivityLoggingPanel
            {
                IsEnabled = true,
                IsPanelForRemotePolicy = isRemote
            };
            policySettingsViewModel.ScheduleExpiryPanel = new ScheduleExpiryPanel {IsPanelForRemotePolicy = isRemote};
            policySettingsViewModel.ExceptionsPanel = new ExceptionsPanel {IsPanelForRemotePolicy = isRemote};
            policySettingsViewModel.RuleType = Models.RuleType.Regular;
            return policySettingsViewModel;
        }

        #endregion

        #region Sidebar and PoliciesSummary mapper

        /// <summary>
        /// Formats a timestamp for the summary list: DateTime.MinValue shows the NA resource, a
        /// year other than the current local year uses the configured date and time formats, and
        /// the current year drops the year. For example, month 3, day 5 at 09:07 this year gives
        /// "03/05  09:07", with two spaces.
        /// </summary>
        private static string GetLastModified(DateTime lastModified)
        {
            if (lastModified == DateTime.MinValue)
            {
                return Resources.Resources.NA;
            }
            if(DateTime.Now.Year != lastModified.Year)
            {
                return lastModified.ToString(string.Format( "{0} {1}", Constants.DateFormat, Constants.TimeFormat), CultureInfo.InvariantCulture);
            }
            return lastModified.ToString("MM/dd  HH:mm", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Header fields are copied directly and the grouped sections go through AutoMapper. An
        /// empty description shows NA, a null Thresholds or Notify result is replaced with a new
        /// empty object, and Schedule is built only when intervals exist, since GetSchedule needs
        /// at least one item.
        /// </summary>
        public static Areas.Manage.Models.PolicySummary GetPolicySummary(Services.Models.PolicySummary summary,
            bool isRemote = false)
        {
            var policySummary = new Areas.Manage.Models.PolicySummary
            {
                ID = summary.ID,
                Name = summary.Name,
                RuleType = summary.RuleType,
                Action = summary.Action,
                Enabled = summary.Enabled,
                IsExpired = summary.IsExpired,
                LastModified = GetLastModified(summary.LastModified),
                Description = summary.Description.IsNullOrEmpty() ? Resources.Resources.NA : summary.Description,
                Blocks = Mapper.Map<Blocks>(summary.Blocks),
                AppliesTo = Mapper.Map<AppliesTo>(summary.AppliesTo),
                Thresholds = Mapper.Map<Thresholds>(summary.Thresholds) ?? new Thresholds(),
                Exceptions = Mapper.Map<Exceptions>(summary.Exceptions),
                Notify = Mapper.Map<Notify>(summary.Notify) ?? new Notify(),
                Schedule = summary.ScheduleIntervals.IsNullOrEmpty() ? null : GetSchedule(summary.ScheduleIntervals)
            };
            return policySummary;
        }

        /// <summary>
        /// Maps every summary in input order with the default isRemote of false; summaries must be
        /// non-null.
        /// </summary>
        public static List<Areas.Manage.Models.PolicySummary> GetPoliciesSummary(IEnumerable<Services.Models.PolicySummary> summaries)
        {
            var viewSummaries = new List<Areas.Manage.Models.PolicySummary>();
            foreach (var policySummary in summaries)
            {
                viewSummaries.Add(GetPolicySummary(policySummary));
            }
            return viewSummaries;
        }

        /// <summary>
        /// One PolicyStatus per policy, kept in input order; PolicyOrder is copied but the list is
        /// not sorted by it.
        /// </summary>
        public static SideBar GetSideBar(IEnumerable<Services.Models.Policy> policies, bool isRemote = false)
        {
            var policyStatus = new List<PolicyStatus>();
            foreach (var item in policies)
            {
                policyStatus.Add(new PolicyStatus
                {
                    IsEnabled = item.Enabled,
                    IsExpired = item.Expired,
                    PolicyOrder = item.Order,
                    PolicyID = item.ID,
                    PolicyName = item.Name,
                    RuleType = Mapper.Map<Models.RuleType>(item.RuleType),
                });
            }

            var sideBar = new SideBar
            {
                ListOfPolicies = policyStatus,
                IsForRemotePolicy = isRemote
            };

            return sideBar;
        }

        #endregion

        #region QuickEditFilters

        /// <summary>
        /// Uses reflection over the filter's runtime type to turn each public property with a
        /// non-null value into a route value keyed by the property name. Properties of value types
        /// are never null, so they are always included.
        /// </summary>
        public static RouteValueDictionary ConvertQuickFilterToRoute(PolicyQuickFilter filter)
        {
            var result = new RouteValueDictionary();
            foreach (var property in filter.GetType().GetProperties())
            {
                var value = property.GetValue(filter, null);
                if (value != null)
                {
                    result.Add(property.Name, value);
                }
            }
            return result;
        }

        /// <summary>
        /// Merges a quick-edit filter into a policy model, filling the name only when empty and
        /// adding the URL, user or application only when not already listed. WebsitesPanel,
        /// UsersPanel, ApplicationsPanel and, for a new policy, ActionPanel must be non-null.
        /// </summary>
        public static void MergeQuickFilters(UnifiedPolicySettingsViewModel model, PolicyQuickFilter filter)
        {
            if (model.PolicyName.IsNullOrEmpty())
            {
                model.PolicyName = filter.GetQuickEditPolicyName();
            }

            // An empty Guid marks a policy not yet saved, so only a new policy takes the filter's
            // action; an existing one keeps its own.
            if (model.Id.Equals(Guid.Empty))
            {
                model.ActionPanel.Action = filter.PolicyAction;
            }

            string url, urlWithStar;
            if (!filter.URL.IsNullOrEmpty())
            {
                url = TrimProtocolFromUrl(filter.URL);
                // Resets a null or empty list to an empty sequence so that Contains and AddOne
                // below never run on null.
                if (model.WebsitesPanel.IncludedSites.IsNullOrEmpty())
                {
                    model.WebsitesPanel.IncludedSites = Enumerable.Empty<string>();
                }
                urlWithStar = string.Format("*{0}", url);
                // Exact, case-sensitive comparison, so a spelling that differs only in case is
                // added again.
                if (!model.WebsitesPanel.IncludedSites.Contains(urlWithStar))
                    model.WebsitesPanel.IncludedSites = model.WebsitesPanel.IncludedSites.AddOne(urlWithStar);
            }

            if (!filter.UserName.IsNullOrEmpty())
            {
                IPAddress ipAddress;
                // A user name that parses as an IP address goes into IncludedIPs in the parser's
                // normalized text form; anything else is treated as an AD user. IPAddress.TryParse
                // also accepts short numeric forms, so a purely numeric name is treated as an
                // address.
                if (IPAddress.TryParse(filter.UserName, out ipAddress))
                {
                    if (model.UsersPanel.IncludedIPs.IsNullOrEmpty())
                    {
                        model.UsersPanel.IncludedIPs = Enumerable.Empty<string>();
                    }
                    if (!model.UsersPanel.IncludedIPs.Contains(ipAddress.ToString()))
                        model.UsersPanel.IncludedIPs = model.UsersPanel.IncludedIPs.AddOne(ipAddress.ToString());
                }
                else
                {
                    if (model.UsersPanel.IncludedADUsers.IsNullOrEmpty())
                    {
                        model.UsersPanel.IncludedADUsers = Enumerable.Empty<string>();
                    }
                    if (!model.UsersPanel.IncludedADUsers.Contains(filter.UserName))
                        model.UsersPanel.IncludedADUsers = model.UsersPanel.IncludedADUsers.AddOne(filter.UserName);
                }
            }

            // Same pattern for applications: ensure a list exists, then add the name once.
            if (!filter.Application.IsNullOrEmpty())
            {
                if (model.ApplicationsPanel.IncludedApplications.IsNullOrEmpty())
                {
                    model.ApplicationsPanel.IncludedApplications = Enumerable.Empty<string>();
                }
                if (!model.ApplicationsPanel.IncludedApplications.Contains(filter.Application))
                    model.ApplicationsPanel.IncludedApplications =
                            model.ApplicationsPanel.IncludedApplications.AddOne(filter.Application);
            }
        }

        /// <summary>
        /// Only Block filters get a name, made from the Block resource text and the filter's
        /// ToString; every other action yields an empty string, so MergeQuickFilters leaves the
        /// name empty.
        /// </summary>
        public static string GetQuickEditPolicyName(this PolicyQuickFilter filter)
        {
            switch (filter.PolicyAction)
            {
                case FilterAction.Block:
                    return string.Format("{0} {1}", Resources.Resources.Block, filter.ToString());
                default:
                    return string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// True only for RuleType.Default.
        /// </summary>
        private static bool IsPolicyDefault(Models.RuleType ruleType)
        {
            return ruleType.Equals(Models.RuleType.Default);
        }

        /// <summary>
        /// Items must contain at least one element, because First throws on an empty sequence.
        /// AllIntervals is set only when there are two or more, as the ScheduleIntervals resource,
        /// a pipe, then every interval joined with "&lt;/br&gt;"; for example, two items give
        /// "Header|A&lt;/br&gt;B". The sequence is enumerated several times.
        /// </summary>
        private static Schedule GetSchedule(IEnumerable<Services.Models.ScheduleItem> items)
        {
            var schedule = new Schedule
            {
                FirstInterval = GetInterval(items.First()),
                AllIntervals = items.Count() > 1
                    ? string.Format("{0}|{1}", Resources.Resources.ScheduleIntervals,
                        string.Join("</br>", items.Select(d => GetInterval(d)).ToArray()))
                    : null
            };
            return schedule;
        }

        /// <summary>
        /// Produces text such as day names joined by commas with no space, then "from", start and
        /// end in the current culture's short time format. The word "from" is a literal and is not
        /// taken from resources.
        /// </summary>
        private static string GetInterval(Services.Models.ScheduleItem item)
        {
            const string format = "{0} from {1} - {2}";
            var daysOfWeek = item.ActiveDays.Select(d => GetDaysOfWeek(d)).ToArray();
            return string.Format(format, string.Join(",", daysOfWeek),
                item.StartTime.ToShortTimeString(), item.EndTime.ToShortTimeString());
        }

        /// <summary>
        /// Returns the localized name resource for each weekday; any number outside the seven
        /// System.DayOfWeek values, which the numeric casts elsewhere can produce, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static string GetDaysOfWeek(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Friday:
                    return Resources.Resources.Friday;
                case DayOfWeek.Monday:
                    return Resources.Resources.Monday;
                case DayOfWeek.Saturday:
                    return Resources.Resources.Saturday;
                case DayOfWeek.Sunday:
                    return Resources.Resources.Sunday;
                case DayOfWeek.Thursday:
                    return Resources.Resources.Thursday;
                case DayOfWeek.Tuesday:
                    return Resources.Resources.Tuesday;
                case DayOfWeek.Wednesday:
                    return Resources.Resources.Wednesday;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static string TrimProtocolFromUrl(string url)
        {
            var regex = new Regex(@"(https?://)?(www\.)?");
            return regex.Replace(url, "", 1);
        }
    }
}
