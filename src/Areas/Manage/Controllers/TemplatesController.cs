/*
 * Serves the partial views and modal dialogs used when editing policies. Each panel action
 * receives its model through MVC model binding and renders the partial view of the same name.
 * Before rendering, it merges any ModelStateDictionary stored in TempData under "PrevModelState"
 * into the current model state. The modal actions build their own models from the settings
 * services: AV engine status, pick lists of applications, website categories or file types, the
 * policies a URL can be added to, and per-rule-type warnings. None of these actions writes
 * settings back.
 */
#region

using System;
using System.Data;
using System.Linq;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Areas.Manage.Models;
using LANDETRO.WebMonitor.UI.Infrastructure;
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.ApplicationsSettings;
using LANDETRO.WebMonitor.UI.Services.Models;

using PolicySummary = LANDETRO.WebMonitor.UI.Areas.Manage.Models.PolicySummary;
using PolicySummarySrvc = LANDETRO.WebMonitor.UI.Services.Models.PolicySummary;
using Resources;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using ActivityLoggingPanel = LANDETRO.WebMonitor.UI.Areas.Manage.Models.ActivityLoggingPanel;
using ActivityLoggingSettingsService = LANDETRO.WebMonitor.UI.Services.ActivityLoggingSettingsService;
using ActionPanel = LANDETRO.WebMonitor.UI.Areas.Manage.Models.ActionPanel;
using ApplicationsPanel = LANDETRO.WebMonitor.UI.Areas.Manage.Models.ApplicationsPanel;
using AvSettings = LANDETRO.WebMonitor.UI.Areas.Manage.Models.AvSettings;
using CategoryType = LANDETRO.WebMonitor.UI.Services.FilterRuleSettings.CategoryType;
using ExceptionsPanel = LANDETRO.WebMonitor.UI.Areas.Manage.Models.ExceptionsPanel;
using FilterRuleSettingsService = LANDETRO.WebMonitor.UI.Services.FilterRuleSettingsService;
using FileTypeCategory = LANDETRO.WebMonitor.UI.Services.FileTypeSettings.FileTypeCategory;
using FileTypeCategoryList = LANDETRO.WebMonitor.UI.Services.FileTypeSettings.FileTypeCategoryList;
using FileType = LANDETRO.WebMonitor.UI.Services.FileTypeSettings.FileType;
using FileTypeSettingsService = LANDETRO.WebMonitor.UI.Services.FileTypeSettingsService;
using FileTypesPanel = LANDETRO.WebMonitor.UI.Areas.Manage.Models.FileTypesPanel;
using LimitByBandWidthPanel = LANDETRO.WebMonitor.UI.Areas.Manage.Models.LimitByBandWidthPanel;
using LimitByTimePanel = LANDETRO.WebMonitor.UI.Areas.Manage.Models.LimitByTimePanel;
using MultipleSelectModal = LANDETRO.WebMonitor.UI.Areas.Manage.Models.MultipleSelectModal;
using MultipleSelectModalType = LANDETRO.WebMonitor.UI.Areas.Manage.Models.MultipleSelectModalType;
using NotifyAdministratorsPanel = LANDETRO.WebMonitor.UI.Areas.Manage.Models.NotifyAdministratorsPanel;
using NotifyBreacherPanel = LANDETRO.WebMonitor.UI.Areas.Manage.Models.NotifyBreacherPanel;
using NotifyByHitsPanel = LANDETRO.WebMonitor.UI.Areas.Manage.Models.NotifyByHitsPanel;
using NotifyLogAlertPanel = LANDETRO.WebMonitor.UI.Areas.Manage.Models.NotifyLogAlertPanel;
using ScheduleExpiryPanel = LANDETRO.WebMonitor.UI.Areas.Manage.Models.ScheduleExpiryPanel;
using SchedulePanel = LANDETRO.WebMonitor.UI.Areas.Manage.Models.SchedulePanel;
using SingleItem = LANDETRO.WebMonitor.UI.Areas.Manage.Models.SingleItem;
using UsersPanel = LANDETRO.WebMonitor.UI.Areas.Manage.Models.UsersPanel;
using WebsitesPanel = LANDETRO.WebMonitor.UI.Areas.Manage.Models.WebsitesPanel;
using GroupingItem = LANDETRO.WebMonitor.UI.Areas.Manage.Models.GroupingItem;

