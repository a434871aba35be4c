using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using LANDETRO.WebMonitor.UI.Common.Extensions;
using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Controllers
{
    public partial class HelperController : LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase
    {
        /// <summary>
        /// Gets a filtered applications list.
        /// </summary>
        /// <param name="searchTerm">A String - term to search by.</param>
        /// <returns>A List of strings(application names) that start by specified term.</returns>
        /// <!--s-->
        /// <example>
        /// GetApplicationsList("VE") returns: [ "Venus Browser", "Venus Browser Installer", "Venus Factory" ]
        /// </example>
        /// <!--e-->
        [Infrastructure.AjaxOnly]
        [OutputCache(CacheProfile = "Default")]
        public ActionResult GetApplicationsList(string searchTerm)
        {
            // searchTerm is required here: a null term throws before any filtering, unlike the
            // user, e-mail and group lookups that return the full list for a blank term.
            // Lowercasing has no effect on the match because the comparison already ignores case.
            IEnumerable<string> filteredApplications = GetApplications().Where(item => item.StartsWith(searchTerm.ToLower(), StringComparison.InvariantCultureIgnoreCase));
            return Json(filteredApplications.OrderBy(s => s), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Gets a filtered applications categories list.
        /// </summary>
        /// <param name="searchTerm">A String - term to search by.</param>
        /// <returns>A List of strings(application categories names) that start by specified term.</returns>
        /// <!--s-->
        /// <example>
        /// GetApplicationsCategoryList("Se") returns: [ "Security", "Server Applications", "Software Errors & Custom Applications" ]
        /// </example>
        /// <!--e-->
        [Infrastructure.AjaxOnly]
        [OutputCache(CacheProfile = "Default")]
        public ActionResult GetApplicationsCategoryList(string searchTerm)
        {
            // A null searchTerm throws here; the comparison ignores case, so lowercasing the term
            // does not change which names match.
            IEnumerable<string> filteredApplicationsCategory = GetApplicationsCategory().Where(item => item.StartsWith(searchTerm.ToLower(), StringComparison.InvariantCultureIgnoreCase));
            return Json(filteredApplicationsCategory.OrderBy(s => s), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Gets a filtered website categories list.
        /// </summary>
        /// <param name="searchTerm">A String - term to search by.</param>
        /// <returns>A List of website categories names.</returns>
        /// <!--s-->
        /// <example>
        /// GetWebsiteCategories("Ps") returns: [ "Pss - Shopping and Auction", "Public Information", "Pss - Information Security" ]
        /// </example>
        /// <!--e-->
        [Infrastructure.AjaxOnly]
        [OutputCache(CacheProfile = "Default")]
        public ActionResult GetWebsiteCategories(string searchTerm)
        {
            // "WebMonitor Updates" is appended to the service list so it can be picked like any
            // other category, and it is matched and sorted together with the rest.
            IEnumerable<string> categories = ReportSettingsService.GetWebsiteCategories().AddOne("WebMonitor Updates");
            // A null, empty or whitespace term skips filtering and returns every category, sorted.
            if(!string.IsNullOrWhiteSpace(searchTerm))
                categories = categories.Where(item => item.StartsWith(searchTerm.ToLower(), StringComparison.InvariantCultureIgnoreCase));
            return Json(categories.OrderBy(s => s), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Not output-cached, so each call reads the current network users; a blank term returns
        /// all of them.
        /// </summary>
        [Infrastructure.AjaxOnly]
        public ActionResult GetAllUsers(string searchTerm)
        {
            IEnumerable<string> users = NetworkService.GetNetworkUsers();
            if(!string.IsNullOrWhiteSpace(searchTerm))
                users = users.Where(item => item.StartsWith(searchTerm.ToLower(), StringComparison.InvariantCultureIgnoreCase));
            return Json(users.OrderBy(s => s), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Not output-cached, so each call reads the current network e-mails; a blank term returns
        /// all of them.
        /// </summary>
        [Infrastructure.AjaxOnly]
        public ActionResult GetAllEmails(string searchTerm)
        {
            IEnumerable<string> emails = NetworkService.GetNetworkEmails();
            if(!string.IsNullOrWhiteSpace(searchTerm))
                emails = emails.Where(item => item.StartsWith(searchTerm.ToLower(), StringComparison.InvariantCultureIgnoreCase));
            return Json(emails.OrderBy(s => s), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns group names; a blank term
        /// returns every group.
        /// </summary>
        [Infrastructure.AjaxOnly]
        public ActionResult GetAllGroups(string searchTerm)
        {
            IEnumerable<string> groups = NetworkService.GetNetworkGroups();
            if(!string.IsNullOrWhiteSpace(searchTerm))
                groups = groups.Where(item => item.StartsWith(searchTerm.ToLower(), StringComparison.InvariantCultureIgnoreCase));
            return Json(groups.OrderBy(s => s), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Gets a filtered file types categories list.
        /// </summary>
        /// <param name="searchTerm">A String - term to search by.</param>
        /// <returns>A List of strings(file type categories names) that start by specified term.</returns>
        /// <!--s-->
        /// <example>
        /// GetFileTypeCategories("Do") returns: [ "Document File", "Document File (supports macros)", "Disk Driver File" ]
        /// </example>
        /// <!--e-->
        [Infrastructure.AjaxOnly]
        [OutputCache(CacheProfile = "Default")]
        public JsonResult GetFileTypeCategories(string searchTerm)
        {
            // The term is passed to StartsWith as given, so a null term throws; an empty term
            // matches every category.
            IEnumerable<string> filteredCategories = GetFileTypeCategories().Where(f => f.StartsWith(searchTerm, StringComparison.InvariantCultureIgnoreCase));
            return Json(filteredCategories.OrderBy(s => s), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Gets a filtered file types list.
        /// </summary>
        /// <param name="searchTerm">A String - term to search by.</param>
        /// <returns>A List of strings(file types names) that start by specified term.</returns>
        /// <!--s-->
        /// <example>
        /// GetFileTypes("1") returns: [ "123 Lotus 1-2-3 Worksheet", "155 DOSCODE.155 Executable" ]
        /// </example>
        /// <!--e-->
        [Infrastructure.AjaxOnly]
        [OutputCache(CacheProfile = "Default")]
        public JsonResult GetFileTypes(string searchTerm)
        {
            // A null term throws; an empty term matches every file type, since every string starts
            // with the empty string.
            IEnumerable<string> filteredTypes = GetFileTypes().Where(f => f.StartsWith(searchTerm, StringComparison.InvariantCultureIgnoreCase));
            return Json(filteredTypes.OrderBy(s => s), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Gets a filtered custom file types list.
        /// </summary>
        /// <param name="searchTerm">A String - term to search by.</param>
        /// <returns>A List of strings(custom file types names) that start by specified term.</returns>
        /// <!--s-->
        /// <example>
        /// GetCustomFileTypes("12") returns: [ "1200/4" ]
        /// </example>
        /// <!--e-->
        [Infrastructure.AjaxOnly]
        public JsonResult GetCustomFileTypes(string searchTerm)
        {
            // Not output-cached, because custom types change through the manage dialog. Only
            // MimeTypeReported is matched and returned, so two entries with the same value appear
            // twice.
            var types = FileTypeSettingsService
                .GetCustomFileTypes()
                .Where(f => f.MimeTypeReported.StartsWith(searchTerm, StringComparison.InvariantCultureIgnoreCase))
                .Select(d => d.MimeTypeReported);

            return Json(types.OrderBy(s => s), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Gets a list of policies without the current policy - used to see if the policy name is used already. 
        /// </summary>
        /// <param name="poliyId">A Guid - id of the current policy.</param>
        /// <returns>A List of the names of all the other policies.</returns>
        [Infrastructure.AjaxOnly]
        public JsonResult GetOtherPolicyNames(Guid? poliyId)
        {
            // With no id, Guid.Empty is used, so no policy is excluded unless one has that ID and
            // every name is returned.
            var id = poliyId.HasValue ? poliyId : Guid.Empty;

            // The current policy is left out so the client can check a new name for clashes with
            // other policies without flagging the policy's own name.
            var policyNames = FilterRuleSettingsService.GetAllUnifiedPolicy().Exclude(p => p.ID == id).Select(pn => pn.Name);
            return Json(policyNames.OrderBy(s => s), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Gets a filtered policy name list for example policies.
        /// </summary>
        /// <param name="searchTerm">A String - term to search by.</param>
        /// <returns>A List of strings(policy names) that start by specified term.</returns>
        /// <!--s-->
        /// <example>
        /// GetPolicyNames("C") returns: [ "Communication Protocols", "Content Types", "Costume Allow(edited)" ]
        /// </example>
        /// <!--e-->
        [Infrastructure.AjaxOnly]
        public JsonResult GetPolicyNames(string searchTerm)
        {
            // A null term throws, and so does a policy with a null Name.
            var policyNames = FilterRuleSettingsService.GetAllUnifiedPolicy().Where(p => p.Name.StartsWith(searchTerm, StringComparison.InvariantCultureIgnoreCase)).Select(pn => pn.Name);
            return Json(policyNames.OrderBy(s => s), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Gets a list of search engines ordered by name.
        /// </summary>
        /// <returns>A List of strings(search engine names).</returns>
        /// <!--s-->
        /// <example>
        /// GetSearchEngines() returns: [ "Ask.Com", "Bing", "DuckDuckGo", "Google.."]
        /// </example>
        /// <!--e-->
        [Infrastructure.AjaxOnly]
        [OutputCache(CacheProfile = "Default")]
        public ActionResult GetSearchEngines()
        {
            // The result is sorted by name twice; the final order is the same as that of the first
            // sort.
            var names = GeneralSettingsService.GetSearchEngines().OrderBy(sn => sn.Name).Select(se => se.Name);

            return Json(names.OrderBy(s => s), JsonRequestBehavior.AllowGet);
        }

        [Infrastructure.AjaxOnly]
        [OutputCache(CacheProfile = "Default")]
        public ActionResult GetPolicyActions(string searchTerm)
        {
            // The only actions offered are the two fixed words; for example, "w" matches only
            // "Warned". A null term throws.
            var actionNames = new[]{"Blocked","Warned"}.Where(f => f.StartsWith(searchTerm, StringComparison.InvariantCultureIgnoreCase)).Select(t=>t);
            return Json(actionNames.OrderBy(s => s), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Sets the flag that indicates if the do not show warning should be visible.
        /// </summary>
        /// <param name="ruleType">The type of policy the flag belongs to.</param>
        /// <param name="status"> boolean - tells if the flag is enabled or not.</param>
        /// <!--a-->
        /// <section>
        /// <table>
        /// <tr>
        /// <td>Type</td>
        /// <td>Status</td>
        /// <td>Description</td>
        /// </tr>
        /// <tr>
        /// <td>RuleType</td>
        /// <td>Default</td>
        /// <td>Enables/Disables the do not show modal for default policy.</td>
        /// </tr>
        /// <tr>
        /// <td></td>
        /// <td>AlwaysBlock</td>
        /// <td>Enables/Disables the do not show modal for blacklist policy.</td>
        /// </tr>
        /// <tr>
        /// <td></td>
        /// <td>AlwaysAllow</td>
        /// <td>Enables/Disables the do not show modal for whitelist policy.</td>
        /// </tr>
        /// <tr>
        /// <td></td>
        /// <td>Regular</td>
        /// <td>Enables/Disables the edit policy tutorial for regular policy.</td>
        /// </tr>
        /// </table>
        /// </section>
        /// <!--e-->
        [Infrastructure.AjaxOnly]
        public void SetDoNotShowForWarningModal(RuleType ruleType, bool status)
        {
            // Read-modify-write: the whole flag set is loaded, one flag is changed, and the whole
            // set is saved. Two requests at the same moment can overwrite each other's change.
            var flags = GeneralSettingsService.GetWarningModalShowFlags();
            switch (ruleType)
            {
                // Unknown RuleType values fall to default and change nothing, but the unchanged
                // flags are still saved.
                case RuleType.Default:
                    flags.ShowWarningForDefaultPolicy = status;
                    break;
                case RuleType.AlwaysAllow:
                    flags.ShowWarningForWhitelist = status;
                    break;
                case RuleType.AlwaysBlock:
                    flags.ShowWarningForBlacklist = status;
                    break;
                case RuleType.Regular:
                    flags.ShowEditPolicyTutorial = status;
                    break;
                default:
                    break;
            }
            GeneralSettingsService.SetWarningModalShowFlags(flags);
        }

        /// <summary>
        /// Sets the flag that indicates if the manage policies tutorial should be visible.
        /// </summary>
        /// <param name="status"> boolean - tells if the manage policies tutorial is visible or not.</param>
        [Infrastructure.AjaxOnly]
        public void SetDoNotShowManageTutorial(bool status)
        {
            // Same read-modify-write of the shared flag set as the warning modal flags.
            var flags = GeneralSettingsService.GetWarningModalShowFlags();
            flags.ShowManagePoliciesTutorial = status;
            GeneralSettingsService.SetWarningModalShowFlags(flags);
        }

        /// <summary>
        /// Sets the flag that indicates if the Create policies tutorial should be visible.
        /// </summary>
        /// <param name="status"> boolean - tells if the create policy tutorial is visible or not.</param>
        [Infrastructure.AjaxOnly]
        public void SetDoNotShowCreateTutorial(bool status)
        {
            var flags = GeneralSettingsService.GetWarningModalShowFlags();
            flags.ShowCreatePolicyTutorial = status;
            GeneralSettingsService.SetWarningModalShowFlags(flags);
        }

        /// <summary>
        /// Sets the flag that indicates if the do not show warning should be visible.
        /// </summary>
        /// <param name="status"> boolean - tells if the flag is enabled or not.</param>
        [Infrastructure.AjaxOnly]
        public void SetDoNotShowProxyAuthOffWarning(bool status)
        {
            var flags = GeneralSettingsService.GetWarningModalShowFlags();
            flags.ShowWarningForProxyAuthOff = status;
            GeneralSettingsService.SetWarningModalShowFlags(flags);
        }

        /// <summary>
        /// Stored in the same flag set as the warnings, so it is saved with the same
        /// read-modify-write.
        /// </summary>
        [Infrastructure.AjaxOnly]
        public void SetHideDisabledPolicies(bool status)
        {
            var flags = GeneralSettingsService.GetWarningModalShowFlags();
            flags.HideDisabledPolicies = status;
            GeneralSettingsService.SetWarningModalShowFlags(flags);
        }
    }
}
