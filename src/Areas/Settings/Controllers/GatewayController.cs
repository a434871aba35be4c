/*
 * Serves the gateway settings page, where the gateway is switched on or off and its incoming
 * network device is picked, and the pages and Ajax calls that add, edit, remove, toggle and
 * reorder interceptor filtering policies. The page shows device descriptions, but the stored
 * settings hold device names, so the private helpers translate in both directions through
 * NetworkService. Every policy operation is passed to the lazily built InterceptorPoliciesStore.
 * The policy list reaches the settings view through ViewBag.InterceptorFilteringPolicies, so each
 * action that renders that view reloads the list first.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Mvc;
    using Infrastructure;
    using Models;
    using LANDETRO.WebMonitor.UI.Helpers;
    using Services.PolicySettings;
    using LANDETRO.WebMonitor.UI.Services.Network;

    [ViewSettingsAuthorize]
    public class GatewayController : Infrastructure.ControllerBase
    {
        /// <summary>
        /// Created on first use of Value, so PolicySettingsService is read at that point rather
        /// than during construction, and a request that never touches policies never builds the
        /// store.
        /// </summary>
        private Lazy<InterceptorPoliciesStore> PoliciesStore;

        public GatewayController()
        {
            PoliciesStore = new Lazy<InterceptorPoliciesStore>(() =>
            {
                return new InterceptorPoliciesStore(this.PolicySettingsService);
            });
        }

        #region Private methods

        /// <summary>
        /// Turns the stored device name into the description shown in the drop-down. A null or
        /// empty name, or a name that no device has, gives "", so the view shows no selection.
        /// </summary>
        private string GetSelectedDevice(string selectedDeviceName)
        {
            var devices = NetworkService.GetNetworkDevices();
            if (string.IsNullOrEmpty(selectedDeviceName))
            {
                return "";
            }
            // Matching uses string.Equals, so it is case-sensitive and ordinal.
            var device = devices.FirstOrDefault(d => d.DeviceName.Equals(selectedDeviceName));
            if (null != device)
            {
                return device.DeviceDescription;
            }
            //If specified device was not found by device name then clear selection
            return "";
        }

        /// <summary>
        /// Lists the descriptions of all current network devices, in the order NetworkService
        /// returns them.
        /// </summary>
        private IEnumerable<string> GetAvaliableDevicesDescription()
        {
            IEnumerable<NetworkDevice> devices = NetworkService.GetNetworkDevices();
            List<string> deviceDescriptionList = new List<string>();
            foreach (var device in devices)
            {
                deviceDescriptionList.Add(device.DeviceDescription);
            }
            return deviceDescriptionList;
        }

        /// <summary>
        /// Reverse of GetSelectedDevice: finds the first device whose description equals the posted
        /// text and returns its name. A null or empty description gives "".
        /// </summary>
        private string GetDeviceNameFromDescription(string description)
        {
            IEnumerable<NetworkDevice> devices = NetworkService.GetNetworkDevices();
            if (!string.IsNullOrEmpty(description))
            {
                return devices.FirstOrDefault(d => d.DeviceDescription.Equals(description)).DeviceName;
            }
            else return "";
        }

        #endregion

        #region Gateway action methods
        /// <summary>
        /// Start page for gateway options
        /// </summary>
        /// <returns>Start page</returns>
        [HttpGet]
        public ActionResult Index()
        {
            // The model carries device descriptions, not names, so the drop-down can show readable
            // entries.
            GatewaySettings resultObject = new GatewaySettings();
            LANDETRO.WebMonitor.UI.Services.GatewaySettings.GatewaySettingsData gatewaySettingsData = GatewaySettingsService.GetGatewaySettings();
            resultObject.IsActive = gatewaySettingsData.Enabled;
            resultObject.AvailableDevices = GetAvaliableDevicesDescription();
            resultObject.SelectedDevice = GetSelectedDevice(gatewaySettingsData.IncomingInterface);
            ViewBag.InterceptorFilteringPolicies = PoliciesStore.Value.GetPoliciesList();
            return View(resultObject);
        }
        /// <summary>
        /// Start page for gateway options POST method
        /// </summary>
        /// <param name="gatewaySettings">Gateway Object</param>
        /// <returns>Start page</returns>
        [ValidateAntiForgeryToken]
        [HttpPost]
        public ActionResult Index(GatewaySettings gatewaySettings)
        {
            // Any exception below, including one from the device lookup or the settings update, is
            // caught and shown on the form.
            try
            {
                // When model binding fails, AvailableDevices and the policy list are filled in
                // before the view is returned.
                if (!this.TryUpdateModel(gatewaySettings))
                {
                    gatewaySettings.AvailableDevices = GetAvaliableDevicesDescription();
                    ViewBag.InterceptorFilteringPolicies = PoliciesStore.Value.GetPoliciesList();
                    return View(gatewaySettings);
                }
                // Loads the current stored settings and overwrites only Enabled and
                // IncomingInterface, so every other field is saved back unchanged.
                LANDETRO.WebMonitor.UI.Services.GatewaySettings.GatewaySettingsData gatewaySettingsData = GatewaySettingsService.GetGatewaySettings();
                gatewaySettingsData.Enabled = gatewaySettings.IsActive;
                // The form posts a description, which is converted back to a device name before it
                // is stored.
                gatewaySettingsData.IncomingInterface = GetDeviceNameFromDescription(gatewaySettings.SelectedDevice);
                ViewBag.InterceptorFilteringPolicies = PoliciesStore.Value.GetPoliciesList();

                GatewaySettingsService.UpdateGatewaySettings(gatewaySettingsData);
                // The device list is rebuilt after saving so the redisplayed page has its
                // drop-down filled.
                gatewaySettings.AvailableDevices = GetAvaliableDevicesDescription();
                
                return View(gatewaySettings);
            }
            catch (Exception ex)
            {
                // The message is attached to the SelectedDevice key, so it is shown next to the
                // device field.
                this.ModelState.AddModelError("SelectedDevice", ex.Message);
                ViewBag.InterceptorFilteringPolicies = PoliciesStore.Value.GetPoliciesList();
                // The view enumerates AvailableDevices, so a null list is replaced with an empty
                // one.
                if (gatewaySettings.AvailableDevices == null)
                {
                    gatewaySettings.AvailableDevices = new List<string>();
                }

                return View(gatewaySettings);
            }
        }
        #endregion

        #region Filtering settings for gateway
        /// <summary>
        /// Gets selected filtering policy data by policy unique ID
        /// </summary>
        /// <param name="policyId">Interceptor policy unique ID</param>
        /// <returns>View of selected policy(Add, Edit)</returns>
        [HttpGet]
        public ActionResult GatewayFilteringPolicy(Guid policyId)
        {
            InterceptorFilterPolicy policy = null;
            // Guid.Empty means "add": the form opens with a blank, enabled Allow policy for TCP
            // and UDP. Any other id loads the stored policy for editing.
            if (policyId == Guid.Empty)
            {
                policy = new InterceptorFilterPolicy()
                {
                    Id = policyId,
                    Action = GatewayPolicyActionType.Allow,
                    PolicyName = "",
                    PolicyEnabled = true,
                    PolicyDescription = "",
                    IsDefault = false,
                    Protocol = GatewayPolicyProtocolType.TCPandUDP
                };
            }
            else
            {
                policy = PoliciesStore.Value.GetPolicy(policyId);
            }
            
            // Adding and editing share the InterceptorFilteringPolicy view.
            return View("InterceptorFilteringPolicy",policy);
        }

        /// <summary>
        /// Adds interceptor filtering policy data
        /// </summary>
        /// <param name="filterPolicy">Filter policy object</param>
        /// <returns>Redirect to Index action method (Filtering settings)</returns>
        [ValidateAntiForgeryToken]
        [HttpPost]
        public ActionResult SubmitPolicy(InterceptorFilterPolicy filterPolicy)
        {
            // The store converts the posted policy and records conversion errors in ModelState. It
            // saves only when ModelState holds no errors at all.
            PoliciesStore.Value.SubmitPolicy(filterPolicy, ModelState);
            if (ModelState.IsValid)
            {
                GatewaySettings resultObject = new GatewaySettings();
                LANDETRO.WebMonitor.UI.Services.GatewaySettings.GatewaySettingsData gatewaySettingsData = GatewaySettingsService.GetGatewaySettings();
                resultObject.IsActive = gatewaySettingsData.Enabled;
                resultObject.AvailableDevices = GetAvaliableDevicesDescription();
                resultObject.SelectedDevice = GetSelectedDevice(gatewaySettingsData.IncomingInterface);
                ViewBag.InterceptorFilteringPolicies = PoliciesStore.Value.GetPoliciesList();

                // On success the browser is redirected to Index, which rebuilds the settings page
                // from stored data.
                return RedirectToAction("Index");
            }
            else
            {
                // On failure the form is shown again with the values the user entered and the
                // recorded errors.
                return View("InterceptorFilteringPolicy", filterPolicy);
            }
        }

        /// <summary>
        /// Removes interceptor filtering policy
        /// </summary>
        /// <param name="policyId">Interceptor policy unique ID</param>
        [AjaxOnly]
        public void RemoveInterceptorFilteringPolicy(Guid policyId)
        {
            // An Ajax-only action with no return value; the request gets an empty response once
            // the store has written the list back.
            PoliciesStore.Value.RemovePolicy(policyId);
        }

        /// <summary>
        /// Changes current interceptor filtering policy state
        /// </summary>
        /// <param name="policyId">Interceptor policy unique ID</param>
        [AjaxOnly]
        public void UpdateFilteringPolicy(Guid policyId)
        {
            // Each call flips the policy between active and inactive, so two identical calls
            // restore the original state.
            PoliciesStore.Value.ChangePolicyState(policyId);
        }

        /// <summary>
        /// Changes interceptor filtering policy order
        /// </summary>
        /// <param name="policyIds">Interceptor policy unique IDs</param>
        /// <param name="order">Interceptor policy order</param>
        [AjaxOnly]
        public void SaveOrderInterceptorFilteringPolicy(IEnumerable<Guid> policyIds, IEnumerable<int> order)
        {
            // The store rebuilds the saved list in the order of policyIds.
            PoliciesStore.Value.ReorderPolicies(policyIds, order);
        }
    }
    #endregion
}
