namespace Resources
{
    using System;

    #region auto-generated code

    /// <summary>
    /// Represents a strongly typed resource.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Web.Application.StronglyTypedResourceProxyBuilder", "11.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        /// <summary>
        /// The resource manager.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// The resource culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Initializes a new instance of the <see cref="Resources"/> class.
        /// </summary>
        internal Resources()
        {
        }
        
        /// <summary>
        /// Gets the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Resources.Resources", global::System.Reflection.Assembly.Load("App_GlobalResources"));
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }

            set
            {
                resourceCulture = value;
            }
        }
        internal static string AcceptUpTo
        {
            get
            {
                return ResourceManager.GetString("AcceptUpTo", resourceCulture);
            }
        }
        internal static string AccessControl
        {
            get
            {
                return ResourceManager.GetString("AccessControl", resourceCulture);
            }
        }
        internal static string AccessControlIpCidr
        {
            get
            {
                return ResourceManager.GetString("AccessControlIpCidr", resourceCulture);
            }
        }
        internal static string AccessControlIpExact
        {
            get
            {
                return ResourceManager.GetString("AccessControlIpExact", resourceCulture);
            }
        }
        internal static string AccessControlIpPrompt
        {
            get
            {
                return ResourceManager.GetString("AccessControlIpPrompt", resourceCulture);
            }
        }
        internal static string AccessControlMessage
        {
            get
            {
                return ResourceManager.GetString("AccessControlMessage", resourceCulture);
            }
        }
        internal static string AccessControlNewAccess
        {
            get
            {
                return ResourceManager.GetString("AccessControlNewAccess", resourceCulture);
            }
        }
        internal static string AccessControlTooltipMessage
        {
            get
            {
                return ResourceManager.GetString("AccessControlTooltipMessage", resourceCulture);
            }
        }
        internal static string AccessControlUserPrompt
        {
            get
            {
                return ResourceManager.GetString("AccessControlUserPrompt", resourceCulture);
            }
        }
        internal static string AccessRequest
        {
            get
            {
                return ResourceManager.GetString("AccessRequest", resourceCulture);
            }
        }
        internal static string AccessRequestAlreadyApproved
        {
            get
            {
                return ResourceManager.GetString("AccessRequestAlreadyApproved", resourceCulture);
            }
        }
        internal static string AccessRequestDetail
        {
            get
            {
                return ResourceManager.GetString("AccessRequestDetail", resourceCulture);
            }
        }
        internal static string AccessRequests
        {
            get
            {
                return ResourceManager.GetString("AccessRequests", resourceCulture);
            }
        }
        internal static string AccessRights
        {
            get
            {
                return ResourceManager.GetString("AccessRights", resourceCulture);
            }
        }
        internal static string AccessTo
        {
            get
            {
                return ResourceManager.GetString("AccessTo", resourceCulture);
            }
        }
        internal static string Action
        {
            get
            {
                return ResourceManager.GetString("Action", resourceCulture);
            }
        }
        internal static string Active
        {
            get
            {
                return ResourceManager.GetString("Active", resourceCulture);
            }
        }
        internal static string ActiveConnections
        {
            get
            {
                return ResourceManager.GetString("ActiveConnections", resourceCulture);
            }
        }
        internal static string ActiveUntil
        {
            get
            {
                return ResourceManager.GetString("ActiveUntil", resourceCulture);
            }
        }
        internal static string Activity
        {
            get
            {
                return ResourceManager.GetString("Activity", resourceCulture);
            }
        }
        internal static string ActivityDayMessage
        {
            get
            {
                return ResourceManager.GetString("ActivityDayMessage", resourceCulture);
            }
        }
        internal static string ActivityGraph
        {
            get
            {
                return ResourceManager.GetString("ActivityGraph", resourceCulture);
            }
        }
        internal static string ActivityHourMessage
        {
            get
            {
                return ResourceManager.GetString("ActivityHourMessage", resourceCulture);
            }
        }
        internal static string ActivityLogging
        {
            get
            {
                return ResourceManager.GetString("ActivityLogging", resourceCulture);
            }
        }
        internal static string ActivityLoggingEnforceAuthentication
        {
            get
            {
                return ResourceManager.GetString("ActivityLoggingEnforceAuthentication", resourceCulture);
            }
        }
        internal static string ActivityLoggingEntityExcluded
        {
            get
            {
                return ResourceManager.GetString("ActivityLoggingEntityExcluded", resourceCulture);
            }
        }
        internal static string ActivityNotLoggedWarning
        {
            get
            {
                return ResourceManager.GetString("ActivityNotLoggedWarning", resourceCulture);
            }
        }
        internal static string ActivityReports
        {
            get
            {
                return ResourceManager.GetString("ActivityReports", resourceCulture);
            }
        }
        internal static string ActivityTrends
        {
            get
            {
                return ResourceManager.GetString("ActivityTrends", resourceCulture);
            }
        }
        internal static string Add
        {
            get
            {
                return ResourceManager.GetString("Add", resourceCulture);
            }
        }
        internal static string AddAccess
        {
            get
            {
                return ResourceManager.GetString("AddAccess", resourceCulture);
            }
        }
        internal static string AddAlert
        {
            get
            {
                return ResourceManager.GetString("AddAlert", resourceCulture);
            }
        }
        internal static string AddAuthorizationRule
        {
            get
            {
                return ResourceManager.GetString("AddAuthorizationRule", resourceCulture);
            }
        }
        internal static string AddCondition
        {
            get
            {
                return ResourceManager.GetString("AddCondition", resourceCulture);
            }
        }
        internal static string AddContentType
        {
            get
            {
                return ResourceManager.GetString("AddContentType", resourceCulture);
            }
        }
        internal static string AddException
        {
            get
            {
                return ResourceManager.GetString("AddException", resourceCulture);
            }
        }
        internal static string AddPolicy
        {
            get
            {
                return ResourceManager.GetString("AddPolicy", resourceCulture);
            }
        }
        internal static string AdminCredentialsErrorFormat
        {
            get
            {
                return ResourceManager.GetString("AdminCredentialsErrorFormat", resourceCulture);
            }
        }
        internal static string AdminCredentialsValid
        {
            get
            {
                return ResourceManager.GetString("AdminCredentialsValid", resourceCulture);
            }
        }
        internal static string AgentConfigHelpDescription
        {
            get
            {
                return ResourceManager.GetString("AgentConfigHelpDescription", resourceCulture);
            }
        }
        internal static string AgentDescription
        {
            get
            {
                return ResourceManager.GetString("AgentDescription", resourceCulture);
            }
        }
        internal static string Agents
        {
            get
            {
                return ResourceManager.GetString("Agents", resourceCulture);
            }
        }
        internal static string AgentsEvalMessage
        {
            get
            {
                return ResourceManager.GetString("AgentsEvalMessage", resourceCulture);
            }
        }
        internal static string AgentStatus
        {
            get
            {
                return ResourceManager.GetString("AgentStatus", resourceCulture);
            }
        }
        internal static string AgentVersion
        {
            get
            {
                return ResourceManager.GetString("AgentVersion", resourceCulture);
            }
        }
        internal static string AlertApplyLabel
        {
            get
            {
                return ResourceManager.GetString("AlertApplyLabel", resourceCulture);
            }
        }
        internal static string AlertName
        {
            get
            {
                return ResourceManager.GetString("AlertName", resourceCulture);
            }
        }
        internal static string AlertRemoveMessage
        {
            get
            {
                return ResourceManager.GetString("AlertRemoveMessage", resourceCulture);
            }
        }
        internal static string Alerts
        {
            get
            {
                return ResourceManager.GetString("Alerts", resourceCulture);
            }
        }
        internal static string AlertThreshold
        {
            get
            {
                return ResourceManager.GetString("AlertThreshold", resourceCulture);
            }
        }
        internal static string AlertThresholdHintBase
        {
            get
            {
                return ResourceManager.GetString("AlertThresholdHintBase", resourceCulture);
            }
        }
        internal static string AlertTimeHintBase
        {
            get
            {
                return ResourceManager.GetString("AlertTimeHintBase", resourceCulture);
            }
        }
        internal static string AlertTimeLabel
        {
            get
            {
                return ResourceManager.GetString("AlertTimeLabel", resourceCulture);
            }
        }
        internal static string AlertTriggerLabel
        {
            get
            {
                return ResourceManager.GetString("AlertTriggerLabel", resourceCulture);
            }
        }
        internal static string All
        {
            get
            {
                return ResourceManager.GetString("All", resourceCulture);
            }
        }
        internal static string AllActivity
        {
            get
            {
                return ResourceManager.GetString("AllActivity", resourceCulture);
            }
        }
        internal static string AllBandwidth
        {
            get
            {
                return ResourceManager.GetString("AllBandwidth", resourceCulture);
            }
        }
        internal static string AllCategories
        {
            get
            {
                return ResourceManager.GetString("AllCategories", resourceCulture);
            }
        }
        internal static string AllFiltered
        {
            get
            {
                return ResourceManager.GetString("AllFiltered", resourceCulture);
            }
        }
        internal static string AllIps
        {
            get
            {
                return ResourceManager.GetString("AllIps", resourceCulture);
            }
        }
        internal static string Allow
        {
            get
            {
                return ResourceManager.GetString("Allow", resourceCulture);
            }
        }
        internal static string AllowActionAndBandwidthNotPermitedMessage
        {
            get
            {
                return ResourceManager.GetString("AllowActionAndBandwidthNotPermitedMessage", resourceCulture);
            }
        }
        internal static string AllowActionAndTimeNotPermitedMessage
        {
            get
            {
                return ResourceManager.GetString("AllowActionAndTimeNotPermitedMessage", resourceCulture);
            }
        }
        internal static string AllowActionAndUrlScanningNotPermitedMessage
        {
            get
            {
                return ResourceManager.GetString("AllowActionAndUrlScanningNotPermitedMessage", resourceCulture);
            }
        }
        internal static string Allowed
        {
            get
            {
                return ResourceManager.GetString("Allowed", resourceCulture);
            }
        }
        internal static string AllowedOnly
        {
            get
            {
                return ResourceManager.GetString("AllowedOnly", resourceCulture);
            }
        }
        internal static string AllowMonitorActionAndScanFileNotPermitedMessage
        {
            get
            {
                return ResourceManager.GetString("AllowMonitorActionAndScanFileNotPermitedMessage", resourceCulture);
            }
        }
        internal static string AllSecurity
        {
            get
            {
                return ResourceManager.GetString("AllSecurity", resourceCulture);
            }
        }
        internal static string AllSites
        {
            get
            {
                return ResourceManager.GetString("AllSites", resourceCulture);
            }
        }
        internal static string AllUsers
        {
            get
            {
                return ResourceManager.GetString("AllUsers", resourceCulture);
            }
        }
        internal static string AllWebsites
        {
            get
            {
                return ResourceManager.GetString("AllWebsites", resourceCulture);
            }
        }
        internal static string And
        {
            get
            {
                return ResourceManager.GetString("And", resourceCulture);
            }
        }
        internal static string AntiPhishingDetails
        {
            get
            {
                return ResourceManager.GetString("AntiPhishingDetails", resourceCulture);
            }
        }
        internal static string AntiPhishingEngine
        {
            get
            {
                return ResourceManager.GetString("AntiPhishingEngine", resourceCulture);
            }
        }
        internal static string AntiVirus
        {
            get
            {
                return ResourceManager.GetString("AntiVirus", resourceCulture);
            }
        }
        internal static string AntiVirusAUConfig
        {
            get
            {
                return ResourceManager.GetString("AntiVirusAUConfig", resourceCulture);
            }
        }
        internal static string AppCategory
        {
            get
            {
                return ResourceManager.GetString("AppCategory", resourceCulture);
            }
        }
        internal static string ApplicationControlAUSettings
        {
            get
            {
                return ResourceManager.GetString("ApplicationControlAUSettings", resourceCulture);
            }
        }
        internal static string ApplicationName
        {
            get
            {
                return ResourceManager.GetString("ApplicationName", resourceCulture);
            }
        }
        internal static string Application_Type
        {
            get
            {
                return ResourceManager.GetString("Application_Type", resourceCulture);
            }
        }
        internal static string AppliesToEveryone
        {
            get
            {
                return ResourceManager.GetString("AppliesToEveryone", resourceCulture);
            }
        }
        internal static string AppliesToEveryonePersistent
        {
            get
            {
                return ResourceManager.GetString("AppliesToEveryonePersistent", resourceCulture);
            }
        }
        internal static string Apply
        {
            get
            {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }
        internal static string ApplyPolicyTo
        {
            get
            {
                return ResourceManager.GetString("ApplyPolicyTo", resourceCulture);
            }
        }
        internal static string ApplyRuleTo
        {
            get
            {
                return ResourceManager.GetString("ApplyRuleTo", resourceCulture);
            }
        }
        internal static string ApplyTo
        {
            get
            {
                return ResourceManager.GetString("ApplyTo", resourceCulture);
            }
        }
        internal static string ApplyToAllUsersNote
        {
            get
            {
                return ResourceManager.GetString("ApplyToAllUsersNote", resourceCulture);
            }
        }
        internal static string Approve
        {
            get
            {
                return ResourceManager.GetString("Approve", resourceCulture);
            }
        }
        internal static string ApproveAccessRequests
        {
            get
            {
                return ResourceManager.GetString("ApproveAccessRequests", resourceCulture);
            }
        }
        internal static string ApproveAll
        {
            get
            {
                return ResourceManager.GetString("ApproveAll", resourceCulture);
            }
        }
        internal static string ApproveAllAccessRequests
        {
            get
            {
                return ResourceManager.GetString("ApproveAllAccessRequests", resourceCulture);
            }
        }
        internal static string ApproveAllTemporaryAccessMessage
        {
            get
            {
                return ResourceManager.GetString("ApproveAllTemporaryAccessMessage", resourceCulture);
            }
        }
        internal static string ApproveTemporaryAccess
        {
            get
            {
                return ResourceManager.GetString("ApproveTemporaryAccess", resourceCulture);
            }
        }
        internal static string ApproveTemporaryAccessMessage
        {
            get
            {
                return ResourceManager.GetString("ApproveTemporaryAccessMessage", resourceCulture);
            }
        }
        internal static string ApproveUserTemporaryAccess
        {
            get
            {
                return ResourceManager.GetString("ApproveUserTemporaryAccess", resourceCulture);
            }
        }
        internal static string AprilAbreviation
        {
            get
            {
                return ResourceManager.GetString("AprilAbreviation", resourceCulture);
            }
        }
        internal static string Archive
        {
            get
            {
                return ResourceManager.GetString("Archive", resourceCulture);
            }
        }
        internal static string AugustAbreviation
        {
            get
            {
                return ResourceManager.GetString("AugustAbreviation", resourceCulture);
            }
        }
        internal static string AUNotificationNote
        {
            get
            {
                return ResourceManager.GetString("AUNotificationNote", resourceCulture);
            }
        }
        internal static string AUNotificationToAdminText
        {
            get
            {
                return ResourceManager.GetString("AUNotificationToAdminText", resourceCulture);
            }
        }
        internal static string Authentication
        {
            get
            {
                return ResourceManager.GetString("Authentication", resourceCulture);
            }
        }
        internal static string AuthenticationSettings
        {
            get
            {
                return ResourceManager.GetString("AuthenticationSettings", resourceCulture);
            }
        }
        internal static string AuthorizationRule
        {
            get
            {
                return ResourceManager.GetString("AuthorizationRule", resourceCulture);
            }
        }
        internal static string AutomaticUpdatesDisabledMessage
        {
            get
            {
                return ResourceManager.GetString("AutomaticUpdatesDisabledMessage", resourceCulture);
            }
        }
        internal static string AutoRefreshInterval
        {
            get
            {
                return ResourceManager.GetString("AutoRefreshInterval", resourceCulture);
            }
        }
        internal static string AutoUpdate
        {
            get
            {
                return ResourceManager.GetString("AutoUpdate", resourceCulture);
            }
        }
        internal static string AVActiveEngineRequired
        {
            get
            {
                return ResourceManager.GetString("AVActiveEngineRequired", resourceCulture);
            }
        }
        internal static string AvailableCategories
        {
            get
            {
                return ResourceManager.GetString("AvailableCategories", resourceCulture);
            }
        }
        internal static string Average
        {
            get
            {
                return ResourceManager.GetString("Average", resourceCulture);
            }
        }
        internal static string Avg
        {
            get
            {
                return ResourceManager.GetString("Avg", resourceCulture);
            }
        }
        internal static string AvgTimePerDay
        {
            get
            {
                return ResourceManager.GetString("AvgTimePerDay", resourceCulture);
            }
        }
        internal static string BandAlertNoFilter
        {
            get
            {
                return ResourceManager.GetString("BandAlertNoFilter", resourceCulture);
            }
        }
        internal static string BandAlertThresholdHint
        {
            get
            {
                return ResourceManager.GetString("BandAlertThresholdHint", resourceCulture);
            }
        }
        internal static string BandAlertTimeHint
        {
            get
            {
                return ResourceManager.GetString("BandAlertTimeHint", resourceCulture);
            }
        }
        internal static string BandAlertTriggerHint
        {
            get
            {
                return ResourceManager.GetString("BandAlertTriggerHint", resourceCulture);
            }
        }
        internal static string BandAlertUploads
        {
            get
            {
                return ResourceManager.GetString("BandAlertUploads", resourceCulture);
            }
        }
        internal static string Bandwidth
        {
            get
            {
                return ResourceManager.GetString("Bandwidth", resourceCulture);
            }
        }
        internal static string BandwidthAlerts
        {
            get
            {
                return ResourceManager.GetString("BandwidthAlerts", resourceCulture);
            }
        }
        internal static string BandwidthDayMessage
        {
            get
            {
                return ResourceManager.GetString("BandwidthDayMessage", resourceCulture);
            }
        }
        internal static string BandwidthGraph
        {
            get
            {
                return ResourceManager.GetString("BandwidthGraph", resourceCulture);
            }
        }
        internal static string BandwidthHourMessage
        {
            get
            {
                return ResourceManager.GetString("BandwidthHourMessage", resourceCulture);
            }
        }
        internal static string BandwidthReports
        {
            get
            {
                return ResourceManager.GetString("BandwidthReports", resourceCulture);
            }
        }
        internal static string BandwidthTrends
        {
            get
            {
                return ResourceManager.GetString("BandwidthTrends", resourceCulture);
            }
        }
        internal static string BandwidthUsage
        {
            get
            {
                return ResourceManager.GetString("BandwidthUsage", resourceCulture);
            }
        }
        internal static string BandwidthUsageTrends
        {
            get
            {
                return ResourceManager.GetString("BandwidthUsageTrends", resourceCulture);
            }
        }
        internal static string Blacklist
        {
            get
            {
                return ResourceManager.GetString("Blacklist", resourceCulture);
            }
        }
        internal static string BlacklistMessage
        {
            get
            {
                return ResourceManager.GetString("BlacklistMessage", resourceCulture);
            }
        }
        internal static string BlacklistNewPolicy
        {
            get
            {
                return ResourceManager.GetString("BlacklistNewPolicy", resourceCulture);
            }
        }
        internal static string BlacklistUsers
        {
            get
            {
                return ResourceManager.GetString("BlacklistUsers", resourceCulture);
            }
        }
        internal static string BlacklistWebsites
        {
            get
            {
                return ResourceManager.GetString("BlacklistWebsites", resourceCulture);
            }
        }
        internal static string Block
        {
            get
            {
                return ResourceManager.GetString("Block", resourceCulture);
            }
        }
        internal static string BlockAccessToPhishingSites
        {
            get
            {
                return ResourceManager.GetString("BlockAccessToPhishingSites", resourceCulture);
            }
        }
        internal static string Blocked
        {
            get
            {
                return ResourceManager.GetString("Blocked", resourceCulture);
            }
        }
        internal static string BlockEveryone
        {
            get
            {
                return ResourceManager.GetString("BlockEveryone", resourceCulture);
            }
        }
        internal static string BlockExpired
        {
            get
            {
                return ResourceManager.GetString("BlockExpired", resourceCulture);
            }
        }
        internal static string BlockExpiredMessage
        {
            get
            {
                return ResourceManager.GetString("BlockExpiredMessage", resourceCulture);
            }
        }
        internal static string BlockInstantMessengerAccess
        {
            get
            {
                return ResourceManager.GetString("BlockInstantMessengerAccess", resourceCulture);
            }
        }
        internal static string BlockNonValidated
        {
            get
            {
                return ResourceManager.GetString("BlockNonValidated", resourceCulture);
            }
        }
        internal static string BlockNonValidatedMessage
        {
            get
            {
                return ResourceManager.GetString("BlockNonValidatedMessage", resourceCulture);
            }
        }
        internal static string BlockRevoked
        {
            get
            {
                return ResourceManager.GetString("BlockRevoked", resourceCulture);
            }
        }
        internal static string BlockRevokedMessage
        {
            get
            {
                return ResourceManager.GetString("BlockRevokedMessage", resourceCulture);
            }
        }
        internal static string Blocks
        {
            get
            {
                return ResourceManager.GetString("Blocks", resourceCulture);
            }
        }
        internal static string BlockStreamingMediaPolicies
        {
            get
            {
                return ResourceManager.GetString("BlockStreamingMediaPolicies", resourceCulture);
            }
        }
        internal static string Breached
        {
            get
            {
                return ResourceManager.GetString("Breached", resourceCulture);
            }
        }
        internal static string BreachedPercentage
        {
            get
            {
                return ResourceManager.GetString("BreachedPercentage", resourceCulture);
            }
        }
        internal static string Breaches
        {
            get
            {
                return ResourceManager.GetString("Breaches", resourceCulture);
            }
        }
        internal static string Build
        {
            get
            {
                return ResourceManager.GetString("Build", resourceCulture);
            }
        }
        internal static string Byte
        {
            get
            {
                return ResourceManager.GetString("Byte", resourceCulture);
            }
        }
        internal static string Bytes
        {
            get
            {
                return ResourceManager.GetString("Bytes", resourceCulture);
            }
        }
        internal static string BytesPerSecond
        {
            get
            {
                return ResourceManager.GetString("BytesPerSecond", resourceCulture);
            }
        }
        internal static string Caching
        {
            get
            {
                return ResourceManager.GetString("Caching", resourceCulture);
            }
        }
        internal static string CachingEnable
        {
            get
            {
                return ResourceManager.GetString("CachingEnable", resourceCulture);
            }
        }
        internal static string CachingMessage
        {
            get
            {
                return ResourceManager.GetString("CachingMessage", resourceCulture);
            }
        }
        internal static string CachingPath
        {
            get
            {
                return ResourceManager.GetString("CachingPath", resourceCulture);
            }
        }
        internal static string CachingPathDoesNotExist
        {
            get
            {
                return ResourceManager.GetString("CachingPathDoesNotExist", resourceCulture);
            }
        }
        internal static string CachingPathFolderIsNotEmpty
        {
            get
            {
                return ResourceManager.GetString("CachingPathFolderIsNotEmpty", resourceCulture);
            }
        }
        internal static string CachingPathIsSpecialFolder
        {
            get
            {
                return ResourceManager.GetString("CachingPathIsSpecialFolder", resourceCulture);
            }
        }
        internal static string CachingPathIsSystemRoot
        {
            get
            {
                return ResourceManager.GetString("CachingPathIsSystemRoot", resourceCulture);
            }
        }
        internal static string CachingPathMessage
        {
            get
            {
                return ResourceManager.GetString("CachingPathMessage", resourceCulture);
            }
        }
        internal static string CachingSaveBandwidth
        {
            get
            {
                return ResourceManager.GetString("CachingSaveBandwidth", resourceCulture);
            }
        }
        internal static string CachingSizeIsLowerThanZero
        {
            get
            {
                return ResourceManager.GetString("CachingSizeIsLowerThanZero", resourceCulture);
            }
        }
        internal static string CachingSizeLimit
        {
            get
            {
                return ResourceManager.GetString("CachingSizeLimit", resourceCulture);
            }
        }
        internal static string Cancel
        {
            get
            {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        internal static string CanViewDataFor
        {
            get
            {
                return ResourceManager.GetString("CanViewDataFor", resourceCulture);
            }
        }
        internal static string Categories
        {
            get
            {
                return ResourceManager.GetString("Categories", resourceCulture);
            }
        }
        internal static string CategoriesAcceptedFormatToolTipText
        {
            get
            {
                return ResourceManager.GetString("CategoriesAcceptedFormatToolTipText", resourceCulture);
            }
        }
        internal static string Category
        {
            get
            {
                return ResourceManager.GetString("Category", resourceCulture);
            }
        }
        internal static string CategoryRequiredMessage
        {
            get
            {
                return ResourceManager.GetString("CategoryRequiredMessage", resourceCulture);
            }
        }
        internal static string CategorySiteRequired
        {
            get
            {
                return ResourceManager.GetString("CategorySiteRequired", resourceCulture);
            }
        }
        internal static string CERdescription
        {
            get
            {
                return ResourceManager.GetString("CERdescription", resourceCulture);
            }
        }
        internal static string CertifcateExpires
        {
            get
            {
                return ResourceManager.GetString("CertifcateExpires", resourceCulture);
            }
        }
        internal static string Certificate
        {
            get
            {
                return ResourceManager.GetString("Certificate", resourceCulture);
            }
        }
        internal static string CertificateExpirationDate
        {
            get
            {
                return ResourceManager.GetString("CertificateExpirationDate", resourceCulture);
            }
        }
        internal static string CertificateName
        {
            get
            {
                return ResourceManager.GetString("CertificateName", resourceCulture);
            }
        }
        internal static string ChainedProxyLocalAddress
        {
            get
            {
                return ResourceManager.GetString("ChainedProxyLocalAddress", resourceCulture);
            }
        }
        internal static string ChainedProxyTestFailed
        {
            get
            {
                return ResourceManager.GetString("ChainedProxyTestFailed", resourceCulture);
            }
        }
        internal static string ChainedProxyTransparentProxy
        {
            get
            {
                return ResourceManager.GetString("ChainedProxyTransparentProxy", resourceCulture);
            }
        }
        internal static string ChangeReports
        {
            get
            {
                return ResourceManager.GetString("ChangeReports", resourceCulture);
            }
        }
        internal static string ChangeSettings
        {
            get
            {
                return ResourceManager.GetString("ChangeSettings", resourceCulture);
            }
        }
        internal static string ChartSearches
        {
            get
            {
                return ResourceManager.GetString("ChartSearches", resourceCulture);
            }
        }
        internal static string ChartsWebRequests
        {
            get
            {
                return ResourceManager.GetString("ChartsWebRequests", resourceCulture);
            }
        }
        internal static string CheckAnotherWebsite
        {
            get
            {
                return ResourceManager.GetString("CheckAnotherWebsite", resourceCulture);
            }
        }
        internal static string CheckCategory
        {
            get
            {
                return ResourceManager.GetString("CheckCategory", resourceCulture);
            }
        }
        internal static string CheckForUpdates
        {
            get
            {
                return ResourceManager.GetString("CheckForUpdates", resourceCulture);
            }
        }
        internal static string CloneAlert
        {
            get
            {
                return ResourceManager.GetString("CloneAlert", resourceCulture);
            }
        }
        internal static string ClonePolicy
        {
            get
            {
                return ResourceManager.GetString("ClonePolicy", resourceCulture);
            }
        }
        internal static string CloneReport
        {
            get
            {
                return ResourceManager.GetString("CloneReport", resourceCulture);
            }
        }
        internal static string CompanyProfile
        {
            get
            {
                return ResourceManager.GetString("CompanyProfile", resourceCulture);
            }
        }
        internal static string ConfigLoggingOptions
        {
            get
            {
                return ResourceManager.GetString("ConfigLoggingOptions", resourceCulture);
            }
        }
        internal static string ConfigureDatabase
        {
            get
            {
                return ResourceManager.GetString("ConfigureDatabase", resourceCulture);
            }
        }
        internal static string ConfiguredAuthorizationRules
        {
            get
            {
                return ResourceManager.GetString("ConfiguredAuthorizationRules", resourceCulture);
            }
        }
        internal static string ConfiguredBandwidthAlerts
        {
            get
            {
                return ResourceManager.GetString("ConfiguredBandwidthAlerts", resourceCulture);
            }
        }
        internal static string ConfiguredDownloadPolicies
        {
            get
            {
                return ResourceManager.GetString("ConfiguredDownloadPolicies", resourceCulture);
            }
        }
        internal static string ConfiguredMonitoringAlerts
        {
            get
            {
                return ResourceManager.GetString("ConfiguredMonitoringAlerts", resourceCulture);
            }
        }
        internal static string ConfiguredSecurityAlerts
        {
            get
            {
                return ResourceManager.GetString("ConfiguredSecurityAlerts", resourceCulture);
            }
        }
        internal static string ConfiguredVirusScanningPolicies
        {
            get
            {
                return ResourceManager.GetString("ConfiguredVirusScanningPolicies", resourceCulture);
            }
        }
        internal static string Confirm
        {
            get
            {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        internal static string ConfirmProcessTermination
        {
            get
            {
                return ResourceManager.GetString("ConfirmProcessTermination", resourceCulture);
            }
        }
        internal static string ContentType
        {
            get
            {
                return ResourceManager.GetString("ContentType", resourceCulture);
            }
        }
        internal static string ContentTypeRequiredMessage
        {
            get
            {
                return ResourceManager.GetString("ContentTypeRequiredMessage", resourceCulture);
            }
        }
        internal static string ContentTypes
        {
            get
            {
                return ResourceManager.GetString("ContentTypes", resourceCulture);
            }
        }
        internal static string ContinueAccepting
        {
            get
            {
                return ResourceManager.GetString("ContinueAccepting", resourceCulture);
            }
        }
        internal static string Create
        {
            get
            {
                return ResourceManager.GetString("Create", resourceCulture);
            }
        }
        internal static string CreateCertificate
        {
            get
            {
                return ResourceManager.GetString("CreateCertificate", resourceCulture);
            }
        }
        internal static string css
        {
            get
            {
                return ResourceManager.GetString("css", resourceCulture);
            }
        }
        internal static string CurrentCertificate
        {
            get
            {
                return ResourceManager.GetString("CurrentCertificate", resourceCulture);
            }
        }
        internal static string CurrentThreshold
        {
            get
            {
                return ResourceManager.GetString("CurrentThreshold", resourceCulture);
            }
        }
        internal static string Custom
        {
            get
            {
                return ResourceManager.GetString("Custom", resourceCulture);
            }
        }
        internal static string CustomContentTypes
        {
            get
            {
                return ResourceManager.GetString("CustomContentTypes", resourceCulture);
            }
        }
        internal static string Daily
        {
            get
            {
                return ResourceManager.GetString("Daily", resourceCulture);
            }
        }
        internal static string DalUpdateErrorAlertMessage
        {
            get
            {
                return ResourceManager.GetString("DalUpdateErrorAlertMessage", resourceCulture);
            }
        }
        internal static string DalUpdateErrorAlertName
        {
            get
            {
                return ResourceManager.GetString("DalUpdateErrorAlertName", resourceCulture);
            }
        }
        internal static string DalUpdatePendingAlertMessage
        {
            get
            {
                return ResourceManager.GetString("DalUpdatePendingAlertMessage", resourceCulture);
            }
        }
        internal static string DalUpdatePendingAlertName
        {
            get
            {
                return ResourceManager.GetString("DalUpdatePendingAlertName", resourceCulture);
            }
        }
        internal static string Dashboard
        {
            get
            {
                return ResourceManager.GetString("Dashboard", resourceCulture);
            }
        }
        internal static string Data
        {
            get
            {
                return ResourceManager.GetString("Data", resourceCulture);
            }
        }
        internal static string Database
        {
            get
            {
                return ResourceManager.GetString("Database", resourceCulture);
            }
        }
        internal static string DatabaseConnectionUnavailable
        {
            get
            {
                return ResourceManager.GetString("DatabaseConnectionUnavailable", resourceCulture);
            }
        }
        internal static string DatabaseInvalid
        {
            get
            {
                return ResourceManager.GetString("DatabaseInvalid", resourceCulture);
            }
        }
        internal static string DatabaseInvalidPath
        {
            get
            {
                return ResourceManager.GetString("DatabaseInvalidPath", resourceCulture);
            }
        }
        internal static string DatabaseLoginFailed
        {
            get
            {
                return ResourceManager.GetString("DatabaseLoginFailed", resourceCulture);
            }
        }
        internal static string DatabaseOutOfDate
        {
            get
            {
                return ResourceManager.GetString("DatabaseOutOfDate", resourceCulture);
            }
        }
        internal static string DatabaseSettingsToolTipText
        {
            get
            {
                return ResourceManager.GetString("DatabaseSettingsToolTipText", resourceCulture);
            }
        }
        internal static string DatabaseType
        {
            get
            {
                return ResourceManager.GetString("DatabaseType", resourceCulture);
            }
        }
        internal static string DataRetentionToolTipText
        {
            get
            {
                return ResourceManager.GetString("DataRetentionToolTipText", resourceCulture);
            }
        }
        internal static string Date
        {
            get
            {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        internal static string DateOfMonthRangeWarning
        {
            get
            {
                return ResourceManager.GetString("DateOfMonthRangeWarning", resourceCulture);
            }
        }
        internal static string DateRange
        {
            get
            {
                return ResourceManager.GetString("DateRange", resourceCulture);
            }
        }
        internal static string Day
        {
            get
            {
                return ResourceManager.GetString("Day", resourceCulture);
            }
        }
        internal static string Days
        {
            get
            {
                return ResourceManager.GetString("Days", resourceCulture);
            }
        }
        internal static string DaysAfterExpiry
        {
            get
            {
                return ResourceManager.GetString("DaysAfterExpiry", resourceCulture);
            }
        }
        internal static string DCPolicyAdminMessage
        {
            get
            {
                return ResourceManager.GetString("DCPolicyAdminMessage", resourceCulture);
            }
        }
        internal static string DCPolicyBreacherMessage
        {
            get
            {
                return ResourceManager.GetString("DCPolicyBreacherMessage", resourceCulture);
            }
        }
        internal static string DecemberAbreviation
        {
            get
            {
                return ResourceManager.GetString("DecemberAbreviation", resourceCulture);
            }
        }
        internal static string DeclineAccessRequests
        {
            get
            {
                return ResourceManager.GetString("DeclineAccessRequests", resourceCulture);
            }
        }
        internal static string DeclineAllAccessRequests
        {
            get
            {
                return ResourceManager.GetString("DeclineAllAccessRequests", resourceCulture);
            }
        }
        internal static string DefineCustomContentTypes
        {
            get
            {
                return ResourceManager.GetString("DefineCustomContentTypes", resourceCulture);
            }
        }
        internal static string Delete
        {
            get
            {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        internal static string DeleteAll
        {
            get
            {
                return ResourceManager.GetString("DeleteAll", resourceCulture);
            }
        }
        internal static string DeleteAllNotificationsMessage
        {
            get
            {
                return ResourceManager.GetString("DeleteAllNotificationsMessage", resourceCulture);
            }
        }
        internal static string DeleteInvalidRequests
        {
            get
            {
                return ResourceManager.GetString("DeleteInvalidRequests", resourceCulture);
            }
        }
        internal static string DeleteInvalidRequestsMessage
        {
            get
            {
                return ResourceManager.GetString("DeleteInvalidRequestsMessage", resourceCulture);
            }
        }
        internal static string DeleteNotification
        {
            get
            {
                return ResourceManager.GetString("DeleteNotification", resourceCulture);
            }
        }
        internal static string DeleteNotificationMessage
        {
            get
            {
                return ResourceManager.GetString("DeleteNotificationMessage", resourceCulture);
            }
        }
        internal static string DeleteNotifications
        {
            get
            {
                return ResourceManager.GetString("DeleteNotifications", resourceCulture);
            }
        }
        internal static string Description
        {
            get
            {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        internal static string DetailedDataRetentionTooltipText
        {
            get
            {
                return ResourceManager.GetString("DetailedDataRetentionTooltipText", resourceCulture);
            }
        }
        internal static string Disabled
        {
            get
            {
                return ResourceManager.GetString("Disabled", resourceCulture);
            }
        }
        internal static string Dismiss
        {
            get
            {
                return ResourceManager.GetString("Dismiss", resourceCulture);
            }
        }
        internal static string DisplayWarning
        {
            get
            {
                return ResourceManager.GetString("DisplayWarning", resourceCulture);
            }
        }
        internal static string DisplayWarningNote
        {
            get
            {
                return ResourceManager.GetString("DisplayWarningNote", resourceCulture);
            }
        }
        internal static string DistributeDOC
        {
            get
            {
                return ResourceManager.GetString("DistributeDOC", resourceCulture);
            }
        }
        internal static string DistributePDF
        {
            get
            {
                return ResourceManager.GetString("DistributePDF", resourceCulture);
            }
        }
        internal static string DistributeXLS
        {
            get
            {
                return ResourceManager.GetString("DistributeXLS", resourceCulture);
            }
        }
        internal static string Distribution
        {
            get
            {
                return ResourceManager.GetString("Distribution", resourceCulture);
            }
        }
        internal static string Domain
        {
            get
            {
                return ResourceManager.GetString("Domain", resourceCulture);
            }
        }
        internal static string Domains
        {
            get
            {
                return ResourceManager.GetString("Domains", resourceCulture);
            }
        }
        internal static string DomainsAcceptedFormatToolTipText
        {
            get
            {
                return ResourceManager.GetString("DomainsAcceptedFormatToolTipText", resourceCulture);
            }
        }
        internal static string Download
        {
            get
            {
                return ResourceManager.GetString("Download", resourceCulture);
            }
        }
        internal static string Download32Agent
        {
            get
            {
                return ResourceManager.GetString("Download32Agent", resourceCulture);
            }
        }
        internal static string Download64Agent
        {
            get
            {
                return ResourceManager.GetString("Download64Agent", resourceCulture);
            }
        }
        internal static string Downloaded
        {
            get
            {
                return ResourceManager.GetString("Downloaded", resourceCulture);
            }
        }
        internal static string DownloadedUploaded
        {
            get
            {
                return ResourceManager.GetString("DownloadedUploaded", resourceCulture);
            }
        }
        internal static string DownloadOnly
        {
            get
            {
                return ResourceManager.GetString("DownloadOnly", resourceCulture);
            }
        }
        internal static string DownloadPolicies
        {
            get
            {
                return ResourceManager.GetString("DownloadPolicies", resourceCulture);
            }
        }
        internal static string Downloads
        {
            get
            {
                return ResourceManager.GetString("Downloads", resourceCulture);
            }
        }
        internal static string DownloadsPageTooltipText
        {
            get
            {
                return ResourceManager.GetString("DownloadsPageTooltipText", resourceCulture);
            }
        }
        internal static string DuplicateAlertNameWarning
        {
            get
            {
                return ResourceManager.GetString("DuplicateAlertNameWarning", resourceCulture);
            }
        }
        internal static string DuplicatePolicyNameWarning
        {
            get
            {
                return ResourceManager.GetString("DuplicatePolicyNameWarning", resourceCulture);
            }
        }
        internal static string DuplicateReportNameWarning
        {
            get
            {
                return ResourceManager.GetString("DuplicateReportNameWarning", resourceCulture);
            }
        }
        internal static string EditProperties
        {
            get
            {
                return ResourceManager.GetString("EditProperties", resourceCulture);
            }
        }
        internal static string EmailAddress
        {
            get
            {
                return ResourceManager.GetString("EmailAddress", resourceCulture);
            }
        }
        internal static string Embedded
        {
            get
            {
                return ResourceManager.GetString("Embedded", resourceCulture);
            }
        }
        internal static string Enabled
        {
            get
            {
                return ResourceManager.GetString("Enabled", resourceCulture);
            }
        }
        internal static string EnableLoggingFor
        {
            get
            {
                return ResourceManager.GetString("EnableLoggingFor", resourceCulture);
            }
        }
        internal static string EnableSSL
        {
            get
            {
                return ResourceManager.GetString("EnableSSL", resourceCulture);
            }
        }
        internal static string EndsOn
        {
            get
            {
                return ResourceManager.GetString("EndsOn", resourceCulture);
            }
        }
        internal static string Engine
        {
            get
            {
                return ResourceManager.GetString("Engine", resourceCulture);
            }
        }
        internal static string EngineNotLicensed
        {
            get
            {
                return ResourceManager.GetString("EngineNotLicensed", resourceCulture);
            }
        }
        internal static string EnteredUrlNotValid
        {
            get
            {
                return ResourceManager.GetString("EnteredUrlNotValid", resourceCulture);
            }
        }
        internal static string EnterOrGetLANDETROKey
        {
            get
            {
                return ResourceManager.GetString("EnterOrGetLANDETROKey", resourceCulture);
            }
        }
        internal static string Evaluation
        {
            get
            {
                return ResourceManager.GetString("Evaluation", resourceCulture);
            }
        }
        internal static string EventLog
        {
            get
            {
                return ResourceManager.GetString("EventLog", resourceCulture);
            }
        }
        internal static string Everyone
        {
            get
            {
                return ResourceManager.GetString("Everyone", resourceCulture);
            }
        }
        internal static string ExceptBetween
        {
            get
            {
                return ResourceManager.GetString("ExceptBetween", resourceCulture);
            }
        }
        internal static string Exceptions
        {
            get
            {
                return ResourceManager.GetString("Exceptions", resourceCulture);
            }
        }
        internal static string Exclude
        {
            get
            {
                return ResourceManager.GetString("Exclude", resourceCulture);
            }
        }
        internal static string ExcludedSites
        {
            get
            {
                return ResourceManager.GetString("ExcludedSites", resourceCulture);
            }
        }
        internal static string ExcludeLoggingFor
        {
            get
            {
                return ResourceManager.GetString("ExcludeLoggingFor", resourceCulture);
            }
        }
        internal static string ExcludeSites
        {
            get
            {
                return ResourceManager.GetString("ExcludeSites", resourceCulture);
            }
        }
        internal static string ExcludeSitesLabel
        {
            get
            {
                return ResourceManager.GetString("ExcludeSitesLabel", resourceCulture);
            }
        }
        internal static string ExcludingAllPolicyTypesWarning
        {
            get
            {
                return ResourceManager.GetString("ExcludingAllPolicyTypesWarning", resourceCulture);
            }
        }
        internal static string ExcludingAllPolicyWarning
        {
            get
            {
                return ResourceManager.GetString("ExcludingAllPolicyWarning", resourceCulture);
            }
        }
        internal static string ExpirationDate
        {
            get
            {
                return ResourceManager.GetString("ExpirationDate", resourceCulture);
            }
        }
        internal static string ExportAsCer
        {
            get
            {
                return ResourceManager.GetString("ExportAsCer", resourceCulture);
            }
        }
        internal static string ExportAsPfx
        {
            get
            {
                return ResourceManager.GetString("ExportAsPfx", resourceCulture);
            }
        }
        internal static string ExportCertificate
        {
            get
            {
                return ResourceManager.GetString("ExportCertificate", resourceCulture);
            }
        }
        internal static string ExportReport
        {
            get
            {
                return ResourceManager.GetString("ExportReport", resourceCulture);
            }
        }
        internal static string FacebookApps
        {
            get
            {
                return ResourceManager.GetString("FacebookApps", resourceCulture);
            }
        }
        internal static string FacebookChat
        {
            get
            {
                return ResourceManager.GetString("FacebookChat", resourceCulture);
            }
        }
        internal static string FeatureNotAvailable
        {
            get
            {
                return ResourceManager.GetString("FeatureNotAvailable", resourceCulture);
            }
        }
        internal static string FeatureNotAvailableMessage
        {
            get
            {
                return ResourceManager.GetString("FeatureNotAvailableMessage", resourceCulture);
            }
        }
        internal static string FebruaryAbreviation
        {
            get
            {
                return ResourceManager.GetString("FebruaryAbreviation", resourceCulture);
            }
        }
        internal static string FileContentProtected
        {
            get
            {
                return ResourceManager.GetString("FileContentProtected", resourceCulture);
            }
        }
        internal static string FileFormatCorrupted
        {
            get
            {
                return ResourceManager.GetString("FileFormatCorrupted", resourceCulture);
            }
        }
        internal static string FilterByReputation
        {
            get
            {
                return ResourceManager.GetString("FilterByReputation", resourceCulture);
            }
        }
        internal static string Filtered
        {
            get
            {
                return ResourceManager.GetString("Filtered", resourceCulture);
            }
        }
        internal static string FilteredActivityStatistics
        {
            get
            {
                return ResourceManager.GetString("FilteredActivityStatistics", resourceCulture);
            }
        }
        internal static string FilteredOnly
        {
            get
            {
                return ResourceManager.GetString("FilteredOnly", resourceCulture);
            }
        }
        internal static string FilteredOnlyByAction
        {
            get
            {
                return ResourceManager.GetString("FilteredOnlyByAction", resourceCulture);
            }
        }
        internal static string FilteredOnlyByPolicy
        {
            get
            {
                return ResourceManager.GetString("FilteredOnlyByPolicy", resourceCulture);
            }
        }
        internal static string FilteredOnlyByType
        {
            get
            {
                return ResourceManager.GetString("FilteredOnlyByType", resourceCulture);
            }
        }
        internal static string FilterNuggetsFunctionalityNotAvailable
        {
            get
            {
                return ResourceManager.GetString("FilterNuggetsFunctionalityNotAvailable", resourceCulture);
            }
        }
        internal static string FilterOn
        {
            get
            {
                return ResourceManager.GetString("FilterOn", resourceCulture);
            }
        }
        internal static string FilterText
        {
            get
            {
                return ResourceManager.GetString("FilterText", resourceCulture);
            }
        }
        internal static string Finish
        {
            get
            {
                return ResourceManager.GetString("Finish", resourceCulture);
            }
        }
        internal static string FirstWebRequest
        {
            get
            {
                return ResourceManager.GetString("FirstWebRequest", resourceCulture);
            }
        }
        internal static string FolderNotExistWarning
        {
            get
            {
                return ResourceManager.GetString("FolderNotExistWarning", resourceCulture);
            }
        }
        internal static string For
        {
            get
            {
                return ResourceManager.GetString("For", resourceCulture);
            }
        }
        internal static string ForAllUsers
        {
            get
            {
                return ResourceManager.GetString("ForAllUsers", resourceCulture);
            }
        }
        internal static string ForCurrentMonth
        {
            get
            {
                return ResourceManager.GetString("ForCurrentMonth", resourceCulture);
            }
        }
        internal static string ForLinkingWord
        {
            get
            {
                return ResourceManager.GetString("ForLinkingWord", resourceCulture);
            }
        }
        internal static string ForPeriod
        {
            get
            {
                return ResourceManager.GetString("ForPeriod", resourceCulture);
            }
        }
        internal static string Friday
        {
            get
            {
                return ResourceManager.GetString("Friday", resourceCulture);
            }
        }
        internal static string FromEmailAddress
        {
            get
            {
                return ResourceManager.GetString("FromEmailAddress", resourceCulture);
            }
        }
        internal static string FromLabel
        {
            get
            {
                return ResourceManager.GetString("FromLabel", resourceCulture);
            }
        }
        internal static string GatewayAllProtocol
        {
            get
            {
                return ResourceManager.GetString("GatewayAllProtocol", resourceCulture);
            }
        }
        internal static string GatewayAny
        {
            get
            {
                return ResourceManager.GetString("GatewayAny", resourceCulture);
            }
        }
        internal static string GatewayEndAddressSuffixNotValidFormat
        {
            get
            {
                return ResourceManager.GetString("GatewayEndAddressSuffixNotValidFormat", resourceCulture);
            }
        }
        internal static string GatewayFilterRangeSeparator
        {
            get
            {
                return ResourceManager.GetString("GatewayFilterRangeSeparator", resourceCulture);
            }
        }
        internal static string GatewayInspect
        {
            get
            {
                return ResourceManager.GetString("GatewayInspect", resourceCulture);
            }
        }
        internal static string GatewayIpAddressWrongFormat
        {
            get
            {
                return ResourceManager.GetString("GatewayIpAddressWrongFormat", resourceCulture);
            }
        }
        internal static string GatewayOverflowEndAddressRange
        {
            get
            {
                return ResourceManager.GetString("GatewayOverflowEndAddressRange", resourceCulture);
            }
        }
        internal static string GatewayOverflowPortFormat
        {
            get
            {
                return ResourceManager.GetString("GatewayOverflowPortFormat", resourceCulture);
            }
        }
        internal static string GatewayPolicyDescriptionFormat
        {
            get
            {
                return ResourceManager.GetString("GatewayPolicyDescriptionFormat", resourceCulture);
            }
        }
        internal static string GatewayStartAddressGreaterThanEndAddressFormat
        {
            get
            {
                return ResourceManager.GetString("GatewayStartAddressGreaterThanEndAddressFormat", resourceCulture);
            }
        }
        internal static string GatewayStartAddressNotTheSameFamilyAsEndAddress
        {
            get
            {
                return ResourceManager.GetString("GatewayStartAddressNotTheSameFamilyAsEndAddress", resourceCulture);
            }
        }
        internal static string GatewayStartPortGreaterThanEndPort
        {
            get
            {
                return ResourceManager.GetString("GatewayStartPortGreaterThanEndPort", resourceCulture);
            }
        }
        internal static string GatewayTcp
        {
            get
            {
                return ResourceManager.GetString("GatewayTcp", resourceCulture);
            }
        }
        internal static string GatewayTooManyAddressesFormat
        {
            get
            {
                return ResourceManager.GetString("GatewayTooManyAddressesFormat", resourceCulture);
            }
        }
        internal static string GatewayTooManyPortsFormat
        {
            get
            {
                return ResourceManager.GetString("GatewayTooManyPortsFormat", resourceCulture);
            }
        }
        internal static string GatewayUdp
        {
            get
            {
                return ResourceManager.GetString("GatewayUdp", resourceCulture);
            }
        }
        internal static string GatewayUnableToParsePortFormat
        {
            get
            {
                return ResourceManager.GetString("GatewayUnableToParsePortFormat", resourceCulture);
            }
        }
        internal static string GatewayUnknownAddressFamily
        {
            get
            {
                return ResourceManager.GetString("GatewayUnknownAddressFamily", resourceCulture);
            }
        }
        internal static string General
        {
            get
            {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        internal static string GeneralProductInfo
        {
            get
            {
                return ResourceManager.GetString("GeneralProductInfo", resourceCulture);
            }
        }
        internal static string GeneralProxySettingsToolTipText
        {
            get
            {
                return ResourceManager.GetString("GeneralProxySettingsToolTipText", resourceCulture);
            }
        }
        internal static string Generated
        {
            get
            {
                return ResourceManager.GetString("Generated", resourceCulture);
            }
        }
        internal static string GenericSiteStreams
        {
            get
            {
                return ResourceManager.GetString("GenericSiteStreams", resourceCulture);
            }
        }
        internal static string GenericSiteStreamsTooltipText
        {
            get
            {
                return ResourceManager.GetString("GenericSiteStreamsTooltipText", resourceCulture);
            }
        }
        internal static string GigaByte
        {
            get
            {
                return ResourceManager.GetString("GigaByte", resourceCulture);
            }
        }
        internal static string GigaBytesPerSecond
        {
            get
            {
                return ResourceManager.GetString("GigaBytesPerSecond", resourceCulture);
            }
        }
        internal static string GooglePlus
        {
            get
            {
                return ResourceManager.GetString("GooglePlus", resourceCulture);
            }
        }
        internal static string GoogleTalk
        {
            get
            {
                return ResourceManager.GetString("GoogleTalk", resourceCulture);
            }
        }
        internal static string GrantAccessTo
        {
            get
            {
                return ResourceManager.GetString("GrantAccessTo", resourceCulture);
            }
        }
        internal static string GrantTo
        {
            get
            {
                return ResourceManager.GetString("GrantTo", resourceCulture);
            }
        }
        internal static string Group
        {
            get
            {
                return ResourceManager.GetString("Group", resourceCulture);
            }
        }
        internal static string GroupByAction
        {
            get
            {
                return ResourceManager.GetString("GroupByAction", resourceCulture);
            }
        }
        internal static string GroupByPolicy
        {
            get
            {
                return ResourceManager.GetString("GroupByPolicy", resourceCulture);
            }
        }
        internal static string GroupByPolicyType
        {
            get
            {
                return ResourceManager.GetString("GroupByPolicyType", resourceCulture);
            }
        }
        internal static string Groups
        {
            get
            {
                return ResourceManager.GetString("Groups", resourceCulture);
            }
        }
        internal static string Help
        {
            get
            {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        internal static string HideAdvanceFiltering
        {
            get
            {
                return ResourceManager.GetString("HideAdvanceFiltering", resourceCulture);
            }
        }
        internal static string HideCustomContentTypes
        {
            get
            {
                return ResourceManager.GetString("HideCustomContentTypes", resourceCulture);
            }
        }
        internal static string History
        {
            get
            {
                return ResourceManager.GetString("History", resourceCulture);
            }
        }
        internal static string Hits
        {
            get
            {
                return ResourceManager.GetString("Hits", resourceCulture);
            }
        }
        internal static string HitsPanelConstraintRequireMessage
        {
            get
            {
                return ResourceManager.GetString("HitsPanelConstraintRequireMessage", resourceCulture);
            }
        }
        internal static string Host
        {
            get
            {
                return ResourceManager.GetString("Host", resourceCulture);
            }
        }
        internal static string Hour
        {
            get
            {
                return ResourceManager.GetString("Hour", resourceCulture);
            }
        }
        internal static string HourAbreviation
        {
            get
            {
                return ResourceManager.GetString("HourAbreviation", resourceCulture);
            }
        }
        internal static string Hourly
        {
            get
            {
                return ResourceManager.GetString("Hourly", resourceCulture);
            }
        }
        internal static string Hours
        {
            get
            {
                return ResourceManager.GetString("Hours", resourceCulture);
            }
        }
        internal static string HoursAbreviation
        {
            get
            {
                return ResourceManager.GetString("HoursAbreviation", resourceCulture);
            }
        }
        internal static string Https
        {
            get
            {
                return ResourceManager.GetString("Https", resourceCulture);
            }
        }
        internal static string HttpsGoogleRedirectErrorMessage
        {
            get
            {
                return ResourceManager.GetString("HttpsGoogleRedirectErrorMessage", resourceCulture);
            }
        }
        internal static string HTTPSProxyScanningSettings
        {
            get
            {
                return ResourceManager.GetString("HTTPSProxyScanningSettings", resourceCulture);
            }
        }
        internal static string HTTPSScaningNeedsCertificate
        {
            get
            {
                return ResourceManager.GetString("HTTPSScaningNeedsCertificate", resourceCulture);
            }
        }
        internal static string HTTPSScanning
        {
            get
            {
                return ResourceManager.GetString("HTTPSScanning", resourceCulture);
            }
        }
        internal static string HTTPSScanningNotConfiguredMessage
        {
            get
            {
                return ResourceManager.GetString("HTTPSScanningNotConfiguredMessage", resourceCulture);
            }
        }
        internal static string HTTPSScanningNotConfiguredName
        {
            get
            {
                return ResourceManager.GetString("HTTPSScanningNotConfiguredName", resourceCulture);
            }
        }
        internal static string HTTPSScanningNote
        {
            get
            {
                return ResourceManager.GetString("HTTPSScanningNote", resourceCulture);
            }
        }
        internal static string HttpsTooltipMessage
        {
            get
            {
                return ResourceManager.GetString("HttpsTooltipMessage", resourceCulture);
            }
        }
        internal static string HttpsWizardChecksExpired
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardChecksExpired", resourceCulture);
            }
        }
        internal static string HttpsWizardChecksExpiredMessage
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardChecksExpiredMessage", resourceCulture);
            }
        }
        internal static string HttpsWizardChecksMessage
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardChecksMessage", resourceCulture);
            }
        }
        internal static string HttpsWizardChecksNonValidated
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardChecksNonValidated", resourceCulture);
            }
        }
        internal static string HttpsWizardChecksNonValidatedMessage
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardChecksNonValidatedMessage", resourceCulture);
            }
        }
        internal static string HttpsWizardChecksNote1
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardChecksNote1", resourceCulture);
            }
        }
        internal static string HttpsWizardChecksNote2
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardChecksNote2", resourceCulture);
            }
        }
        internal static string HttpsWizardChecksRevocation
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardChecksRevocation", resourceCulture);
            }
        }
        internal static string HttpsWizardChecksRevocationMessage
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardChecksRevocationMessage", resourceCulture);
            }
        }
        internal static string HttpsWizardChecksRevocationNote
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardChecksRevocationNote", resourceCulture);
            }
        }
        internal static string HttpsWizardChecksTitle
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardChecksTitle", resourceCulture);
            }
        }
        internal static string HttpsWizardCreateMessage
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardCreateMessage", resourceCulture);
            }
        }
        internal static string HttpsWizardCreateNote
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardCreateNote", resourceCulture);
            }
        }
        internal static string HttpsWizardCreateTitle
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardCreateTitle", resourceCulture);
            }
        }
        internal static string HttpsWizardDecryptMessage
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardDecryptMessage", resourceCulture);
            }
        }
        internal static string HttpsWizardExportCer
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardExportCer", resourceCulture);
            }
        }
        internal static string HttpsWizardExportFinish
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardExportFinish", resourceCulture);
            }
        }
        internal static string HttpsWizardExportFormat
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardExportFormat", resourceCulture);
            }
        }
        internal static string HttpsWizardExportInformation
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardExportInformation", resourceCulture);
            }
        }
        internal static string HttpsWizardExportMessage
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardExportMessage", resourceCulture);
            }
        }
        internal static string HttpsWizardExportPfx
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardExportPfx", resourceCulture);
            }
        }
        internal static string HttpsWizardGuideMessage
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardGuideMessage", resourceCulture);
            }
        }
        internal static string HttpsWizardPageTitle
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardPageTitle", resourceCulture);
            }
        }
        internal static string HttpsWizardSelect
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardSelect", resourceCulture);
            }
        }
        internal static string HttpsWizardWarningLabel
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardWarningLabel", resourceCulture);
            }
        }
        internal static string HttpsWizardWarningMessage
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardWarningMessage", resourceCulture);
            }
        }
        internal static string HttpsWizardWarningTitle
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardWarningTitle", resourceCulture);
            }
        }
        internal static string HttpsWizardWelcomeMessage
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardWelcomeMessage", resourceCulture);
            }
        }
        internal static string HttpsWizardWelcomeNote
        {
            get
            {
                return ResourceManager.GetString("HttpsWizardWelcomeNote", resourceCulture);
            }
        }
        internal static string HybridCloudLicense
        {
            get
            {
                return ResourceManager.GetString("HybridCloudLicense", resourceCulture);
            }
        }
        internal static string IllegalCharacterInPath
        {
            get
            {
                return ResourceManager.GetString("IllegalCharacterInPath", resourceCulture);
            }
        }
        internal static string ImageAndVideoSearch
        {
            get
            {
                return ResourceManager.GetString("ImageAndVideoSearch", resourceCulture);
            }
        }
        internal static string IMControlTooltipText
        {
            get
            {
                return ResourceManager.GetString("IMControlTooltipText", resourceCulture);
            }
        }
        internal static string IMPolicyAdminMessage
        {
            get
            {
                return ResourceManager.GetString("IMPolicyAdminMessage", resourceCulture);
            }
        }
        internal static string IMPolicyBreacherMessage
        {
            get
            {
                return ResourceManager.GetString("IMPolicyBreacherMessage", resourceCulture);
            }
        }
        internal static string Import
        {
            get
            {
                return ResourceManager.GetString("Import", resourceCulture);
            }
        }
        internal static string ImportCertificate
        {
            get
            {
                return ResourceManager.GetString("ImportCertificate", resourceCulture);
            }
        }
        internal static string ImportFailed
        {
            get
            {
                return ResourceManager.GetString("ImportFailed", resourceCulture);
            }
        }
        internal static string Inactive
        {
            get
            {
                return ResourceManager.GetString("Inactive", resourceCulture);
            }
        }
        internal static string Include
        {
            get
            {
                return ResourceManager.GetString("Include", resourceCulture);
            }
        }
        internal static string IncludeSites
        {
            get
            {
                return ResourceManager.GetString("IncludeSites", resourceCulture);
            }
        }
        internal static string Infected
        {
            get
            {
                return ResourceManager.GetString("Infected", resourceCulture);
            }
        }
        internal static string InfectedFiles
        {
            get
            {
                return ResourceManager.GetString("InfectedFiles", resourceCulture);
            }
        }
        internal static string InfectedFilesDetected
        {
            get
            {
                return ResourceManager.GetString("InfectedFilesDetected", resourceCulture);
            }
        }
        internal static string InstantMessagingControls
        {
            get
            {
                return ResourceManager.GetString("InstantMessagingControls", resourceCulture);
            }
        }
        internal static string InstantMessengingPolicies
        {
            get
            {
                return ResourceManager.GetString("InstantMessengingPolicies", resourceCulture);
            }
        }
        internal static string InternetPolicies
        {
            get
            {
                return ResourceManager.GetString("InternetPolicies", resourceCulture);
            }
        }
        internal static string InternetPoliciesTooltipMessage
        {
            get
            {
                return ResourceManager.GetString("InternetPoliciesTooltipMessage", resourceCulture);
            }
        }
        internal static string InvalidDateRange
        {
            get
            {
                return ResourceManager.GetString("InvalidDateRange", resourceCulture);
            }
        }
        internal static string InvalidHostnameOrIP
        {
            get
            {
                return ResourceManager.GetString("InvalidHostnameOrIP", resourceCulture);
            }
        }
        internal static string InvalidKey
        {
            get
            {
                return ResourceManager.GetString("InvalidKey", resourceCulture);
            }
        }
        internal static string InvalidPolicyScheduleMessage
        {
            get
            {
                return ResourceManager.GetString("InvalidPolicyScheduleMessage", resourceCulture);
            }
        }
        internal static string InvalidRelaySettings
        {
            get
            {
                return ResourceManager.GetString("InvalidRelaySettings", resourceCulture);
            }
        }
        internal static string InvalidServerID
        {
            get
            {
                return ResourceManager.GetString("InvalidServerID", resourceCulture);
            }
        }
        internal static string IP
        {
            get
            {
                return ResourceManager.GetString("IP", resourceCulture);
            }
        }
        internal static string IPAddresses
        {
            get
            {
                return ResourceManager.GetString("IPAddresses", resourceCulture);
            }
        }
        internal static string IPs
        {
            get
            {
                return ResourceManager.GetString("IPs", resourceCulture);
            }
        }
        internal static string IPsTooltipText
        {
            get
            {
                return ResourceManager.GetString("IPsTooltipText", resourceCulture);
            }
        }
        internal static string IsAvailableForDownload
        {
            get
            {
                return ResourceManager.GetString("IsAvailableForDownload", resourceCulture);
            }
        }
        internal static string ITunes
        {
            get
            {
                return ResourceManager.GetString("ITunes", resourceCulture);
            }
        }
        internal static string JanuaryAbreviation
        {
            get
            {
                return ResourceManager.GetString("JanuaryAbreviation", resourceCulture);
            }
        }
        internal static string JqueryValidationMessageSetDigits
        {
            get
            {
                return ResourceManager.GetString("JqueryValidationMessageSetDigits", resourceCulture);
            }
        }
        internal static string JqueryValidationMessageSetRange
        {
            get
            {
                return ResourceManager.GetString("JqueryValidationMessageSetRange", resourceCulture);
            }
        }
        internal static string JqueryValidationMessageSetRequired
        {
            get
            {
                return ResourceManager.GetString("JqueryValidationMessageSetRequired", resourceCulture);
            }
        }
        internal static string JulyAbreviation
        {
            get
            {
                return ResourceManager.GetString("JulyAbreviation", resourceCulture);
            }
        }
        internal static string JuneAbreviation
        {
            get
            {
                return ResourceManager.GetString("JuneAbreviation", resourceCulture);
            }
        }
        internal static string KasperskyCorrupted
        {
            get
            {
                return ResourceManager.GetString("KasperskyCorrupted", resourceCulture);
            }
        }
        internal static string KasperskyDetails
        {
            get
            {
                return ResourceManager.GetString("KasperskyDetails", resourceCulture);
            }
        }
        internal static string KasperskyHidden
        {
            get
            {
                return ResourceManager.GetString("KasperskyHidden", resourceCulture);
            }
        }
        internal static string KiloByte
        {
            get
            {
                return ResourceManager.GetString("KiloByte", resourceCulture);
            }
        }
        internal static string KiloBytesPerSecond
        {
            get
            {
                return ResourceManager.GetString("KiloBytesPerSecond", resourceCulture);
            }
        }
        internal static string KnowledgeBaseArticle
        {
            get
            {
                return ResourceManager.GetString("KnowledgeBaseArticle", resourceCulture);
            }
        }
        internal static string LanguageTip
        {
            get
            {
                return ResourceManager.GetString("LanguageTip", resourceCulture);
            }
        }
        internal static string LastMonth
        {
            get
            {
                return ResourceManager.GetString("LastMonth", resourceCulture);
            }
        }
        internal static string LastRequest
        {
            get
            {
                return ResourceManager.GetString("LastRequest", resourceCulture);
            }
        }
        internal static string LastUpdated
        {
            get
            {
                return ResourceManager.GetString("LastUpdated", resourceCulture);
            }
        }
        internal static string LastWebRequest
        {
            get
            {
                return ResourceManager.GetString("LastWebRequest", resourceCulture);
            }
        }
        internal static string LastWeek
        {
            get
            {
                return ResourceManager.GetString("LastWeek", resourceCulture);
            }
        }
        internal static string LaunchWizard
        {
            get
            {
                return ResourceManager.GetString("LaunchWizard", resourceCulture);
            }
        }
        internal static string LicensedModule
        {
            get
            {
                return ResourceManager.GetString("LicensedModule", resourceCulture);
            }
        }
        internal static string LicensedSeats
        {
            get
            {
                return ResourceManager.GetString("LicensedSeats", resourceCulture);
            }
        }
        internal static string LicensedUsers
        {
            get
            {
                return ResourceManager.GetString("LicensedUsers", resourceCulture);
            }
        }
        internal static string LicenseKey
        {
            get
            {
                return ResourceManager.GetString("LicenseKey", resourceCulture);
            }
        }
        internal static string LicenseStatus
        {
            get
            {
                return ResourceManager.GetString("LicenseStatus", resourceCulture);
            }
        }
        internal static string Licensing
        {
            get
            {
                return ResourceManager.GetString("Licensing", resourceCulture);
            }
        }
        internal static string LicensingTooltipMessage
        {
            get
            {
                return ResourceManager.GetString("LicensingTooltipMessage", resourceCulture);
            }
        }
        internal static string LightDatabaseAlert
        {
            get
            {
                return ResourceManager.GetString("LightDatabaseAlert", resourceCulture);
            }
        }
        internal static string LimitBy
        {
            get
            {
                return ResourceManager.GetString("LimitBy", resourceCulture);
            }
        }
        internal static string Limited
        {
            get
            {
                return ResourceManager.GetString("Limited", resourceCulture);
            }
        }
        internal static string LimitedCategories
        {
            get
            {
                return ResourceManager.GetString("LimitedCategories", resourceCulture);
            }
        }
        internal static string LimitedPer
        {
            get
            {
                return ResourceManager.GetString("LimitedPer", resourceCulture);
            }
        }
        internal static string LimitExceeded
        {
            get
            {
                return ResourceManager.GetString("LimitExceeded", resourceCulture);
            }
        }
        internal static string Loading
        {
            get
            {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }
        internal static string LoggingDisabledWarning
        {
            get
            {
                return ResourceManager.GetString("LoggingDisabledWarning", resourceCulture);
            }
        }
        internal static string LoggingScreenTooltipText
        {
            get
            {
                return ResourceManager.GetString("LoggingScreenTooltipText", resourceCulture);
            }
        }
        internal static string LoggingStatusLabel
        {
            get
            {
                return ResourceManager.GetString("LoggingStatusLabel", resourceCulture);
            }
        }
        internal static string LookupWebsite
        {
            get
            {
                return ResourceManager.GetString("LookupWebsite", resourceCulture);
            }
        }
        internal static string MailSettingsVerifyFailed
        {
            get
            {
                return ResourceManager.GetString("MailSettingsVerifyFailed", resourceCulture);
            }
        }
        internal static string Malicious
        {
            get
            {
                return ResourceManager.GetString("Malicious", resourceCulture);
            }
        }
        internal static string MaliciousSites
        {
            get
            {
                return ResourceManager.GetString("MaliciousSites", resourceCulture);
            }
        }
        internal static string MaliciousWebsitesBlocked
        {
            get
            {
                return ResourceManager.GetString("MaliciousWebsitesBlocked", resourceCulture);
            }
        }
        internal static string MarchAbreviation
        {
            get
            {
                return ResourceManager.GetString("MarchAbreviation", resourceCulture);
            }
        }
        internal static string MayAbreviation
        {
            get
            {
                return ResourceManager.GetString("MayAbreviation", resourceCulture);
            }
        }
        internal static string MegaByte
        {
            get
            {
                return ResourceManager.GetString("MegaByte", resourceCulture);
            }
        }
        internal static string MegaBytesPerSecond
        {
            get
            {
                return ResourceManager.GetString("MegaBytesPerSecond", resourceCulture);
            }
        }
        internal static string MessageToAdministrators
        {
            get
            {
                return ResourceManager.GetString("MessageToAdministrators", resourceCulture);
            }
        }
        internal static string MessageToPolicyBreacher
        {
            get
            {
                return ResourceManager.GetString("MessageToPolicyBreacher", resourceCulture);
            }
        }
        internal static string MessageToUserLabel
        {
            get
            {
                return ResourceManager.GetString("MessageToUserLabel", resourceCulture);
            }
        }
        internal static string MinuteAbreviation
        {
            get
            {
                return ResourceManager.GetString("MinuteAbreviation", resourceCulture);
            }
        }
        internal static string Minutes
        {
            get
            {
                return ResourceManager.GetString("Minutes", resourceCulture);
            }
        }
        internal static string MinutesAbreviation
        {
            get
            {
                return ResourceManager.GetString("MinutesAbreviation", resourceCulture);
            }
        }
        internal static string Monday
        {
            get
            {
                return ResourceManager.GetString("Monday", resourceCulture);
            }
        }
        internal static string MonitorAlertsWarnings
        {
            get
            {
                return ResourceManager.GetString("MonitorAlertsWarnings", resourceCulture);
            }
        }
        internal static string MonitorAlertThresholdHint
        {
            get
            {
                return ResourceManager.GetString("MonitorAlertThresholdHint", resourceCulture);
            }
        }
        internal static string MonitorAlertTimeHint
        {
            get
            {
                return ResourceManager.GetString("MonitorAlertTimeHint", resourceCulture);
            }
        }
        internal static string MonitorAlertTriggerHint
        {
            get
            {
                return ResourceManager.GetString("MonitorAlertTriggerHint", resourceCulture);
            }
        }
        internal static string MonitoringAlerts
        {
            get
            {
                return ResourceManager.GetString("MonitoringAlerts", resourceCulture);
            }
        }
        internal static string MonitorStatus
        {
            get
            {
                return ResourceManager.GetString("MonitorStatus", resourceCulture);
            }
        }
        internal static string Month
        {
            get
            {
                return ResourceManager.GetString("Month", resourceCulture);
            }
        }
        internal static string Monthly
        {
            get
            {
                return ResourceManager.GetString("Monthly", resourceCulture);
            }
        }
        internal static string MonthMessage
        {
            get
            {
                return ResourceManager.GetString("MonthMessage", resourceCulture);
            }
        }
        internal static string msexcel
        {
            get
            {
                return ResourceManager.GetString("msexcel", resourceCulture);
            }
        }
        internal static string NA
        {
            get
            {
                return ResourceManager.GetString("NA", resourceCulture);
            }
        }
        internal static string NagwareAboutToExpireText
        {
            get
            {
                return ResourceManager.GetString("NagwareAboutToExpireText", resourceCulture);
            }
        }
        internal static string NagwareBuyNowText
        {
            get
            {
                return ResourceManager.GetString("NagwareBuyNowText", resourceCulture);
            }
        }
        internal static string NagwareBuyOrRenewText
        {
            get
            {
                return ResourceManager.GetString("NagwareBuyOrRenewText", resourceCulture);
            }
        }
        internal static string NagwareContactResellerBuyText
        {
            get
            {
                return ResourceManager.GetString("NagwareContactResellerBuyText", resourceCulture);
            }
        }
        internal static string NagwareDifferentVersionKey
        {
            get
            {
                return ResourceManager.GetString("NagwareDifferentVersionKey", resourceCulture);
            }
        }
        internal static string NagwareEnterKey
        {
            get
            {
                return ResourceManager.GetString("NagwareEnterKey", resourceCulture);
            }
        }
        internal static string NagwareEvaluationExpiredMessage
        {
            get
            {
                return ResourceManager.GetString("NagwareEvaluationExpiredMessage", resourceCulture);
            }
        }
        internal static string NagwareEvaluationExpiredText
        {
            get
            {
                return ResourceManager.GetString("NagwareEvaluationExpiredText", resourceCulture);
            }
        }
        internal static string NagwareEvaluationWillExpireText
        {
            get
            {
                return ResourceManager.GetString("NagwareEvaluationWillExpireText", resourceCulture);
            }
        }
        internal static string NagwareGetCorrectKey
        {
            get
            {
                return ResourceManager.GetString("NagwareGetCorrectKey", resourceCulture);
            }
        }
        internal static string NagwareGetUpdatedKey
        {
            get
            {
                return ResourceManager.GetString("NagwareGetUpdatedKey", resourceCulture);
            }
        }
        internal static string NagwareIncorrectLicense
        {
            get
            {
                return ResourceManager.GetString("NagwareIncorrectLicense", resourceCulture);
            }
        }
        internal static string NagwareLicenseBuyContactReseller
        {
            get
            {
                return ResourceManager.GetString("NagwareLicenseBuyContactReseller", resourceCulture);
            }
        }
        internal static string NagwareLicenseContactResellerText
        {
            get
            {
                return ResourceManager.GetString("NagwareLicenseContactResellerText", resourceCulture);
            }
        }
        internal static string NagwareLicenseEvaluationFirst
        {
            get
            {
                return ResourceManager.GetString("NagwareLicenseEvaluationFirst", resourceCulture);
            }
        }
        internal static string NagwareLicenseEvaluationMessage
        {
            get
            {
                return ResourceManager.GetString("NagwareLicenseEvaluationMessage", resourceCulture);
            }
        }
        internal static string NagwareLicenseEvaluationSecond
        {
            get
            {
                return ResourceManager.GetString("NagwareLicenseEvaluationSecond", resourceCulture);
            }
        }
        internal static string NagwareLicenseExpired
        {
            get
            {
                return ResourceManager.GetString("NagwareLicenseExpired", resourceCulture);
            }
        }
        internal static string NagwareLicenseKeyRequired
        {
            get
            {
                return ResourceManager.GetString("NagwareLicenseKeyRequired", resourceCulture);
            }
        }
        internal static string NagwareLicensePeriodExpiresText
        {
            get
            {
                return ResourceManager.GetString("NagwareLicensePeriodExpiresText", resourceCulture);
            }
        }
        internal static string NagwareMaintenanceExpiredMessage
        {
            get
            {
                return ResourceManager.GetString("NagwareMaintenanceExpiredMessage", resourceCulture);
            }
        }
        internal static string NagwarePreviousVersionKey
        {
            get
            {
                return ResourceManager.GetString("NagwarePreviousVersionKey", resourceCulture);
            }
        }
        internal static string NagwareRegisterFreeTrial
        {
            get
            {
                return ResourceManager.GetString("NagwareRegisterFreeTrial", resourceCulture);
            }
        }
        internal static string NagwareRenewLicense
        {
            get
            {
                return ResourceManager.GetString("NagwareRenewLicense", resourceCulture);
            }
        }
        internal static string NagwareRenewLicenseText
        {
            get
            {
                return ResourceManager.GetString("NagwareRenewLicenseText", resourceCulture);
            }
        }
        internal static string NagwareSubscriptionKeyRequired
        {
            get
            {
                return ResourceManager.GetString("NagwareSubscriptionKeyRequired", resourceCulture);
            }
        }
        internal static string NagwareWrongLicenseText
        {
            get
            {
                return ResourceManager.GetString("NagwareWrongLicenseText", resourceCulture);
            }
        }
        internal static string Name
        {
            get
            {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        internal static string NameCannotBeLongerThan
        {
            get
            {
                return ResourceManager.GetString("NameCannotBeLongerThan", resourceCulture);
            }
        }
        internal static string Never
        {
            get
            {
                return ResourceManager.GetString("Never", resourceCulture);
            }
        }
        internal static string NeverUpdated
        {
            get
            {
                return ResourceManager.GetString("NeverUpdated", resourceCulture);
            }
        }
        internal static string NewAlert
        {
            get
            {
                return ResourceManager.GetString("NewAlert", resourceCulture);
            }
        }
        internal static string NewContentType
        {
            get
            {
                return ResourceManager.GetString("NewContentType", resourceCulture);
            }
        }
        internal static string NewPolicy
        {
            get
            {
                return ResourceManager.GetString("NewPolicy", resourceCulture);
            }
        }
        internal static string Next
        {
            get
            {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }
        internal static string No
        {
            get
            {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        internal static string NoAllowedEntries
        {
            get
            {
                return ResourceManager.GetString("NoAllowedEntries", resourceCulture);
            }
        }
        internal static string NoBlockedEntries
        {
            get
            {
                return ResourceManager.GetString("NoBlockedEntries", resourceCulture);
            }
        }
        internal static string Nobody
        {
            get
            {
                return ResourceManager.GetString("Nobody", resourceCulture);
            }
        }
        internal static string NoBrowsingDetectedAlertMessage
        {
            get
            {
                return ResourceManager.GetString("NoBrowsingDetectedAlertMessage", resourceCulture);
            }
        }
        internal static string NoBrowsingDetectedAlertName
        {
            get
            {
                return ResourceManager.GetString("NoBrowsingDetectedAlertName", resourceCulture);
            }
        }
        internal static string NoDataView
        {
            get
            {
                return ResourceManager.GetString("NoDataView", resourceCulture);
            }
        }
        internal static string NoDescriptionAvailable
        {
            get
            {
                return ResourceManager.GetString("NoDescriptionAvailable", resourceCulture);
            }
        }
        internal static string NoEventLogMessage
        {
            get
            {
                return ResourceManager.GetString("NoEventLogMessage", resourceCulture);
            }
        }
        internal static string NoException
        {
            get
            {
                return ResourceManager.GetString("NoException", resourceCulture);
            }
        }
        internal static string None
        {
            get
            {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        internal static string NoPastDateMessage
        {
            get
            {
                return ResourceManager.GetString("NoPastDateMessage", resourceCulture);
            }
        }
        internal static string NoRecords
        {
            get
            {
                return ResourceManager.GetString("NoRecords", resourceCulture);
            }
        }
        internal static string NoTemporaryAllowedEntries
        {
            get
            {
                return ResourceManager.GetString("NoTemporaryAllowedEntries", resourceCulture);
            }
        }
        internal static string NotificationMessageToLong
        {
            get
            {
                return ResourceManager.GetString("NotificationMessageToLong", resourceCulture);
            }
        }
        internal static string NotificationNotExists
        {
            get
            {
                return ResourceManager.GetString("NotificationNotExists", resourceCulture);
            }
        }
        internal static string Notifications
        {
            get
            {
                return ResourceManager.GetString("Notifications", resourceCulture);
            }
        }
        internal static string NotificationsSettingsConfig
        {
            get
            {
                return ResourceManager.GetString("NotificationsSettingsConfig", resourceCulture);
            }
        }
        internal static string NotificationsVerifyMailSettings
        {
            get
            {
                return ResourceManager.GetString("NotificationsVerifyMailSettings", resourceCulture);
            }
        }
        internal static string NotificationsVerifyMailSettingsFailure
        {
            get
            {
                return ResourceManager.GetString("NotificationsVerifyMailSettingsFailure", resourceCulture);
            }
        }
        internal static string NotificationsVerifyMailSettingsMailBody
        {
            get
            {
                return ResourceManager.GetString("NotificationsVerifyMailSettingsMailBody", resourceCulture);
            }
        }
        internal static string NotificationsVerifyMailSettingsMailSubject
        {
            get
            {
                return ResourceManager.GetString("NotificationsVerifyMailSettingsMailSubject", resourceCulture);
            }
        }
        internal static string NotificationsVerifyMailSettingsSuccess
        {
            get
            {
                return ResourceManager.GetString("NotificationsVerifyMailSettingsSuccess", resourceCulture);
            }
        }
        internal static string NotifyAdministrators
        {
            get
            {
                return ResourceManager.GetString("NotifyAdministrators", resourceCulture);
            }
        }
        internal static string NotifyAdminMessage
        {
            get
            {
                return ResourceManager.GetString("NotifyAdminMessage", resourceCulture);
            }
        }
        internal static string NotifyAdminMessageAllow
        {
            get
            {
                return ResourceManager.GetString("NotifyAdminMessageAllow", resourceCulture);
            }
        }
        internal static string NotifyAdminMessageBlock
        {
            get
            {
                return ResourceManager.GetString("NotifyAdminMessageBlock", resourceCulture);
            }
        }
        internal static string NotifyAdminMessageWarn
        {
            get
            {
                return ResourceManager.GetString("NotifyAdminMessageWarn", resourceCulture);
            }
        }
        internal static string NotifyBreacher
        {
            get
            {
                return ResourceManager.GetString("NotifyBreacher", resourceCulture);
            }
        }
        internal static string NotifyLabel
        {
            get
            {
                return ResourceManager.GetString("NotifyLabel", resourceCulture);
            }
        }
        internal static string NotifyUser
        {
            get
            {
                return ResourceManager.GetString("NotifyUser", resourceCulture);
            }
        }
        internal static string NotifyUserMessage
        {
            get
            {
                return ResourceManager.GetString("NotifyUserMessage", resourceCulture);
            }
        }
        internal static string NotifyUserMessageAllow
        {
            get
            {
                return ResourceManager.GetString("NotifyUserMessageAllow", resourceCulture);
            }
        }
        internal static string NotifyUserMessageBlock
        {
            get
            {
                return ResourceManager.GetString("NotifyUserMessageBlock", resourceCulture);
            }
        }
        internal static string NotifyUserMessageWarn
        {
            get
            {
                return ResourceManager.GetString("NotifyUserMessageWarn", resourceCulture);
            }
        }
        internal static string NotifyUserNote
        {
            get
            {
                return ResourceManager.GetString("NotifyUserNote", resourceCulture);
            }
        }
        internal static string NoUsersExcluded
        {
            get
            {
                return ResourceManager.GetString("NoUsersExcluded", resourceCulture);
            }
        }
        internal static string NovemberAbreviation
        {
            get
            {
                return ResourceManager.GetString("NovemberAbreviation", resourceCulture);
            }
        }
        internal static string Now
        {
            get
            {
                return ResourceManager.GetString("Now", resourceCulture);
            }
        }
        internal static string OctoberAbreviation
        {
            get
            {
                return ResourceManager.GetString("OctoberAbreviation", resourceCulture);
            }
        }
        internal static string OF
        {
            get
            {
                return ResourceManager.GetString("OF", resourceCulture);
            }
        }
        internal static string OK
        {
            get
            {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        internal static string Once
        {
            get
            {
                return ResourceManager.GetString("Once", resourceCulture);
            }
        }
        internal static string OneUserNeeded
        {
            get
            {
                return ResourceManager.GetString("OneUserNeeded", resourceCulture);
            }
        }
        internal static string OnlineLookup
        {
            get
            {
                return ResourceManager.GetString("OnlineLookup", resourceCulture);
            }
        }
        internal static string OnlinePortals
        {
            get
            {
                return ResourceManager.GetString("OnlinePortals", resourceCulture);
            }
        }
        internal static string OnlinePortalsKnowledgebaseTooltip
        {
            get
            {
                return ResourceManager.GetString("OnlinePortalsKnowledgebaseTooltip", resourceCulture);
            }
        }
        internal static string Options
        {
            get
            {
                return ResourceManager.GetString("Options", resourceCulture);
            }
        }
        internal static string OptionsAnonymizationInvalidPassword
        {
            get
            {
                return ResourceManager.GetString("OptionsAnonymizationInvalidPassword", resourceCulture);
            }
        }
        internal static string OptionsAnonymizationPerson1
        {
            get
            {
                return ResourceManager.GetString("OptionsAnonymizationPerson1", resourceCulture);
            }
        }
        internal static string OptionsAnonymizationPerson2
        {
            get
            {
                return ResourceManager.GetString("OptionsAnonymizationPerson2", resourceCulture);
            }
        }
        internal static string OptionsAnonymize
        {
            get
            {
                return ResourceManager.GetString("OptionsAnonymize", resourceCulture);
            }
        }
        internal static string OptionsAnonymizeMessage
        {
            get
            {
                return ResourceManager.GetString("OptionsAnonymizeMessage", resourceCulture);
            }
        }
        internal static string OptionsConfirmNotMatchPassword
        {
            get
            {
                return ResourceManager.GetString("OptionsConfirmNotMatchPassword", resourceCulture);
            }
        }
        internal static string OptionsDataRetentionDays
        {
            get
            {
                return ResourceManager.GetString("OptionsDataRetentionDays", resourceCulture);
            }
        }
        internal static string OptionsDetailedRetentionValue
        {
            get
            {
                return ResourceManager.GetString("OptionsDetailedRetentionValue", resourceCulture);
            }
        }
        internal static string OptionsFilesCachedFor
        {
            get
            {
                return ResourceManager.GetString("OptionsFilesCachedFor", resourceCulture);
            }
        }
        internal static string OptionsGeneral
        {
            get
            {
                return ResourceManager.GetString("OptionsGeneral", resourceCulture);
            }
        }
        internal static string OptionsLanguage
        {
            get
            {
                return ResourceManager.GetString("OptionsLanguage", resourceCulture);
            }
        }
        internal static string OptionsLanguageArabic
        {
            get
            {
                return ResourceManager.GetString("OptionsLanguageArabic", resourceCulture);
            }
        }
        internal static string OptionsLanguageCzech
        {
            get
            {
                return ResourceManager.GetString("OptionsLanguageCzech", resourceCulture);
            }
        }
        internal static string OptionsLanguageDutch
        {
            get
            {
                return ResourceManager.GetString("OptionsLanguageDutch", resourceCulture);
            }
        }
        internal static string OptionsLanguageEnglish
        {
            get
            {
                return ResourceManager.GetString("OptionsLanguageEnglish", resourceCulture);
            }
        }
        internal static string OptionsLanguageFrench
        {
            get
            {
                return ResourceManager.GetString("OptionsLanguageFrench", resourceCulture);
            }
        }
        internal static string OptionsLanguageGerman
        {
            get
            {
                return ResourceManager.GetString("OptionsLanguageGerman", resourceCulture);
            }
        }
        internal static string OptionsLanguageItalian
        {
            get
            {
                return ResourceManager.GetString("OptionsLanguageItalian", resourceCulture);
            }
        }
        internal static string OptionsLanguagePolish
        {
            get
            {
                return ResourceManager.GetString("OptionsLanguagePolish", resourceCulture);
            }
        }
        internal static string OptionsLanguagePortugese
        {
            get
            {
                return ResourceManager.GetString("OptionsLanguagePortugese", resourceCulture);
            }
        }
        internal static string OptionsLanguageRussian
        {
            get
            {
                return ResourceManager.GetString("OptionsLanguageRussian", resourceCulture);
            }
        }
        internal static string OptionsLanguageSimplifiedChinese
        {
            get
            {
                return ResourceManager.GetString("OptionsLanguageSimplifiedChinese", resourceCulture);
            }
        }
        internal static string OptionsLanguageSpanish
        {
            get
            {
                return ResourceManager.GetString("OptionsLanguageSpanish", resourceCulture);
            }
        }
        internal static string OptionsLanguageTraditionalChinese
        {
            get
            {
                return ResourceManager.GetString("OptionsLanguageTraditionalChinese", resourceCulture);
            }
        }
        internal static string OptionsLanguageTurkish
        {
            get
            {
                return ResourceManager.GetString("OptionsLanguageTurkish", resourceCulture);
            }
        }
        internal static string OptionsPasswordRequired
        {
            get
            {
                return ResourceManager.GetString("OptionsPasswordRequired", resourceCulture);
            }
        }
        internal static string OptionsTemporaryWhitelistHours
        {
            get
            {
                return ResourceManager.GetString("OptionsTemporaryWhitelistHours", resourceCulture);
            }
        }
        internal static string OptionsTemporaryWhitelistHoursNotANumber
        {
            get
            {
                return ResourceManager.GetString("OptionsTemporaryWhitelistHoursNotANumber", resourceCulture);
            }
        }
        internal static string Others
        {
            get
            {
                return ResourceManager.GetString("Others", resourceCulture);
            }
        }
        internal static string OutdatedAgentsAlertMessage
        {
            get
            {
                return ResourceManager.GetString("OutdatedAgentsAlertMessage", resourceCulture);
            }
        }
        internal static string OutdatedAgentsAlertName
        {
            get
            {
                return ResourceManager.GetString("OutdatedAgentsAlertName", resourceCulture);
            }
        }
        internal static string OutdatedRelay
        {
            get
            {
                return ResourceManager.GetString("OutdatedRelay", resourceCulture);
            }
        }
        internal static string OutdatedTooltip
        {
            get
            {
                return ResourceManager.GetString("OutdatedTooltip", resourceCulture);
            }
        }
        internal static string OverallPosition
        {
            get
            {
                return ResourceManager.GetString("OverallPosition", resourceCulture);
            }
        }
        internal static string OverrideRules
        {
            get
            {
                return ResourceManager.GetString("OverrideRules", resourceCulture);
            }
        }
        internal static string OverrideRulesDescription
        {
            get
            {
                return ResourceManager.GetString("OverrideRulesDescription", resourceCulture);
            }
        }
        internal static string Overview
        {
            get
            {
                return ResourceManager.GetString("Overview", resourceCulture);
            }
        }
        internal static string OverviewReports
        {
            get
            {
                return ResourceManager.GetString("OverviewReports", resourceCulture);
            }
        }
        internal static string Page
        {
            get
            {
                return ResourceManager.GetString("Page", resourceCulture);
            }
        }
        internal static string PanelRequireMessage
        {
            get
            {
                return ResourceManager.GetString("PanelRequireMessage", resourceCulture);
            }
        }
        internal static string PassThroughActionRequirementMessage
        {
            get
            {
                return ResourceManager.GetString("PassThroughActionRequirementMessage", resourceCulture);
            }
        }
        internal static string Password
        {
            get
            {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        internal static string PastDateWarning
        {
            get
            {
                return ResourceManager.GetString("PastDateWarning", resourceCulture);
            }
        }
        internal static string Path
        {
            get
            {
                return ResourceManager.GetString("Path", resourceCulture);
            }
        }
        internal static string pdf
        {
            get
            {
                return ResourceManager.GetString("pdf", resourceCulture);
            }
        }
        internal static string PeakDay
        {
            get
            {
                return ResourceManager.GetString("PeakDay", resourceCulture);
            }
        }
        internal static string PerformAction
        {
            get
            {
                return ResourceManager.GetString("PerformAction", resourceCulture);
            }
        }
        internal static string PerUser
        {
            get
            {
                return ResourceManager.GetString("PerUser", resourceCulture);
            }
        }
        internal static string PFXdescription
        {
            get
            {
                return ResourceManager.GetString("PFXdescription", resourceCulture);
            }
        }
        internal static string Phishing
        {
            get
            {
                return ResourceManager.GetString("Phishing", resourceCulture);
            }
        }
        internal static string PhishingSites
        {
            get
            {
                return ResourceManager.GetString("PhishingSites", resourceCulture);
            }
        }
        internal static string PhishingWebsitesBlocked
        {
            get
            {
                return ResourceManager.GetString("PhishingWebsitesBlocked", resourceCulture);
            }
        }
        internal static string PleaseSupplyACertificateName
        {
            get
            {
                return ResourceManager.GetString("PleaseSupplyACertificateName", resourceCulture);
            }
        }
        internal static string Policies
        {
            get
            {
                return ResourceManager.GetString("Policies", resourceCulture);
            }
        }
        internal static string PoliciesBreached
        {
            get
            {
                return ResourceManager.GetString("PoliciesBreached", resourceCulture);
            }
        }
        internal static string PoliciesPercentage
        {
            get
            {
                return ResourceManager.GetString("PoliciesPercentage", resourceCulture);
            }
        }
        internal static string PoliciesTooltipMessage
        {
            get
            {
                return ResourceManager.GetString("PoliciesTooltipMessage", resourceCulture);
            }
        }
        internal static string Policy
        {
            get
            {
                return ResourceManager.GetString("Policy", resourceCulture);
            }
        }
        internal static string PolicyCloneFor
        {
            get
            {
                return ResourceManager.GetString("PolicyCloneFor", resourceCulture);
            }
        }
        internal static string PolicyDescriptionGroup
        {
            get
            {
                return ResourceManager.GetString("PolicyDescriptionGroup", resourceCulture);
            }
        }
        internal static string PolicyDescriptionGroups
        {
            get
            {
                return ResourceManager.GetString("PolicyDescriptionGroups", resourceCulture);
            }
        }
        internal static string PolicyDescriptionIp
        {
            get
            {
                return ResourceManager.GetString("PolicyDescriptionIp", resourceCulture);
            }
        }
        internal static string PolicyDescriptionIps
        {
            get
            {
                return ResourceManager.GetString("PolicyDescriptionIps", resourceCulture);
            }
        }
        internal static string PolicyDescriptionUser
        {
            get
            {
                return ResourceManager.GetString("PolicyDescriptionUser", resourceCulture);
            }
        }
        internal static string PolicyDescriptionUsers
        {
            get
            {
                return ResourceManager.GetString("PolicyDescriptionUsers", resourceCulture);
            }
        }
        internal static string PolicyIncompatible
        {
            get
            {
                return ResourceManager.GetString("PolicyIncompatible", resourceCulture);
            }
        }
        internal static string PolicyName
        {
            get
            {
                return ResourceManager.GetString("PolicyName", resourceCulture);
            }
        }
        internal static string PolicyType
        {
            get
            {
                return ResourceManager.GetString("PolicyType", resourceCulture);
            }
        }
        internal static string PolicyTypes
        {
            get
            {
                return ResourceManager.GetString("PolicyTypes", resourceCulture);
            }
        }
        internal static string PortValidationMessage
        {
            get
            {
                return ResourceManager.GetString("PortValidationMessage", resourceCulture);
            }
        }
        internal static string PostInstallStepDescription
        {
            get
            {
                return ResourceManager.GetString("PostInstallStepDescription", resourceCulture);
            }
        }
        internal static string Previous
        {
            get
            {
                return ResourceManager.GetString("Previous", resourceCulture);
            }
        }
        internal static string Priority
        {
            get
            {
                return ResourceManager.GetString("Priority", resourceCulture);
            }
        }
        internal static string ProductStatus
        {
            get
            {
                return ResourceManager.GetString("ProductStatus", resourceCulture);
            }
        }
        internal static string ProductStatusWebFiltering
        {
            get
            {
                return ResourceManager.GetString("ProductStatusWebFiltering", resourceCulture);
            }
        }
        internal static string ProductStatusWebSecurity
        {
            get
            {
                return ResourceManager.GetString("ProductStatusWebSecurity", resourceCulture);
            }
        }
        internal static string ProductVersion
        {
            get
            {
                return ResourceManager.GetString("ProductVersion", resourceCulture);
            }
        }
        internal static string ProgressWindow
        {
            get
            {
                return ResourceManager.GetString("ProgressWindow", resourceCulture);
            }
        }
        internal static string ProjectedDownload
        {
            get
            {
                return ResourceManager.GetString("ProjectedDownload", resourceCulture);
            }
        }
        internal static string ProjectedHits
        {
            get
            {
                return ResourceManager.GetString("ProjectedHits", resourceCulture);
            }
        }
        internal static string ProjectedUpload
        {
            get
            {
                return ResourceManager.GetString("ProjectedUpload", resourceCulture);
            }
        }
        internal static string ProjectedWebRequests
        {
            get
            {
                return ResourceManager.GetString("ProjectedWebRequests", resourceCulture);
            }
        }
        internal static string ProxyArray
        {
            get
            {
                return ResourceManager.GetString("ProxyArray", resourceCulture);
            }
        }
        internal static string ProxyArrayPrompt
        {
            get
            {
                return ResourceManager.GetString("ProxyArrayPrompt", resourceCulture);
            }
        }
        internal static string ProxyArrayPromptExample
        {
            get
            {
                return ResourceManager.GetString("ProxyArrayPromptExample", resourceCulture);
            }
        }
        internal static string ProxyAuthenticationToolTipText
        {
            get
            {
                return ResourceManager.GetString("ProxyAuthenticationToolTipText", resourceCulture);
            }
        }
        internal static string ProxyAutheticationDisabledMessage
        {
            get
            {
                return ResourceManager.GetString("ProxyAutheticationDisabledMessage", resourceCulture);
            }
        }
        internal static string ProxyAutheticationDisabledName
        {
            get
            {
                return ResourceManager.GetString("ProxyAutheticationDisabledName", resourceCulture);
            }
        }
        internal static string ProxyChainingOK
        {
            get
            {
                return ResourceManager.GetString("ProxyChainingOK", resourceCulture);
            }
        }
        internal static string ProxyChainingTestFailed
        {
            get
            {
                return ResourceManager.GetString("ProxyChainingTestFailed", resourceCulture);
            }
        }
        internal static string ProxyChainingToolTipText
        {
            get
            {
                return ResourceManager.GetString("ProxyChainingToolTipText", resourceCulture);
            }
        }
        internal static string ProxyScanning
        {
            get
            {
                return ResourceManager.GetString("ProxyScanning", resourceCulture);
            }
        }
        internal static string ProxySettingProxyServer
        {
            get
            {
                return ResourceManager.GetString("ProxySettingProxyServer", resourceCulture);
            }
        }
        internal static string ProxySettings
        {
            get
            {
                return ResourceManager.GetString("ProxySettings", resourceCulture);
            }
        }
        internal static string ProxySettingsAlternativeCredentials
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsAlternativeCredentials", resourceCulture);
            }
        }
        internal static string ProxySettingsAuthenticationMessage
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsAuthenticationMessage", resourceCulture);
            }
        }
        internal static string ProxySettingsBasicAuthentication
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsBasicAuthentication", resourceCulture);
            }
        }
        internal static string ProxySettingsChainedProxy
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsChainedProxy", resourceCulture);
            }
        }
        internal static string ProxySettingsChainedProxyMessage
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsChainedProxyMessage", resourceCulture);
            }
        }
        internal static string ProxySettingsCurrentCredentials
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsCurrentCredentials", resourceCulture);
            }
        }
        internal static string ProxySettingsGeneral
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsGeneral", resourceCulture);
            }
        }
        internal static string ProxySettingsIntegratedAuthentication
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsIntegratedAuthentication", resourceCulture);
            }
        }
        internal static string ProxySettingsListenOnAll
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsListenOnAll", resourceCulture);
            }
        }
        internal static string ProxySettingsListenOnAllMessage
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsListenOnAllMessage", resourceCulture);
            }
        }
        internal static string ProxySettingsPort
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsPort", resourceCulture);
            }
        }
        internal static string ProxySettingsProxyAuthentication
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsProxyAuthentication", resourceCulture);
            }
        }
        internal static string ProxySettingsProxyServerMessage
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsProxyServerMessage", resourceCulture);
            }
        }
        internal static string ProxySettingsUseHostNameInWpad
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsUseHostNameInWpad", resourceCulture);
            }
        }
        internal static string ProxySettingsUseIpInWpad
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsUseIpInWpad", resourceCulture);
            }
        }
        internal static string ProxySettingsUseWpad
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsUseWpad", resourceCulture);
            }
        }
        internal static string ProxySettingsUseWpadMessage
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsUseWpadMessage", resourceCulture);
            }
        }
        internal static string ProxySettingsUseWpadWarning
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsUseWpadWarning", resourceCulture);
            }
        }
        internal static string ProxySettingsWpadDhcpAddresses
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsWpadDhcpAddresses", resourceCulture);
            }
        }
        internal static string ProxySettingsWpadDnsAddresses
        {
            get
            {
                return ResourceManager.GetString("ProxySettingsWpadDnsAddresses", resourceCulture);
            }
        }
        internal static string Quarantine
        {
            get
            {
                return ResourceManager.GetString("Quarantine", resourceCulture);
            }
        }
        internal static string Quarantined
        {
            get
            {
                return ResourceManager.GetString("Quarantined", resourceCulture);
            }
        }
        internal static string QueryOnlineDatabaseWhenNotResolvedLocally
        {
            get
            {
                return ResourceManager.GetString("QueryOnlineDatabaseWhenNotResolvedLocally", resourceCulture);
            }
        }
        internal static string QuickTime
        {
            get
            {
                return ResourceManager.GetString("QuickTime", resourceCulture);
            }
        }
        internal static string Quotas
        {
            get
            {
                return ResourceManager.GetString("Quotas", resourceCulture);
            }
        }
        internal static string RealtimeMonitorStatistics
        {
            get
            {
                return ResourceManager.GetString("RealtimeMonitorStatistics", resourceCulture);
            }
        }
        internal static string RealTimeTraffic
        {
            get
            {
                return ResourceManager.GetString("RealTimeTraffic", resourceCulture);
            }
        }
        internal static string RefreshNow
        {
            get
            {
                return ResourceManager.GetString("RefreshNow", resourceCulture);
            }
        }
        internal static string Remaining
        {
            get
            {
                return ResourceManager.GetString("Remaining", resourceCulture);
            }
        }
        internal static string RemoteAccessControl
        {
            get
            {
                return ResourceManager.GetString("RemoteAccessControl", resourceCulture);
            }
        }
        internal static string RemoteDevices
        {
            get
            {
                return ResourceManager.GetString("RemoteDevices", resourceCulture);
            }
        }
        internal static string RemoteFilteringConfiguredPolicies
        {
            get
            {
                return ResourceManager.GetString("RemoteFilteringConfiguredPolicies", resourceCulture);
            }
        }
        internal static string RemoteFilteringPolicies
        {
            get
            {
                return ResourceManager.GetString("RemoteFilteringPolicies", resourceCulture);
            }
        }
        internal static string RemotePoliciesTooltipMessage
        {
            get
            {
                return ResourceManager.GetString("RemotePoliciesTooltipMessage", resourceCulture);
            }
        }
        internal static string Remove
        {
            get
            {
                return ResourceManager.GetString("Remove", resourceCulture);
            }
        }
        internal static string RemoveAuthorizationRule
        {
            get
            {
                return ResourceManager.GetString("RemoveAuthorizationRule", resourceCulture);
            }
        }
        internal static string RemoveCategory
        {
            get
            {
                return ResourceManager.GetString("RemoveCategory", resourceCulture);
            }
        }
        internal static string RemovePolicyConfirmation
        {
            get
            {
                return ResourceManager.GetString("RemovePolicyConfirmation", resourceCulture);
            }
        }
        internal static string Report
        {
            get
            {
                return ResourceManager.GetString("Report", resourceCulture);
            }
        }
        internal static string ReportAddFailedMessage
        {
            get
            {
                return ResourceManager.GetString("ReportAddFailedMessage", resourceCulture);
            }
        }
        internal static string ReportFavRemoveFailedMessage
        {
            get
            {
                return ResourceManager.GetString("ReportFavRemoveFailedMessage", resourceCulture);
            }
        }
        internal static string ReportLastRun
        {
            get
            {
                return ResourceManager.GetString("ReportLastRun", resourceCulture);
            }
        }
        internal static string ReportName
        {
            get
            {
                return ResourceManager.GetString("ReportName", resourceCulture);
            }
        }
        internal static string ReportPeriod
        {
            get
            {
                return ResourceManager.GetString("ReportPeriod", resourceCulture);
            }
        }
        internal static string ReportRemoveConfirmMessage
        {
            get
            {
                return ResourceManager.GetString("ReportRemoveConfirmMessage", resourceCulture);
            }
        }
        internal static string ReportRemoveFailedMessage
        {
            get
            {
                return ResourceManager.GetString("ReportRemoveFailedMessage", resourceCulture);
            }
        }
        internal static string ReportRun
        {
            get
            {
                return ResourceManager.GetString("ReportRun", resourceCulture);
            }
        }
        internal static string Reports
        {
            get
            {
                return ResourceManager.GetString("Reports", resourceCulture);
            }
        }
        internal static string ReportsAllContentTypes
        {
            get
            {
                return ResourceManager.GetString("ReportsAllContentTypes", resourceCulture);
            }
        }
        internal static string ReportsAllPolicies
        {
            get
            {
                return ResourceManager.GetString("ReportsAllPolicies", resourceCulture);
            }
        }
        internal static string ReportsAllSearchEngines
        {
            get
            {
                return ResourceManager.GetString("ReportsAllSearchEngines", resourceCulture);
            }
        }
        internal static string ReportsAllSearchTerm
        {
            get
            {
                return ResourceManager.GetString("ReportsAllSearchTerm", resourceCulture);
            }
        }
        internal static string ReportsAtLabel
        {
            get
            {
                return ResourceManager.GetString("ReportsAtLabel", resourceCulture);
            }
        }
        internal static string ReportsEmailRecipients
        {
            get
            {
                return ResourceManager.GetString("ReportsEmailRecipients", resourceCulture);
            }
        }
        internal static string ReportsFolderDestination
        {
            get
            {
                return ResourceManager.GetString("ReportsFolderDestination", resourceCulture);
            }
        }
        internal static string ReportsOfTheMonth
        {
            get
            {
                return ResourceManager.GetString("ReportsOfTheMonth", resourceCulture);
            }
        }
        internal static string ReportsOnDay
        {
            get
            {
                return ResourceManager.GetString("ReportsOnDay", resourceCulture);
            }
        }
        internal static string ReportsOnLabel
        {
            get
            {
                return ResourceManager.GetString("ReportsOnLabel", resourceCulture);
            }
        }
        internal static string ReportsPerSet
        {
            get
            {
                return ResourceManager.GetString("ReportsPerSet", resourceCulture);
            }
        }
        internal static string ReportsRecordLimit
        {
            get
            {
                return ResourceManager.GetString("ReportsRecordLimit", resourceCulture);
            }
        }
        internal static string ReportsRepeatEnds
        {
            get
            {
                return ResourceManager.GetString("ReportsRepeatEnds", resourceCulture);
            }
        }
        internal static string ReportsRepeatOn
        {
            get
            {
                return ResourceManager.GetString("ReportsRepeatOn", resourceCulture);
            }
        }
        internal static string ReportsRunEvery
        {
            get
            {
                return ResourceManager.GetString("ReportsRunEvery", resourceCulture);
            }
        }
        internal static string ReportsRunOn
        {
            get
            {
                return ResourceManager.GetString("ReportsRunOn", resourceCulture);
            }
        }
        internal static string ReportsRuns
        {
            get
            {
                return ResourceManager.GetString("ReportsRuns", resourceCulture);
            }
        }
        internal static string ReportsUserOrGroup
        {
            get
            {
                return ResourceManager.GetString("ReportsUserOrGroup", resourceCulture);
            }
        }
        internal static string ReportsUsersFiltersPersistent
        {
            get
            {
                return ResourceManager.GetString("ReportsUsersFiltersPersistent", resourceCulture);
            }
        }
        internal static string ReportsUsersOrGroups
        {
            get
            {
                return ResourceManager.GetString("ReportsUsersOrGroups", resourceCulture);
            }
        }
        internal static string ReportsWeeksInterval
        {
            get
            {
                return ResourceManager.GetString("ReportsWeeksInterval", resourceCulture);
            }
        }
        internal static string ReputationIndex
        {
            get
            {
                return ResourceManager.GetString("ReputationIndex", resourceCulture);
            }
        }
        internal static string ReputationIndexHigh
        {
            get
            {
                return ResourceManager.GetString("ReputationIndexHigh", resourceCulture);
            }
        }
        internal static string ReputationIndexLow
        {
            get
            {
                return ResourceManager.GetString("ReputationIndexLow", resourceCulture);
            }
        }
        internal static string ReputationIndexLower
        {
            get
            {
                return ResourceManager.GetString("ReputationIndexLower", resourceCulture);
            }
        }
        internal static string ReputationIndexModerate
        {
            get
            {
                return ResourceManager.GetString("ReputationIndexModerate", resourceCulture);
            }
        }
        internal static string ReputationIndexSuspicious
        {
            get
            {
                return ResourceManager.GetString("ReputationIndexSuspicious", resourceCulture);
            }
        }
        internal static string ReputationIndexTrustworthy
        {
            get
            {
                return ResourceManager.GetString("ReputationIndexTrustworthy", resourceCulture);
            }
        }
        internal static string Request
        {
            get
            {
                return ResourceManager.GetString("Request", resourceCulture);
            }
        }
        internal static string Requests
        {
            get
            {
                return ResourceManager.GetString("Requests", resourceCulture);
            }
        }
        internal static string Reserved_types
        {
            get
            {
                return ResourceManager.GetString("Reserved_types", resourceCulture);
            }
        }
        internal static string Reset
        {
            get
            {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }
        internal static string ResetAll
        {
            get
            {
                return ResourceManager.GetString("ResetAll", resourceCulture);
            }
        }
        internal static string ResetAllUsersQuotasMessage
        {
            get
            {
                return ResourceManager.GetString("ResetAllUsersQuotasMessage", resourceCulture);
            }
        }
        internal static string ResetAllUsersWebBrowsingQuota
        {
            get
            {
                return ResourceManager.GetString("ResetAllUsersWebBrowsingQuota", resourceCulture);
            }
        }
        internal static string ResetThresholdMessage
        {
            get
            {
                return ResourceManager.GetString("ResetThresholdMessage", resourceCulture);
            }
        }
        internal static string ResetWebBrowsingQuota
        {
            get
            {
                return ResourceManager.GetString("ResetWebBrowsingQuota", resourceCulture);
            }
        }
        internal static string ResetWebBrowsingQuotaForUser
        {
            get
            {
                return ResourceManager.GetString("ResetWebBrowsingQuotaForUser", resourceCulture);
            }
        }
        internal static string RetainActivityLogsLabelText
        {
            get
            {
                return ResourceManager.GetString("RetainActivityLogsLabelText", resourceCulture);
            }
        }
        internal static string Rows
        {
            get
            {
                return ResourceManager.GetString("Rows", resourceCulture);
            }
        }
        internal static string RunOnce
        {
            get
            {
                return ResourceManager.GetString("RunOnce", resourceCulture);
            }
        }
        internal static string SafeSearch
        {
            get
            {
                return ResourceManager.GetString("SafeSearch", resourceCulture);
            }
        }
        internal static string Saturday
        {
            get
            {
                return ResourceManager.GetString("Saturday", resourceCulture);
            }
        }
        internal static string Save
        {
            get
            {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        internal static string SavingChanges
        {
            get
            {
                return ResourceManager.GetString("SavingChanges", resourceCulture);
            }
        }
        internal static string Scan
        {
            get
            {
                return ResourceManager.GetString("Scan", resourceCulture);
            }
        }
        internal static string ScanActions
        {
            get
            {
                return ResourceManager.GetString("ScanActions", resourceCulture);
            }
        }
        internal static string ScanEngines
        {
            get
            {
                return ResourceManager.GetString("ScanEngines", resourceCulture);
            }
        }
        internal static string ScanWith
        {
            get
            {
                return ResourceManager.GetString("ScanWith", resourceCulture);
            }
        }
        internal static string Schedule
        {
            get
            {
                return ResourceManager.GetString("Schedule", resourceCulture);
            }
        }
        internal static string Scheduled
        {
            get
            {
                return ResourceManager.GetString("Scheduled", resourceCulture);
            }
        }
        internal static string ScheduleExpirePanelNeeded
        {
            get
            {
                return ResourceManager.GetString("ScheduleExpirePanelNeeded", resourceCulture);
            }
        }
        internal static string ScheduleIntervals
        {
            get
            {
                return ResourceManager.GetString("ScheduleIntervals", resourceCulture);
            }
        }
        internal static string ScheduleNote
        {
            get
            {
                return ResourceManager.GetString("ScheduleNote", resourceCulture);
            }
        }
        internal static string ScheduleReport
        {
            get
            {
                return ResourceManager.GetString("ScheduleReport", resourceCulture);
            }
        }
        internal static string SearchEngine
        {
            get
            {
                return ResourceManager.GetString("SearchEngine", resourceCulture);
            }
        }
        internal static string SearchEnginePolicies
        {
            get
            {
                return ResourceManager.GetString("SearchEnginePolicies", resourceCulture);
            }
        }
        internal static string SearchEngines
        {
            get
            {
                return ResourceManager.GetString("SearchEngines", resourceCulture);
            }
        }
        internal static string Searches
        {
            get
            {
                return ResourceManager.GetString("Searches", resourceCulture);
            }
        }
        internal static string SearchLog
        {
            get
            {
                return ResourceManager.GetString("SearchLog", resourceCulture);
            }
        }
        internal static string SearchPolicies
        {
            get
            {
                return ResourceManager.GetString("SearchPolicies", resourceCulture);
            }
        }
        internal static string SearchTerm
        {
            get
            {
                return ResourceManager.GetString("SearchTerm", resourceCulture);
            }
        }
        internal static string SearchTerms
        {
            get
            {
                return ResourceManager.GetString("SearchTerms", resourceCulture);
            }
        }
        internal static string SearchTermsDetails
        {
            get
            {
                return ResourceManager.GetString("SearchTermsDetails", resourceCulture);
            }
        }
        internal static string SearchTermsMonitoring
        {
            get
            {
                return ResourceManager.GetString("SearchTermsMonitoring", resourceCulture);
            }
        }
        internal static string SearchTermsMonitoringMessage
        {
            get
            {
                return ResourceManager.GetString("SearchTermsMonitoringMessage", resourceCulture);
            }
        }
        internal static string Second
        {
            get
            {
                return ResourceManager.GetString("Second", resourceCulture);
            }
        }
        internal static string Seconds
        {
            get
            {
                return ResourceManager.GetString("Seconds", resourceCulture);
            }
        }
        internal static string Security
        {
            get
            {
                return ResourceManager.GetString("Security", resourceCulture);
            }
        }
        internal static string SecurityAlerts
        {
            get
            {
                return ResourceManager.GetString("SecurityAlerts", resourceCulture);
            }
        }
        internal static string SecurityAlertThresholdHint
        {
            get
            {
                return ResourceManager.GetString("SecurityAlertThresholdHint", resourceCulture);
            }
        }
        internal static string SecurityAlertTimeHint
        {
            get
            {
                return ResourceManager.GetString("SecurityAlertTimeHint", resourceCulture);
            }
        }
        internal static string SecurityDayMessage
        {
            get
            {
                return ResourceManager.GetString("SecurityDayMessage", resourceCulture);
            }
        }
        internal static string SecurityEngineRequiredMessage
        {
            get
            {
                return ResourceManager.GetString("SecurityEngineRequiredMessage", resourceCulture);
            }
        }
        internal static string SecurityEngines
        {
            get
            {
                return ResourceManager.GetString("SecurityEngines", resourceCulture);
            }
        }
        internal static string SecurityEnginesAUSettings
        {
            get
            {
                return ResourceManager.GetString("SecurityEnginesAUSettings", resourceCulture);
            }
        }
        internal static string SecurityEngineUnavailable
        {
            get
            {
                return ResourceManager.GetString("SecurityEngineUnavailable", resourceCulture);
            }
        }
        internal static string SecurityHourMessage
        {
            get
            {
                return ResourceManager.GetString("SecurityHourMessage", resourceCulture);
            }
        }
        internal static string SecurityNuggetsFunctionalityNotAvailable
        {
            get
            {
                return ResourceManager.GetString("SecurityNuggetsFunctionalityNotAvailable", resourceCulture);
            }
        }
        internal static string SecurityPolicies
        {
            get
            {
                return ResourceManager.GetString("SecurityPolicies", resourceCulture);
            }
        }
        internal static string SecurityReports
        {
            get
            {
                return ResourceManager.GetString("SecurityReports", resourceCulture);
            }
        }
        internal static string SendUrlFeedback
        {
            get
            {
                return ResourceManager.GetString("SendUrlFeedback", resourceCulture);
            }
        }
        internal static string SeptemberAbreviation
        {
            get
            {
                return ResourceManager.GetString("SeptemberAbreviation", resourceCulture);
            }
        }
        internal static string Settings
        {
            get
            {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        internal static string ShowAdvanceFiltering
        {
            get
            {
                return ResourceManager.GetString("ShowAdvanceFiltering", resourceCulture);
            }
        }
        internal static string ShowCustomContentTypes
        {
            get
            {
                return ResourceManager.GetString("ShowCustomContentTypes", resourceCulture);
            }
        }
        internal static string ShowDownloadProgress
        {
            get
            {
                return ResourceManager.GetString("ShowDownloadProgress", resourceCulture);
            }
        }
        internal static string Showing
        {
            get
            {
                return ResourceManager.GetString("Showing", resourceCulture);
            }
        }
        internal static string Site
        {
            get
            {
                return ResourceManager.GetString("Site", resourceCulture);
            }
        }
        internal static string SiteCategory
        {
            get
            {
                return ResourceManager.GetString("SiteCategory", resourceCulture);
            }
        }
        internal static string Sites
        {
            get
            {
                return ResourceManager.GetString("Sites", resourceCulture);
            }
        }
        internal static string SitesAccessed
        {
            get
            {
                return ResourceManager.GetString("SitesAccessed", resourceCulture);
            }
        }
        internal static string SitesBlocked
        {
            get
            {
                return ResourceManager.GetString("SitesBlocked", resourceCulture);
            }
        }
        internal static string SitesTooltipText
        {
            get
            {
                return ResourceManager.GetString("SitesTooltipText", resourceCulture);
            }
        }
        internal static string SMPolicyAdminMessage
        {
            get
            {
                return ResourceManager.GetString("SMPolicyAdminMessage", resourceCulture);
            }
        }
        internal static string SMPolicyBreacherMessage
        {
            get
            {
                return ResourceManager.GetString("SMPolicyBreacherMessage", resourceCulture);
            }
        }
        internal static string SMPolicyNotifyBreacherNote
        {
            get
            {
                return ResourceManager.GetString("SMPolicyNotifyBreacherNote", resourceCulture);
            }
        }
        internal static string SMTPPort
        {
            get
            {
                return ResourceManager.GetString("SMTPPort", resourceCulture);
            }
        }
        internal static string SMTPServer
        {
            get
            {
                return ResourceManager.GetString("SMTPServer", resourceCulture);
            }
        }
        internal static string SocialControls
        {
            get
            {
                return ResourceManager.GetString("SocialControls", resourceCulture);
            }
        }
        internal static string SocialControlTooltipText
        {
            get
            {
                return ResourceManager.GetString("SocialControlTooltipText", resourceCulture);
            }
        }
        internal static string SpecifyEmailAddressNotified
        {
            get
            {
                return ResourceManager.GetString("SpecifyEmailAddressNotified", resourceCulture);
            }
        }
        internal static string SQLDatabaseNotUsedMessage
        {
            get
            {
                return ResourceManager.GetString("SQLDatabaseNotUsedMessage", resourceCulture);
            }
        }
        internal static string SQLDatabaseNotUsedName
        {
            get
            {
                return ResourceManager.GetString("SQLDatabaseNotUsedName", resourceCulture);
            }
        }
        internal static string SQLServer
        {
            get
            {
                return ResourceManager.GetString("SQLServer", resourceCulture);
            }
        }
        internal static string SqlServerAuthentication
        {
            get
            {
                return ResourceManager.GetString("SqlServerAuthentication", resourceCulture);
            }
        }
        internal static string Starred
        {
            get
            {
                return ResourceManager.GetString("Starred", resourceCulture);
            }
        }
        internal static string StarredReports
        {
            get
            {
                return ResourceManager.GetString("StarredReports", resourceCulture);
            }
        }
        internal static string Statistics
        {
            get
            {
                return ResourceManager.GetString("Statistics", resourceCulture);
            }
        }
        internal static string Status
        {
            get
            {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        internal static string StatusAndVersion
        {
            get
            {
                return ResourceManager.GetString("StatusAndVersion", resourceCulture);
            }
        }
        internal static string StreamingApplications
        {
            get
            {
                return ResourceManager.GetString("StreamingApplications", resourceCulture);
            }
        }
        internal static string StreamingApplicationsTooltipText
        {
            get
            {
                return ResourceManager.GetString("StreamingApplicationsTooltipText", resourceCulture);
            }
        }
        internal static string StreamingMedia
        {
            get
            {
                return ResourceManager.GetString("StreamingMedia", resourceCulture);
            }
        }
        internal static string StreamingMediaCategories
        {
            get
            {
                return ResourceManager.GetString("StreamingMediaCategories", resourceCulture);
            }
        }
        internal static string StreamingMediaCategoriesTooltipText
        {
            get
            {
                return ResourceManager.GetString("StreamingMediaCategoriesTooltipText", resourceCulture);
            }
        }
        internal static string StreamingMediaPolicies
        {
            get
            {
                return ResourceManager.GetString("StreamingMediaPolicies", resourceCulture);
            }
        }
        internal static string Subscription
        {
            get
            {
                return ResourceManager.GetString("Subscription", resourceCulture);
            }
        }
        internal static string Sunday
        {
            get
            {
                return ResourceManager.GetString("Sunday", resourceCulture);
            }
        }
        internal static string SupportedPlatforms
        {
            get
            {
                return ResourceManager.GetString("SupportedPlatforms", resourceCulture);
            }
        }
        internal static string SurfTime
        {
            get
            {
                return ResourceManager.GetString("SurfTime", resourceCulture);
            }
        }
        internal static string SurfTimeTooltip
        {
            get
            {
                return ResourceManager.GetString("SurfTimeTooltip", resourceCulture);
            }
        }
        internal static string SuspiciousText
        {
            get
            {
                return ResourceManager.GetString("SuspiciousText", resourceCulture);
            }
        }
        internal static string SystemPolicyStatus
        {
            get
            {
                return ResourceManager.GetString("SystemPolicyStatus", resourceCulture);
            }
        }
        internal static string TaskList
        {
            get
            {
                return ResourceManager.GetString("TaskList", resourceCulture);
            }
        }
        internal static string TemporaryWhitelist
        {
            get
            {
                return ResourceManager.GetString("TemporaryWhitelist", resourceCulture);
            }
        }
        internal static string TemporaryWhitelistMessage
        {
            get
            {
                return ResourceManager.GetString("TemporaryWhitelistMessage", resourceCulture);
            }
        }
        internal static string Terminate
        {
            get
            {
                return ResourceManager.GetString("Terminate", resourceCulture);
            }
        }
        internal static string TerminateCurrentProcessFor
        {
            get
            {
                return ResourceManager.GetString("TerminateCurrentProcessFor", resourceCulture);
            }
        }
        internal static string TerminateProcessFor
        {
            get
            {
                return ResourceManager.GetString("TerminateProcessFor", resourceCulture);
            }
        }
        internal static string TerraByte
        {
            get
            {
                return ResourceManager.GetString("TerraByte", resourceCulture);
            }
        }
        internal static string TerraBytesPerSecond
        {
            get
            {
                return ResourceManager.GetString("TerraBytesPerSecond", resourceCulture);
            }
        }
        internal static string TestProxyChaining
        {
            get
            {
                return ResourceManager.GetString("TestProxyChaining", resourceCulture);
            }
        }
        internal static string TestTransparentProxyFailed
        {
            get
            {
                return ResourceManager.GetString("TestTransparentProxyFailed", resourceCulture);
            }
        }
        internal static string TestTransparentProxyOK
        {
            get
            {
                return ResourceManager.GetString("TestTransparentProxyOK", resourceCulture);
            }
        }
        internal static string Text
        {
            get
            {
                return ResourceManager.GetString("Text", resourceCulture);
            }
        }
        internal static string ThisMonth
        {
            get
            {
                return ResourceManager.GetString("ThisMonth", resourceCulture);
            }
        }
        internal static string ThisWeek
        {
            get
            {
                return ResourceManager.GetString("ThisWeek", resourceCulture);
            }
        }
        internal static string ThreatTrackDetails
        {
            get
            {
                return ResourceManager.GetString("ThreatTrackDetails", resourceCulture);
            }
        }
        internal static string ThreatTrackEngine
        {
            get
            {
                return ResourceManager.GetString("ThreatTrackEngine", resourceCulture);
            }
        }
        internal static string Threshold
        {
            get
            {
                return ResourceManager.GetString("Threshold", resourceCulture);
            }
        }
        internal static string ThresholdFieldValidationMessage
        {
            get
            {
                return ResourceManager.GetString("ThresholdFieldValidationMessage", resourceCulture);
            }
        }
        internal static string ThresholdStatus
        {
            get
            {
                return ResourceManager.GetString("ThresholdStatus", resourceCulture);
            }
        }
        internal static string ThresholdType
        {
            get
            {
                return ResourceManager.GetString("ThresholdType", resourceCulture);
            }
        }
        internal static string Thursday
        {
            get
            {
                return ResourceManager.GetString("Thursday", resourceCulture);
            }
        }
        internal static string Time
        {
            get
            {
                return ResourceManager.GetString("Time", resourceCulture);
            }
        }
        internal static string Times
        {
            get
            {
                return ResourceManager.GetString("Times", resourceCulture);
            }
        }
        internal static string TimeThresholdWrongConfigMessage
        {
            get
            {
                return ResourceManager.GetString("TimeThresholdWrongConfigMessage", resourceCulture);
            }
        }
        internal static string To
        {
            get
            {
                return ResourceManager.GetString("To", resourceCulture);
            }
        }
        internal static string Today
        {
            get
            {
                return ResourceManager.GetString("Today", resourceCulture);
            }
        }
        internal static string Top10Application
        {
            get
            {
                return ResourceManager.GetString("Top10Application", resourceCulture);
            }
        }
        internal static string Top10ApplicationCategories
        {
            get
            {
                return ResourceManager.GetString("Top10ApplicationCategories", resourceCulture);
            }
        }
        internal static string Top10Users
        {
            get
            {
                return ResourceManager.GetString("Top10Users", resourceCulture);
            }
        }
        internal static string Top10Virus
        {
            get
            {
                return ResourceManager.GetString("Top10Virus", resourceCulture);
            }
        }
        internal static string Top10WebCategories
        {
            get
            {
                return ResourceManager.GetString("Top10WebCategories", resourceCulture);
            }
        }
        internal static string Top10WebSites
        {
            get
            {
                return ResourceManager.GetString("Top10WebSites", resourceCulture);
            }
        }
        internal static string TopAVActivity
        {
            get
            {
                return ResourceManager.GetString("TopAVActivity", resourceCulture);
            }
        }
        internal static string TopBlockedApplication
        {
            get
            {
                return ResourceManager.GetString("TopBlockedApplication", resourceCulture);
            }
        }
        internal static string TopBlockedCategories
        {
            get
            {
                return ResourceManager.GetString("TopBlockedCategories", resourceCulture);
            }
        }
        internal static string TopBlockedUsers
        {
            get
            {
                return ResourceManager.GetString("TopBlockedUsers", resourceCulture);
            }
        }
        internal static string TopBlockedWebsite
        {
            get
            {
                return ResourceManager.GetString("TopBlockedWebsite", resourceCulture);
            }
        }
        internal static string TopBlockedWebsiteOrApplication
        {
            get
            {
                return ResourceManager.GetString("TopBlockedWebsiteOrApplication", resourceCulture);
            }
        }
        internal static string TopBlockingPolicies
        {
            get
            {
                return ResourceManager.GetString("TopBlockingPolicies", resourceCulture);
            }
        }
        internal static string TopBrowsing
        {
            get
            {
                return ResourceManager.GetString("TopBrowsing", resourceCulture);
            }
        }
        internal static string TopCategories
        {
            get
            {
                return ResourceManager.GetString("TopCategories", resourceCulture);
            }
        }
        internal static string TopCategoriesByActivity
        {
            get
            {
                return ResourceManager.GetString("TopCategoriesByActivity", resourceCulture);
            }
        }
        internal static string TopCategoriesByBandwidth
        {
            get
            {
                return ResourceManager.GetString("TopCategoriesByBandwidth", resourceCulture);
            }
        }
        internal static string TopDomains
        {
            get
            {
                return ResourceManager.GetString("TopDomains", resourceCulture);
            }
        }
        internal static string TopFiltered
        {
            get
            {
                return ResourceManager.GetString("TopFiltered", resourceCulture);
            }
        }
        internal static string TopFilteredCategory
        {
            get
            {
                return ResourceManager.GetString("TopFilteredCategory", resourceCulture);
            }
        }
        internal static string TopOfWebrequestMessage
        {
            get
            {
                return ResourceManager.GetString("TopOfWebrequestMessage", resourceCulture);
            }
        }
        internal static string TopSearch
        {
            get
            {
                return ResourceManager.GetString("TopSearch", resourceCulture);
            }
        }
        internal static string TopSitesByActivity
        {
            get
            {
                return ResourceManager.GetString("TopSitesByActivity", resourceCulture);
            }
        }
        internal static string TopSitesByBandwidth
        {
            get
            {
                return ResourceManager.GetString("TopSitesByBandwidth", resourceCulture);
            }
        }
        internal static string TopUsers
        {
            get
            {
                return ResourceManager.GetString("TopUsers", resourceCulture);
            }
        }
        internal static string TopUsersByActivity
        {
            get
            {
                return ResourceManager.GetString("TopUsersByActivity", resourceCulture);
            }
        }
        internal static string TopUsersByBandwidth
        {
            get
            {
                return ResourceManager.GetString("TopUsersByBandwidth", resourceCulture);
            }
        }
        internal static string TopUsersByFilteredActivity
        {
            get
            {
                return ResourceManager.GetString("TopUsersByFilteredActivity", resourceCulture);
            }
        }
        internal static string TopVirus
        {
            get
            {
                return ResourceManager.GetString("TopVirus", resourceCulture);
            }
        }
        internal static string ToRemoteFilteringPolicies
        {
            get
            {
                return ResourceManager.GetString("ToRemoteFilteringPolicies", resourceCulture);
            }
        }
        internal static string TotalBandwidth
        {
            get
            {
                return ResourceManager.GetString("TotalBandwidth", resourceCulture);
            }
        }
        internal static string TransparentModeNotWorking
        {
            get
            {
                return ResourceManager.GetString("TransparentModeNotWorking", resourceCulture);
            }
        }
        internal static string TransparentProxyChainedProxy
        {
            get
            {
                return ResourceManager.GetString("TransparentProxyChainedProxy", resourceCulture);
            }
        }
        internal static string TransparentProxyPortAndProxyPortEqualError
        {
            get
            {
                return ResourceManager.GetString("TransparentProxyPortAndProxyPortEqualError", resourceCulture);
            }
        }
        internal static string TriggerConfigActionFor
        {
            get
            {
                return ResourceManager.GetString("TriggerConfigActionFor", resourceCulture);
            }
        }
        internal static string TTBlockText
        {
            get
            {
                return ResourceManager.GetString("TTBlockText", resourceCulture);
            }
        }
        internal static string Tuesday
        {
            get
            {
                return ResourceManager.GetString("Tuesday", resourceCulture);
            }
        }
        internal static string TwitterApps
        {
            get
            {
                return ResourceManager.GetString("TwitterApps", resourceCulture);
            }
        }
        internal static string Type
        {
            get
            {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        internal static string TypeWebSite
        {
            get
            {
                return ResourceManager.GetString("TypeWebSite", resourceCulture);
            }
        }
        internal static string UnableToStartTransparentMode
        {
            get
            {
                return ResourceManager.GetString("UnableToStartTransparentMode", resourceCulture);
            }
        }
        internal static string UnableToStopTransparentMode
        {
            get
            {
                return ResourceManager.GetString("UnableToStopTransparentMode", resourceCulture);
            }
        }
        internal static string UnauthorizedMessage
        {
            get
            {
                return ResourceManager.GetString("UnauthorizedMessage", resourceCulture);
            }
        }
        internal static string UnauthorizedSaveReportScheduleMessage
        {
            get
            {
                return ResourceManager.GetString("UnauthorizedSaveReportScheduleMessage", resourceCulture);
            }
        }
        internal static string unknown
        {
            get
            {
                return ResourceManager.GetString("unknown", resourceCulture);
            }
        }
        internal static string unknownattachment
        {
            get
            {
                return ResourceManager.GetString("unknownattachment", resourceCulture);
            }
        }
        internal static string UnknownUserErrorMessageFormat
        {
            get
            {
                return ResourceManager.GetString("UnknownUserErrorMessageFormat", resourceCulture);
            }
        }
        internal static string Unlimited
        {
            get
            {
                return ResourceManager.GetString("Unlimited", resourceCulture);
            }
        }
        internal static string Until
        {
            get
            {
                return ResourceManager.GetString("Until", resourceCulture);
            }
        }
        internal static string UpdateDailyAt
        {
            get
            {
                return ResourceManager.GetString("UpdateDailyAt", resourceCulture);
            }
        }
        internal static string UpdateEvery
        {
            get
            {
                return ResourceManager.GetString("UpdateEvery", resourceCulture);
            }
        }
        internal static string UpdateLicense
        {
            get
            {
                return ResourceManager.GetString("UpdateLicense", resourceCulture);
            }
        }
        internal static string UpdateNow
        {
            get
            {
                return ResourceManager.GetString("UpdateNow", resourceCulture);
            }
        }
        internal static string Upload
        {
            get
            {
                return ResourceManager.GetString("Upload", resourceCulture);
            }
        }
        internal static string Uploaded
        {
            get
            {
                return ResourceManager.GetString("Uploaded", resourceCulture);
            }
        }
        internal static string UploadOnly
        {
            get
            {
                return ResourceManager.GetString("UploadOnly", resourceCulture);
            }
        }
        internal static string UpToDateTooltip
        {
            get
            {
                return ResourceManager.GetString("UpToDateTooltip", resourceCulture);
            }
        }
        internal static string Url
        {
            get
            {
                return ResourceManager.GetString("Url", resourceCulture);
            }
        }
        internal static string UrlToLongMessage
        {
            get
            {
                return ResourceManager.GetString("UrlToLongMessage", resourceCulture);
            }
        }
        internal static string UseCategory
        {
            get
            {
                return ResourceManager.GetString("UseCategory", resourceCulture);
            }
        }
        internal static string UsedCategories
        {
            get
            {
                return ResourceManager.GetString("UsedCategories", resourceCulture);
            }
        }
        internal static string User
        {
            get
            {
                return ResourceManager.GetString("User", resourceCulture);
            }
        }
        internal static string UserIP
        {
            get
            {
                return ResourceManager.GetString("UserIP", resourceCulture);
            }
        }
        internal static string UserIsNotAnAdministratorErrorFormat
        {
            get
            {
                return ResourceManager.GetString("UserIsNotAnAdministratorErrorFormat", resourceCulture);
            }
        }
        internal static string UserLowerCase
        {
            get
            {
                return ResourceManager.GetString("UserLowerCase", resourceCulture);
            }
        }
        internal static string Username
        {
            get
            {
                return ResourceManager.GetString("Username", resourceCulture);
            }
        }
        internal static string UsernameLabel
        {
            get
            {
                return ResourceManager.GetString("UsernameLabel", resourceCulture);
            }
        }
        internal static string Users
        {
            get
            {
                return ResourceManager.GetString("Users", resourceCulture);
            }
        }
        internal static string UsersBlocked
        {
            get
            {
                return ResourceManager.GetString("UsersBlocked", resourceCulture);
            }
        }
        internal static string UsersGroupsTooltipText
        {
            get
            {
                return ResourceManager.GetString("UsersGroupsTooltipText", resourceCulture);
            }
        }
        internal static string UsersLowerCase
        {
            get
            {
                return ResourceManager.GetString("UsersLowerCase", resourceCulture);
            }
        }
        internal static string UsersPercentage
        {
            get
            {
                return ResourceManager.GetString("UsersPercentage", resourceCulture);
            }
        }
        internal static string UsersTooltipText
        {
            get
            {
                return ResourceManager.GetString("UsersTooltipText", resourceCulture);
            }
        }
        internal static string ValidationDateRangeLimitedWarning
        {
            get
            {
                return ResourceManager.GetString("ValidationDateRangeLimitedWarning", resourceCulture);
            }
        }
        internal static string ValidationDistributionTypeRequired
        {
            get
            {
                return ResourceManager.GetString("ValidationDistributionTypeRequired", resourceCulture);
            }
        }
        internal static string ValidationEmailAddressInvalid
        {
            get
            {
                return ResourceManager.GetString("ValidationEmailAddressInvalid", resourceCulture);
            }
        }
        internal static string ValidationEmailAddressRequired
        {
            get
            {
                return ResourceManager.GetString("ValidationEmailAddressRequired", resourceCulture);
            }
        }
        internal static string ValidationEmailListEmpty
        {
            get
            {
                return ResourceManager.GetString("ValidationEmailListEmpty", resourceCulture);
            }
        }
        internal static string ValidationEnforceAuthentication
        {
            get
            {
                return ResourceManager.GetString("ValidationEnforceAuthentication", resourceCulture);
            }
        }
        internal static string ValidationInvalidGroupOrUser
        {
            get
            {
                return ResourceManager.GetString("ValidationInvalidGroupOrUser", resourceCulture);
            }
        }
        internal static string ValidationInvalidGroupUserIP
        {
            get
            {
                return ResourceManager.GetString("ValidationInvalidGroupUserIP", resourceCulture);
            }
        }
        internal static string ValidationInvalidIP
        {
            get
            {
                return ResourceManager.GetString("ValidationInvalidIP", resourceCulture);
            }
        }
        internal static string ValidationItemNotUserGroupIp
        {
            get
            {
                return ResourceManager.GetString("ValidationItemNotUserGroupIp", resourceCulture);
            }
        }
        internal static string ValidationMonthSelectedRequired
        {
            get
            {
                return ResourceManager.GetString("ValidationMonthSelectedRequired", resourceCulture);
            }
        }
        internal static string ValidationMustBeANumberFormat
        {
            get
            {
                return ResourceManager.GetString("ValidationMustBeANumberFormat", resourceCulture);
            }
        }
        internal static string ValidationNOTUserGroupIP
        {
            get
            {
                return ResourceManager.GetString("ValidationNOTUserGroupIP", resourceCulture);
            }
        }
        internal static string ValidationNOTValidCategory
        {
            get
            {
                return ResourceManager.GetString("ValidationNOTValidCategory", resourceCulture);
            }
        }
        internal static string ValidationNOTValidEmailAddress
        {
            get
            {
                return ResourceManager.GetString("ValidationNOTValidEmailAddress", resourceCulture);
            }
        }
        internal static string ValidationNOTValidIP
        {
            get
            {
                return ResourceManager.GetString("ValidationNOTValidIP", resourceCulture);
            }
        }
        internal static string ValidationNOTValidUser
        {
            get
            {
                return ResourceManager.GetString("ValidationNOTValidUser", resourceCulture);
            }
        }
        internal static string ValidationNOTValidUserIP
        {
            get
            {
                return ResourceManager.GetString("ValidationNOTValidUserIP", resourceCulture);
            }
        }
        internal static string ValidationRangeFormat
        {
            get
            {
                return ResourceManager.GetString("ValidationRangeFormat", resourceCulture);
            }
        }
        internal static string ValidationRequiredDateFormat
        {
            get
            {
                return ResourceManager.GetString("ValidationRequiredDateFormat", resourceCulture);
            }
        }
        internal static string ValidationRequiredFormat
        {
            get
            {
                return ResourceManager.GetString("ValidationRequiredFormat", resourceCulture);
            }
        }
        internal static string ValidationRequiredTimeFormat
        {
            get
            {
                return ResourceManager.GetString("ValidationRequiredTimeFormat", resourceCulture);
            }
        }
        internal static string ValidationRuleWithSameName
        {
            get
            {
                return ResourceManager.GetString("ValidationRuleWithSameName", resourceCulture);
            }
        }
        internal static string ValidationStringLengthFormat
        {
            get
            {
                return ResourceManager.GetString("ValidationStringLengthFormat", resourceCulture);
            }
        }
        internal static string ValidationSurfDateRangeLimited
        {
            get
            {
                return ResourceManager.GetString("ValidationSurfDateRangeLimited", resourceCulture);
            }
        }
        internal static string ValidationUserGroupIPRequired
        {
            get
            {
                return ResourceManager.GetString("ValidationUserGroupIPRequired", resourceCulture);
            }
        }
        internal static string ValidationWeekDayRequired
        {
            get
            {
                return ResourceManager.GetString("ValidationWeekDayRequired", resourceCulture);
            }
        }
        internal static string ValidRelaySettings
        {
            get
            {
                return ResourceManager.GetString("ValidRelaySettings", resourceCulture);
            }
        }
        internal static string ViewAll
        {
            get
            {
                return ResourceManager.GetString("ViewAll", resourceCulture);
            }
        }
        internal static string ViewBy
        {
            get
            {
                return ResourceManager.GetString("ViewBy", resourceCulture);
            }
        }
        internal static string ViewDashboard
        {
            get
            {
                return ResourceManager.GetString("ViewDashboard", resourceCulture);
            }
        }
        internal static string ViewDetails
        {
            get
            {
                return ResourceManager.GetString("ViewDetails", resourceCulture);
            }
        }
        internal static string ViewQuarantine
        {
            get
            {
                return ResourceManager.GetString("ViewQuarantine", resourceCulture);
            }
        }
        internal static string ViewQuotas
        {
            get
            {
                return ResourceManager.GetString("ViewQuotas", resourceCulture);
            }
        }
        internal static string ViewRealTimeTraffic
        {
            get
            {
                return ResourceManager.GetString("ViewRealTimeTraffic", resourceCulture);
            }
        }
        internal static string ViewReports
        {
            get
            {
                return ResourceManager.GetString("ViewReports", resourceCulture);
            }
        }
        internal static string Virus
        {
            get
            {
                return ResourceManager.GetString("Virus", resourceCulture);
            }
        }
        internal static string VirusAction
        {
            get
            {
                return ResourceManager.GetString("VirusAction", resourceCulture);
            }
        }
        internal static string VirusScanningPolicies
        {
            get
            {
                return ResourceManager.GetString("VirusScanningPolicies", resourceCulture);
            }
        }
        internal static string VSPolicyAdminMessage
        {
            get
            {
                return ResourceManager.GetString("VSPolicyAdminMessage", resourceCulture);
            }
        }
        internal static string VSPolicyBreacherMessage
        {
            get
            {
                return ResourceManager.GetString("VSPolicyBreacherMessage", resourceCulture);
            }
        }
        internal static string WaitingForSubscriptionKey
        {
            get
            {
                return ResourceManager.GetString("WaitingForSubscriptionKey", resourceCulture);
            }
        }
        internal static string Warn
        {
            get
            {
                return ResourceManager.GetString("Warn", resourceCulture);
            }
        }
        internal static string WarnAndAllow
        {
            get
            {
                return ResourceManager.GetString("WarnAndAllow", resourceCulture);
            }
        }
        internal static string Warned
        {
            get
            {
                return ResourceManager.GetString("Warned", resourceCulture);
            }
        }
        internal static string WarnedAndContinue
        {
            get
            {
                return ResourceManager.GetString("WarnedAndContinue", resourceCulture);
            }
        }
        internal static string Warnings
        {
            get
            {
                return ResourceManager.GetString("Warnings", resourceCulture);
            }
        }
        internal static string Warns
        {
            get
            {
                return ResourceManager.GetString("Warns", resourceCulture);
            }
        }
        internal static string WBPerTimeInterval
        {
            get
            {
                return ResourceManager.GetString("WBPerTimeInterval", resourceCulture);
            }
        }
        internal static string WBPolicyAdminMessage
        {
            get
            {
                return ResourceManager.GetString("WBPolicyAdminMessage", resourceCulture);
            }
        }
        internal static string WBPolicyBreacherMessage
        {
            get
            {
                return ResourceManager.GetString("WBPolicyBreacherMessage", resourceCulture);
            }
        }
        internal static string WebBrowsingPolicies
        {
            get
            {
                return ResourceManager.GetString("WebBrowsingPolicies", resourceCulture);
            }
        }
        internal static string WebBrowsingQuotaPolicies
        {
            get
            {
                return ResourceManager.GetString("WebBrowsingQuotaPolicies", resourceCulture);
            }
        }
        internal static string WebCategorization
        {
            get
            {
                return ResourceManager.GetString("WebCategorization", resourceCulture);
            }
        }
        internal static string WebCategorizationBenign
        {
            get
            {
                return ResourceManager.GetString("WebCategorizationBenign", resourceCulture);
            }
        }
        internal static string WebCategorizationChecking
        {
            get
            {
                return ResourceManager.GetString("WebCategorizationChecking", resourceCulture);
            }
        }
        internal static string WebCategorizationGenerallyBenign
        {
            get
            {
                return ResourceManager.GetString("WebCategorizationGenerallyBenign", resourceCulture);
            }
        }
        internal static string WebCategorizationHighRisk
        {
            get
            {
                return ResourceManager.GetString("WebCategorizationHighRisk", resourceCulture);
            }
        }
        internal static string WebCategorizationMessage
        {
            get
            {
                return ResourceManager.GetString("WebCategorizationMessage", resourceCulture);
            }
        }
        internal static string WebCategorizationResult
        {
            get
            {
                return ResourceManager.GetString("WebCategorizationResult", resourceCulture);
            }
        }
        internal static string WebCategorizationWellKnown
        {
            get
            {
                return ResourceManager.GetString("WebCategorizationWellKnown", resourceCulture);
            }
        }
        internal static string WebFilter
        {
            get
            {
                return ResourceManager.GetString("WebFilter", resourceCulture);
            }
        }
        internal static string WebFilteringPolicies
        {
            get
            {
                return ResourceManager.GetString("WebFilteringPolicies", resourceCulture);
            }
        }
        internal static string WebFilterStatus
        {
            get
            {
                return ResourceManager.GetString("WebFilterStatus", resourceCulture);
            }
        }
        internal static string WebGradeAUSettings
        {
            get
            {
                return ResourceManager.GetString("WebGradeAUSettings", resourceCulture);
            }
        }
        internal static string WebGradeDescriptionMessage
        {
            get
            {
                return ResourceManager.GetString("WebGradeDescriptionMessage", resourceCulture);
            }
        }
        internal static string Webmon
        {
            get
            {
                return ResourceManager.GetString("Webmon", resourceCulture);
            }
        }
        internal static string WebMonitorAgent
        {
            get
            {
                return ResourceManager.GetString("WebMonitorAgent", resourceCulture);
            }
        }
        internal static string WebQuotaStatistics
        {
            get
            {
                return ResourceManager.GetString("WebQuotaStatistics", resourceCulture);
            }
        }
        internal static string WebRequest
        {
            get
            {
                return ResourceManager.GetString("WebRequest", resourceCulture);
            }
        }
        internal static string WebRequests
        {
            get
            {
                return ResourceManager.GetString("WebRequests", resourceCulture);
            }
        }
        internal static string WebRequestsAveragePerDay
        {
            get
            {
                return ResourceManager.GetString("WebRequestsAveragePerDay", resourceCulture);
            }
        }
        internal static string WebRequestsMonitored
        {
            get
            {
                return ResourceManager.GetString("WebRequestsMonitored", resourceCulture);
            }
        }
        internal static string WebSecurity
        {
            get
            {
                return ResourceManager.GetString("WebSecurity", resourceCulture);
            }
        }
        internal static string WebSecurityStatus
        {
            get
            {
                return ResourceManager.GetString("WebSecurityStatus", resourceCulture);
            }
        }
        internal static string WebSecurityWebFilter
        {
            get
            {
                return ResourceManager.GetString("WebSecurityWebFilter", resourceCulture);
            }
        }
        internal static string WebsiteCategoryLookup
        {
            get
            {
                return ResourceManager.GetString("WebsiteCategoryLookup", resourceCulture);
            }
        }
        internal static string Websites
        {
            get
            {
                return ResourceManager.GetString("Websites", resourceCulture);
            }
        }
        internal static string WebsitesVisited
        {
            get
            {
                return ResourceManager.GetString("WebsitesVisited", resourceCulture);
            }
        }
        internal static string Web_Types
        {
            get
            {
                return ResourceManager.GetString("Web_Types", resourceCulture);
            }
        }
        internal static string Wednesday
        {
            get
            {
                return ResourceManager.GetString("Wednesday", resourceCulture);
            }
        }
        internal static string Week
        {
            get
            {
                return ResourceManager.GetString("Week", resourceCulture);
            }
        }
        internal static string Weekly
        {
            get
            {
                return ResourceManager.GetString("Weekly", resourceCulture);
            }
        }
        internal static string WeekMessage
        {
            get
            {
                return ResourceManager.GetString("WeekMessage", resourceCulture);
            }
        }
        internal static string Whitelist
        {
            get
            {
                return ResourceManager.GetString("Whitelist", resourceCulture);
            }
        }
        internal static string WhitelistFor
        {
            get
            {
                return ResourceManager.GetString("WhitelistFor", resourceCulture);
            }
        }
        internal static string WhitelistMessage
        {
            get
            {
                return ResourceManager.GetString("WhitelistMessage", resourceCulture);
            }
        }
        internal static string WhitelistUsersExclude
        {
            get
            {
                return ResourceManager.GetString("WhitelistUsersExclude", resourceCulture);
            }
        }
        internal static string WhitelistWebsitesExclude
        {
            get
            {
                return ResourceManager.GetString("WhitelistWebsitesExclude", resourceCulture);
            }
        }
        internal static string WidgetSettings
        {
            get
            {
                return ResourceManager.GetString("WidgetSettings", resourceCulture);
            }
        }
        internal static string Winamp
        {
            get
            {
                return ResourceManager.GetString("Winamp", resourceCulture);
            }
        }
        internal static string WindowsAuthentication
        {
            get
            {
                return ResourceManager.GetString("WindowsAuthentication", resourceCulture);
            }
        }
        internal static string WindowsMediaPlayer
        {
            get
            {
                return ResourceManager.GetString("WindowsMediaPlayer", resourceCulture);
            }
        }
        internal static string WrongLicenseKey
        {
            get
            {
                return ResourceManager.GetString("WrongLicenseKey", resourceCulture);
            }
        }
        internal static string WrongPasswordErrorFormat
        {
            get
            {
                return ResourceManager.GetString("WrongPasswordErrorFormat", resourceCulture);
            }
        }
        internal static string YahooMessenger
        {
            get
            {
                return ResourceManager.GetString("YahooMessenger", resourceCulture);
            }
        }
        internal static string Yearly
        {
            get
            {
                return ResourceManager.GetString("Yearly", resourceCulture);
            }
        }
        internal static string Yesterday
        {
            get
            {
                return ResourceManager.GetString("Yesterday", resourceCulture);
            }
        }
    }
    #endregion
}