#endregion

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Controllers
{
    /// <summary>
    /// Every action in this controller runs behind the ViewSettingsAuthorize attribute on the
    /// class, so a new action added here inherits the same check without declaring it.
    /// </summary>
    [ViewSettingsAuthorize]
    public class TemplatesController : ControllerBase
    {
        /// <summary>
        /// Each panel action adds no data of its own: the bound model goes straight into the
        /// partial, so the panel shows exactly the values the request carried.
        /// </summary>
        public ActionResult WebsitesPanel(WebsitesPanel WebsitePanelData)
        {
            // The as cast yields null when TempData has no "PrevModelState" entry or holds another
            // type there. When a dictionary is present, its entries join the current ModelState,
            // so the partial shows validation messages and attempted values recorded by an earlier
            // request. Reading the entry also marks it for removal once this request ends.
            ModelState.Merge(TempData["PrevModelState"] as ModelStateDictionary);
            return PartialView("WebsitesPanel", WebsitePanelData);
        }

        public ActionResult ApplicationsPanel(ApplicationsPanel ApplicationsPanel)
        {
            ModelState.Merge(TempData["PrevModelState"] as ModelStateDictionary);
            return PartialView("ApplicationsPanel", ApplicationsPanel);
        }

        public ActionResult UsersPanel(UsersPanel UsersPanelData)
        {
            ModelState.Merge(TempData["PrevModelState"] as ModelStateDictionary);
            return PartialView("UsersPanel", UsersPanelData);
        }

        public ActionResult ActionPanel(ActionPanel ActionPanelData)
        {
            ModelState.Merge(TempData["PrevModelState"] as ModelStateDictionary);
            return PartialView("ActionPanel", ActionPanelData);
        }

        public ActionResult LimitByBandwidthPanel(LimitByBandWidthPanel LimitByBandwidthPanelData)
        {
            ModelState.Merge(TempData["PrevModelState"] as ModelStateDictionary);
            return PartialView("LimitByBandwidthPanel", LimitByBandwidthPanelData);
        }

        public ActionResult LimitByTimePanel(LimitByTimePanel LimitByTimePanelData)
        {
            ModelState.Merge(TempData["PrevModelState"] as ModelStateDictionary);
            return PartialView("LimitByTimePanel", LimitByTimePanelData);
        }

        public ActionResult FileTypesPanel(FileTypesPanel FileTypesPanelData)
        {
            ModelState.Merge(TempData["PrevModelState"] as ModelStateDictionary);
            return PartialView("FileTypesPanel", FileTypesPanelData);
        }

        /// <summary>
        /// The partial is chosen by the literal view name, not by the parameter name, so this
        /// renders "SchedulePanel" with the bound SchedulePanel model.
        /// </summary>
        public ActionResult SchedulePanel(SchedulePanel FileTypesPanelData)
        {
            ModelState.Merge(TempData["PrevModelState"] as ModelStateDictionary);
            return PartialView("SchedulePanel", FileTypesPanelData);
        }

        public ActionResult NotifyBreacherPanel(NotifyBreacherPanel NotifyBreacherPanelData)
        {
            ModelState.Merge(TempData["PrevModelState"] as ModelStateDictionary);
            return PartialView("NotifyBreacherPanel", NotifyBreacherPanelData);
        }

        public ActionResult NotifyAdministratorsPanel(NotifyAdministratorsPanel NotifyAdministratorsPanelData)
        {
            ModelState.Merge(TempData["PrevModelState"] as ModelStateDictionary);
            return PartialView("NotifyAdministratorsPanel", NotifyAdministratorsPanelData);
        }

        public ActionResult NotifyLogAlertPanel(NotifyLogAlertPanel NotifyLogAlertPanelData)
        {
            ModelState.Merge(TempData["PrevModelState"] as ModelStateDictionary);
            return PartialView("NotifyLogAlertPanel", NotifyLogAlertPanelData);
        }

        public ActionResult ActivityLoggingPanel(ActivityLoggingPanel ActivityLoggingPanelData)
        {
            ModelState.Merge(TempData["PrevModelState"] as ModelStateDictionary);
            return PartialView("ActivityLoggingPanel", ActivityLoggingPanelData);
        }

        /// <summary>
        /// The view name "ScheduleExpirePanel" is spelled differently from the model type
        /// ScheduleExpiryPanel, so renaming the view means updating this string as well.
        /// </summary>
        public ActionResult ScheduleExpirePanel(ScheduleExpiryPanel ScheduleExpiryPanelData)
        {
            ModelState.Merge(TempData["PrevModelState"] as ModelStateDictionary);
            return PartialView("ScheduleExpirePanel", ScheduleExpiryPanelData);
        }

        public ActionResult ExceptionsPanel(ExceptionsPanel ExceptionsPanelData)
        {
            ModelState.Merge(TempData["PrevModelState"] as ModelStateDictionary);
            return PartialView("ExceptionsPanel", ExceptionsPanelData);
        }

        public ActionResult NotifyByHitsPanel(NotifyByHitsPanel NotifyByHitsPanel)
        {
            ModelState.Merge(TempData["PrevModelState"] as ModelStateDictionary);
            return PartialView("NotifyByHitsPanel", NotifyByHitsPanel);
        }

        /// <summary>
        /// AV Engines Status Modal
        /// </summary>
        /// <returns>Partial View of AvEnginesConfigModal</returns>
        [HttpGet]
        [OutputCache(VaryByParam = "*", Duration = 0)]
        public ActionResult AvEnginesConfigModal(AvSettings settings)
        {
            // Replaces whatever EnginesStatus the query string bound with the value from
            // GetEnginesStatus, so only the other AvSettings fields come from the request. The
            // zero-duration output cache on this action keeps each call from being answered with a
            // cached copy of an older status.
            settings.EnginesStatus = GetEnginesStatus();

            return PartialView("AvEnginesConfigModal", settings);
        }

        /// <summary>
        /// Builds one generic pick list whose content depends on type: flat SingleItems, each
        /// tagged with a Category, plus optional GroupingItems the view can group them under.
        /// panelName is not used for the lookup and only passes through to the view.
        /// </summary>
        public ActionResult MultipleSelectItemModal(MultipleSelectModalType type, string panelName)
        {
            // Starting from an empty modal means a type matched by no case still renders the view,
            // with no items and no ViewBag.Title.
            var objModal = new MultipleSelectModal();

            switch (type)
            {
                case MultipleSelectModalType.ForApplication:
                    // The application list comes from one call with fixed arguments, so the modal
                    // shows only what that call returns.
                    var apps = ApplicationsSettingsService.GetAllApplications(0, 1500);
                    // Each application becomes one item, and GroupBy yields one grouping item per
                    // distinct Category; for example, applications in categories Chat, Mail and
                    // Chat give three items and two groups, Chat and Mail. Both are deferred LINQ
                    // queries over apps and run when the view enumerates them.
                    objModal = new MultipleSelectModal
                    {
                        ModalFor = type,
                        SingleItems = apps.Select(app => new SingleItem
                        {
                            Name = app.Name,
                            Category = app.Category
                        }),
                        GroupingItems = apps.GroupBy(g => g.Category).Select(item => new GroupingItem
                        {
                            Name = item.Key
                        })
                    };
                    // ViewBag.Title is set separately in every case, so a new modal type needs its
                    // own title here.
                    ViewBag.Title = "Select Applications";
                    break;
                case MultipleSelectModalType.ForWebCat:
                    var categories = ReportSettingsService.GetWebsiteCategoryGroups();
                    // Website categories come as groups: SelectMany flattens each group's
                    // Categories into items whose Category is the group's name. A group "Social"
                    // holding two categories gives two items, both with Category "Social", and one
                    // grouping item "Social".
                    objModal = new MultipleSelectModal
                    {
                        ModalFor = type,
                        SingleItems = categories
                            .SelectMany((CategoryType cg) => cg.Categories
                                .Select(c => new SingleItem
                                {
                                    Name = c.Name,
                                    Category = cg.Name
                                })),
                        GroupingItems = categories
                            .Select(item => new GroupingItem
                            {
                                Name = item.Name
                            })
                    };
                    ViewBag.Title = "Select Website Categories";
                    break;
                case MultipleSelectModalType.ForAppCat:
                    var appCategories = ApplicationsSettingsService.GetApplicationsCategory();
                    // Application categories are plain strings, so each one becomes an item that
                    // is its own Category. Only SingleItems is filled; GroupingItems keeps
                    // whatever the model's initializer leaves.
                    objModal = new MultipleSelectModal
                    {
                        ModalFor = type,
                        SingleItems = appCategories
                        .Select(cg => new SingleItem
                                {
                                    Name = cg,
                                    Category = cg
                                })
                    };
                    ViewBag.Title = "Select Application Categories";
                    break;
                case MultipleSelectModalType.ForFiles:
                    var files = FileTypeSettingsService.GetScanningFileCategories();
                    // File types are flattened the same way as website categories: each FileType
                    // in a category becomes an item carrying the category name, and each category
                    // becomes a grouping item.
                    objModal = new MultipleSelectModal
                    {
                        ModalFor = type,
                        SingleItems = files.CategoriesList
                            .SelectMany((FileTypeCategory cfg) => cfg.FileTypes
                                .Select(c => new SingleItem
                                {
                                    Name = c.Name,
                                    Category = cfg.Name
                                })),
                        GroupingItems = files.CategoriesList.Select(item => new GroupingItem
                        {
                            Name = item.Name
                        })
                    };
                    ViewBag.Title = "Select File Types";
                    break;
                case MultipleSelectModalType.ForFilesCat:
                    // This uses the same service call as ForFiles but stops at the category level,
                    // so each file category is offered as a single item named after itself.
                    var filecats = FileTypeSettingsService.GetScanningFileCategories();
                    objModal = new MultipleSelectModal
                    {
                        ModalFor = type,
                        SingleItems = filecats.CategoriesList
                            .Select(c => new SingleItem
                            {
                                Name = c.Name,
                                Category = c.Name
                            })
                    };
                    ViewBag.Title = "Select File Type Categories";
                    break;
            }
            // panelName reaches the view only through ViewBag and is passed along unchanged.
            ViewBag.PanelName = panelName;
            return PartialView("MultipleSelectItemModal", objModal);
        }

        public ActionResult AddToExistingPolicyModal(string urlToAdd)
        {
            // Local policies are listed with exactly one fixed policy ID filtered out by Guid
            // comparison. Each remaining service summary is copied into the Manage-area
            // PolicySummary, carrying over only ID, Name, Action and Enabled.
            var unifiedList = FilterRuleSettingsService.GetAllUnifiedPolicySummary().Where(np => !np.ID.Equals(new Guid("3a36d601-be4d-4bec-890c-64d53553f661"))).Select(p => new PolicySummary
            {
                ID = p.ID,
                Name = p.Name,
                Action = p.Action,
                Enabled =p.Enabled
            });

            // From the remote rules, only those whose RuleType is DepartmentRule are offered,
            // projected into the same four-field PolicySummary so the view can render both lists
            // alike.
            var remoteUnifiedList = RemoteRulesSettingsService.GetAllUnifiedPolicySummary()
                .Where(np => np.RuleType == RuleType.DepartmentRule)
                .Select(p => new PolicySummary
                {
                    ID = p.ID,
                    Name = p.Name,
                    Action = p.Action,
                    Enabled = p.Enabled
                });

            ViewBag.UrlToAdd = urlToAdd;
            // The view receives a Tuple whose Item1 is the local list and Item2 the remote list,
            // so swapping the argument order here would swap the lists in the view. The URL being
            // added reaches the view through ViewBag.UrlToAdd rather than the model.
            return PartialView("AddToExistingPolicy", Tuple.Create(unifiedList, remoteUnifiedList));
        }

        public ActionResult SystemPolicyWarningModal(RuleType ruleType)
        {
            // Each of the three system rule types maps to its own warning view, and every one is
            // given false as its model. Any other RuleType falls to the default branch, which
            // returns null instead of a view.
            switch (ruleType)
            {
                case RuleType.Default:
                    return PartialView("DefaultWarningPolicyModal", false);
                case RuleType.Whitelist:
                    return PartialView("WhitelistPolicyWarningModal", false);
                case RuleType.Blacklist:
                    return PartialView("BlacklistPolicyWarningModal", false);
                default:
                    return null;
            }
        }

        /// <summary>
        /// PartialView() with no name resolves the view from the action name, so each tutorial
        /// modal must have a view named exactly like its action.
        /// </summary>
        public System.Web.Mvc.ActionResult PolicyManageTutorialModal()
        {
            return PartialView();
        }

        public System.Web.Mvc.ActionResult PolicyCreateTutorialModal()
        {
            return PartialView();
        }

        public System.Web.Mvc.ActionResult PolicyEditTutorialModal()
        {
            return PartialView();
        }
    }
}
