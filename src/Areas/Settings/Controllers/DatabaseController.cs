/*
 * Lets settings users view and change where the monitor's data is kept: either an embedded
 * database file or a SQL Server database. The GET action loads the stored settings and maps them
 * to the view model with AutoMapper. The POST action drops validation for fields that don't apply
 * to the chosen database type and asks the service to check the target database. It turns that
 * verdict into field errors, and only with no errors does it create the schema if needed and save.
 * Two AJAX actions supply the server and database lists for the form.
 */
using LANDETRO.WebMonitor.UI.Areas.Settings.Models;
using LANDETRO.WebMonitor.UI.Infrastructure;
using ControllerBase = LANDETRO.WebMonitor.UI.Infrastructure.ControllerBase;
using LANDETRO.WebMonitor.UI.Models;
using LANDETRO.WebMonitor.UI.Services;
using System.Web.Mvc;
using System;
using System.IO;
using AutoMapper;

namespace LANDETRO.WebMonitor.UI.Areas.Settings.Controllers
{
    [ViewSettingsAuthorize]
    public class DatabaseController : ControllerBase
    {
        [HttpGet]
        public ActionResult Index()
        {
            var dbSettings = GeneralSettingsService.GetDatabaseSettings();
            var mappedSettings = Mapper.Map<UI.Services.Models.DatabaseSettings, Areas.Settings.Models.DatabaseSettings>(dbSettings);

            return View(mappedSettings);
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult Index(DatabaseSettings databaseSettings)
        {
            // Validation entries for inputs that don't apply to the chosen type are removed, so
            // errors on hidden fields can't block the save; for the embedded database all four SQL
            // Server fields go.
            if (databaseSettings.DatabaseType == DatabaseType.EmbeddedDatabase)
            {
                ModelState.Remove("SQLServerAddress");
                ModelState.Remove("UserName");
                ModelState.Remove("Password");
                ModelState.Remove("DatabaseName");
            }
            else //DatabaseType.SQLServer
            {
                ModelState.Remove("EmbededDatabasePath");
                
                // Windows authentication sends no credentials, so user name and password are not
                // validated either.
                if (databaseSettings.AuthentificationType == SQLServerAuthentificationType.WindowsAuthentification)
                {
                    ModelState.Remove("UserName");
                    ModelState.Remove("Password");
                }
            }

            var mappedSettings = Mapper.Map<DatabaseSettings, UI.Services.Models.DatabaseSettings>(databaseSettings);
            // The check runs on every post, before the IsValid test, so its status feeds both
            // error branches below and the schema creation step.
            var result = GeneralSettingsService.CheckDatabaseVersion(mappedSettings);

            if (databaseSettings.DatabaseType == DatabaseType.SQLServer)
            {
                // Any status other than these three, EmptyDatabase included, adds no error here.
                switch (result)
                {
                    case UI.Services.Models.DatabaseVerificationStatus.ConnectionFailed:
                        ModelState.AddModelError("SQLServerAddress", Resources.Resources.DatabaseLoginFailed);
                        break;
                    case UI.Services.Models.DatabaseVerificationStatus.InvalidDatabase:
                        ModelState.AddModelError("DatabaseName", Resources.Resources.DatabaseInvalid);
                        break;
                    case UI.Services.Models.DatabaseVerificationStatus.NeedsUpdate:
                        ModelState.AddModelError("DatabaseName", Resources.Resources.DatabaseOutOfDate);
                        break;
                }
            }
            // Path checks run only when the path field has no errors yet. A verification status is
            // reported only if the file's parent directory exists; otherwise the path is flagged
            // invalid whatever the check returned.
            if (databaseSettings.DatabaseType == DatabaseType.EmbeddedDatabase &&
                ModelState["EmbededDatabasePath"].Errors.Count == 0)
            {
                var parent = Path.GetDirectoryName(databaseSettings.EmbededDatabasePath);
                if (Directory.Exists(parent))
                {
                    switch (result)
                    {
                        case UI.Services.Models.DatabaseVerificationStatus.ConnectionFailed:
                            ModelState.AddModelError("EmbededDatabasePath", Resources.Resources.DatabaseConnectionUnavailable);
                            break;
                        case UI.Services.Models.DatabaseVerificationStatus.InvalidDatabase:
                            ModelState.AddModelError("EmbededDatabasePath", Resources.Resources.DatabaseInvalid);
                            break;
                        case UI.Services.Models.DatabaseVerificationStatus.NeedsUpdate:
                            ModelState.AddModelError("EmbededDatabasePath", Resources.Resources.DatabaseOutOfDate);
                            break;
                    }
                }
                else
                {
                    ModelState.AddModelError("EmbededDatabasePath", Resources.Resources.DatabaseInvalidPath);
                }
            }
            
            // A status that added an error never reaches the save; EmptyDatabase passes through
            // and gets its schema created before the settings are stored.
            if (ModelState.IsValid)
            {
                try
                {
                    //create the database schema if the database is empty
                    if (result == Services.Models.DatabaseVerificationStatus.EmptyDatabase)
                    {
                        GeneralSettingsService.CreateDatabaseSchema(mappedSettings);
                    }
                    GeneralSettingsService.SetDatabaseSettings(mappedSettings); 
                }
                catch (Exception e)
                {
                    // The form is shown again with the posted values, so the user can correct them
                    // without retyping.
                    HandleSettingsException(e);

                    return View(databaseSettings);
                }
                // Redirecting makes the GET action reload and show the settings just saved.
                return RedirectToAction("Index");
            }
            return View(databaseSettings);
        }

        [AjaxOnly]
        public ActionResult GetSQLServers()
        {
            var sqlServers = GeneralSettingsService.GetSqlServerList();
            return new JsonResult { Data = new SelectList(sqlServers) };
        }

        [AjaxOnly]
        public ActionResult GetDatabases(string sqlInstance, SQLServerAuthentificationType authentificationType, string userName, string password)
        {
           // Windows authentication lists databases through the trusted call without credentials;
           // any other type passes the typed user name and password.
           if (authentificationType == SQLServerAuthentificationType.WindowsAuthentification)
           {
             return new JsonResult { Data = GeneralSettingsService.GetTrustedDatabaseList(sqlInstance) };
           }
           else
           {
             return new JsonResult { Data = GeneralSettingsService.GetDatabaseList(sqlInstance, userName, password) };
           }
        
        }
    }
}
