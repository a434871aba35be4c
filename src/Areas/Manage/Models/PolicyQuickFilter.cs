/*
 * Describes a policy quick filter, and ToString renders a short summary of what it matches. Only
 * URL, Application and UserName appear in that text.
 */
using System.Collections.Generic;
using LANDETRO.WebMonitor.UI.Services.Models;
using System.Web;
using System.Text;
using System.Linq;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    public class PolicyQuickFilter
    {
        public string PolicyID { get; set; }
        public string Title { get; set; }
        public FilterAction PolicyAction { get; set; }
        public string URL { get; set; }
        public string Application { get; set; }
        public string UserName { get; set; }

        public override string ToString()
        {
            string andFilteringDelimiter = string.Format(" {0} ", Resources.Resources.And.ToLower());
            // The first Format inserts a literal {0} after the lowercased linking word. The second
            // Format, at the user step, fills that placeholder with UserName.
            string forUser = string.Format(" {0} {1}",
                Resources.Resources.ForLinkingWord.ToLower(), "{0}");

            List<string> filteringList = new List<string>();

            StringBuilder filteringString = new StringBuilder();

            if (!string.IsNullOrEmpty(URL))
            {
                filteringList.Add(URL);
            }

            if (!string.IsNullOrEmpty(Application))
            {
                filteringList.Add(Application);
            }

            // With URL "a.com" and Application "app" this gives "a.com <and> app". With only
            // UserName "bob" set, the result is " <for> bob" with a leading space. With nothing
            // set, the result is empty.
            if (filteringList.Count() > 0)
            {
                filteringString.Append(string.Join(
                andFilteringDelimiter, filteringList));
            }

            if (!string.IsNullOrEmpty(UserName))
            {
                filteringString.Append(string.Format(forUser, UserName));
            }

            return filteringString.ToString();
        }
    }
}
