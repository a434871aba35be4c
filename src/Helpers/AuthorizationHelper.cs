/*
 * Caches each session's authorization rule and answers permission questions from it. Every Can*
 * query goes through GetAuthorizationRule, which calls SetAuthorizationRule to reload the rule
 * from the service when the session's stored SID or host address no longer matches the current
 * Windows identity and request, or when the session's revision Guid differs from the
 * application-wide one. SetAuthorizationRulesChanged replaces the application Guid, which makes
 * every session reload on its next query. The identity sent to the service carries a client
 * address that comes from forwarded-for data only when the direct peer is a loopback address.
 */
using LANDETRO.WebMonitor.UI.Services;
using LANDETRO.WebMonitor.UI.Services.Models;
using System;
using System.Collections.Generic;
using System.Net;
using System.Web;
using Stubs.Servers;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    public static class AuthorizationHelper
    {
        /// <summary>
        /// Key names for session and application state; the ruleRevision key is used in both
        /// stores.
        /// </summary>
        private const string userAccess = "UserAccess";
        private const string ruleRevision = "RuleRevision";
        private const string userIP = "UserIP";
        private const string userSid = "UserSid";
        private const string authenticationState = "AuthenticationState";
        private const string forwardedForHeader = "X-FORWARDED-FOR";
        private const string forwardedForServerVariable = "HTTP_X_FORWARDED_FOR";

        /// <summary>
        /// Reloads only when a cached value is missing or stale. The stored IP is compared against
        /// the raw UserHostAddress, not the forwarded address sent to the service.
        /// </summary>
        public static void SetAuthorizationRule(HttpContextBase context, AuthorizationService service)
        {
            //Check to make sure the authorization rules are up to date
            if (context.Session[userSid] == null ||
                !context.Session[userSid].ToString().Equals(WindowsSignIn.Identity.User.Value, StringComparison.InvariantCultureIgnoreCase) ||
                context.Session[userIP] == null ||
                !context.Session[userIP].ToString().Equals(context.Request.UserHostAddress, StringComparison.InvariantCultureIgnoreCase) ||
                context.Session[userAccess] == null ||
                context.Application[ruleRevision] == null ||
                context.Session[ruleRevision] == null ||
                !((Guid)context.Application[ruleRevision]).Equals((Guid)context.Session[ruleRevision]))
            {
                var identity = new LoginUserIdentity
                {
                    Name = WindowsSignIn.Identity.Name,
                    Sid = WindowsSignIn.Identity.User.Value,
                    IPAddress = GetClientIPAddress(context)
                };

                context.Session[userAccess] = service.GetAuthorizationData(identity);

                // The first load in the application creates the revision, so the session copy made
                // below can match it.
                if (context.Application[ruleRevision] == null)
                {
                    context.Application[ruleRevision] = Guid.NewGuid();
                }

                // Copying the revision after the load marks this session's rule as current until
                // SetAuthorizationRulesChanged issues a new Guid.
                context.Session[ruleRevision] = context.Application[ruleRevision];
                context.Session[userSid] = WindowsSignIn.Identity.User.Value;
                context.Session[userIP] = context.Request.UserHostAddress;
            }
        }

        /// <summary>
        /// The refresh check runs before the read, so the returned rule is never older than the
        /// current revision.
        /// </summary>
        public static AuthorizationRule GetAuthorizationRule(HttpContextBase context, AuthorizationService service)
        {
            AuthorizationHelper.SetAuthorizationRule(context, service);
            return context.Session[userAccess] as AuthorizationRule;
        }

        /// <summary>
        /// A fresh Guid cannot equal any session's stored copy, so every session reloads its rule
        /// on its next check.
        /// </summary>
        public static void SetAuthorizationRulesChanged(HttpContextBase context)
        {
            context.Application[ruleRevision] = Guid.NewGuid();
        }

        public static bool CanViewDashboards(HttpContextBase context, AuthorizationService service)
        {
            AuthorizationRule rules = GetAuthorizationRule(context, service);
            return rules.AuthorizationAccess.ViewDashboards;
        }

        /// <summary>
        /// Declared as an extension method, so it can be called as context.CanViewReports(service);
        /// the non-extension Can* methods must be called through the class.
        /// </summary>
        public static bool CanViewReports(this HttpContextBase context, AuthorizationService service)
        {
            AuthorizationRule rules = GetAuthorizationRule(context, service);
            return rules.AuthorizationAccess.ViewReports;
        }

        public static bool CanEditReports(this HttpContextBase context, AuthorizationService service)
        {
            AuthorizationRule rules = GetAuthorizationRule(context, service);
            return rules.AuthorizationAccess.EditReports;
        }

        public static bool CanViewSettings(HttpContextBase context, AuthorizationService service)
        {
            AuthorizationRule rules = GetAuthorizationRule(context, service);
            return rules.AuthorizationAccess.ViewSettings;
        }

        public static bool CanViewQuarantine(HttpContextBase context, AuthorizationService service)
        {
            AuthorizationRule rules = GetAuthorizationRule(context, service);
            return rules.AuthorizationAccess.ViewQuarantine;
        }

        public static bool CanViewRealTimeTraffic(HttpContextBase context, AuthorizationService service)
        {
            AuthorizationRule rules = GetAuthorizationRule(context, service);
            return rules.AuthorizationAccess.ViewRealTimeTraffic;
        }

        public static bool CanViewQuotas(HttpContextBase context, AuthorizationService service)
        {
            AuthorizationRule rules = GetAuthorizationRule(context, service);
            return rules.AuthorizationAccess.ViewQuotas;
        }

        /// <summary>
        /// Returns the rule's list of user ids rather than a bool.
        /// </summary>
        public static IEnumerable<long> CanViewDataFor(this HttpContextBase context, AuthorizationService service)
        {
            AuthorizationRule rules = GetAuthorizationRule(context, service);
            return rules.ViewDataForUsers;
        }

        /// <summary>
        /// Gets the IP address of the client machine given the HttpContext
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private static string GetClientIPAddress(HttpContextBase context)
        {
            //For IIS 7+ (including IIS 7.5), the Request.UserHostAddress is not always the machine originating the request.
            //This happens when a load balancer or reverse proxy sits in front of the website.
            //Unfortunately, there's no "nice" Request object to lookup this information, but we can pull it out of the server variables if available

            string ipAddress = context.Request.UserHostAddress;

            // Only a proxy on this machine is trusted to name the client: from anywhere else the
            // header is the client's own claim.
            IPAddress peer;
            if (!IPAddress.TryParse(ipAddress, out peer) || !IPAddress.IsLoopback(peer))
            {
                return ipAddress;
            }

            // The server variable takes precedence over the request header. The value is returned
            // as is, so a forwarded-for list of several comma-separated addresses is not split.
            if (!String.IsNullOrWhiteSpace(context.Request.ServerVariables[forwardedForServerVariable]))
            {
                ipAddress = context.Request.ServerVariables[forwardedForServerVariable];
            }
            else if (!String.IsNullOrWhiteSpace(context.Request.Headers[forwardedForHeader]))
            {
                ipAddress = context.Request.Headers[forwardedForHeader];
            }

            // When neither forwarded value is present, the loopback address itself is returned.
            return ipAddress;
        }
    }
}
