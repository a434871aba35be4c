using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using LANDETRO.WebMonitor.UI.Helpers;
using LANDETRO.WebMonitor.UI.Services.Dal;
using LANDETRO.WebMonitor.UI.Services.Models;
using Microsoft.Win32;
using Mono.Data.Sqlite;

namespace LANDETRO.WebMonitor.UI.Services
{
    /// <summary>
    /// General options of the console, kept in the settings store.
    /// </summary>
    public class GeneralSettingsService
    {
        private const string SettingsOptionsName = "SettingsOptions";

        /// <summary>
        /// The stored options; the anonymization passwords are not handed out.
        /// </summary>
        public SettingsOptions GetSettingsOptions()
        {
            var options = SettingsStore.Get<SettingsOptions>(SettingsOptionsName);
            options.Password1 = null;
            options.Password2 = null;
            return options;
        }

        /// <summary>
        /// Stores the options. Turning anonymization on keeps the two passwords given with it;
        /// otherwise the stored passwords stay as they were.
        /// </summary>
        public void SetSettingsOptions(SettingsOptions options)
        {
            var stored = SettingsStore.Get<SettingsOptions>(SettingsOptionsName);
            if (!options.AnonymizationEnabled || stored.AnonymizationEnabled)
            {
                options.Password1 = stored.Password1;
                options.Password2 = stored.Password2;
            }
            SettingsStore.Set(SettingsOptionsName, options);
        }

        /// <summary>
        /// Whether the password is the first (or else the second) anonymization password.
        /// </summary>
        public bool ValidateAnonimizationPassword(bool isFirstPassword, string password)
        {
            var stored = SettingsStore.Get<SettingsOptions>(SettingsOptionsName);
            return password != null && password == (isFirstPassword ? stored.Password1 : stored.Password2);
        }

        private const string NotificationsSettingsName = "NotificationsSettings";
        private const string PostInstallFinishedName = "PostInstallFinished";
        private const string SearchEnginesSettingsName = "SearchEnginesSettings";

        /// <summary>
        /// The installer's registry key, where the database settings are kept: they can't be kept
        /// in the database they point at.
        /// </summary>
        private const string InstallKey = @"SOFTWARE\LANDETRO\WebMonitor";
        private const string DatabaseSettingsValue = "DatabaseSettings";

        /// <summary>
        /// The schema version that Schema.sql creates.
        /// </summary>
        private const int SchemaVersion = 2;

        /// <summary>
        /// The mail settings; the server password is not handed out.
        /// </summary>
        public NotificationsSettings GetNotificationsSettings()
        {
            var settings = SettingsStore.Get<NotificationsSettings>(NotificationsSettingsName);
            settings.Password = null;
            settings.AdministrativeEmails = settings.AdministrativeEmails ?? Enumerable.Empty<string>();
            return settings;
        }

        /// <summary>
        /// Stores the mail settings; without a password given the stored one stays.
        /// </summary>
        public void UpdateNotificationsSettings(NotificationsSettings settings)
        {
            settings.Password = settings.Password ?? GetNotificationsServerPassword();
            SettingsStore.Set(NotificationsSettingsName, settings);
        }

        public string GetNotificationsServerPassword()
        {
            return SettingsStore.Get<NotificationsSettings>(NotificationsSettingsName).Password;
        }

        public LoggingOptions GetLoggingSettings()
        {
            return new LoggingSettingsService().GetLoggingSettings();
        }

        /// <summary>
        /// Stores the retention periods given; the rest of the logging settings stays.
        /// </summary>
        public void UpdateLoggingSettings(LoggingOptions options)
        {
            var service = new LoggingSettingsService();
            var stored = service.GetLoggingSettings();
            stored.RetentionDays = options.RetentionDays;
            stored.DetailedRetentionDays = options.DetailedRetentionDays;
            service.UpdateLoggingSettings(stored);
        }

        /// <summary>
        /// Where the data is kept; by default the embedded database under App_Data.
        /// </summary>
        public DatabaseSettings GetDatabaseSettings()
        {
            var xml = RegistryHelper.GetValue(InstallKey, DatabaseSettingsValue, Convert.ToString);
            return string.IsNullOrEmpty(xml)
                ? new DatabaseSettings { DatabaseType = DatabaseType.Firebird, EmbededDatabasePath = Database.DefaultPath }
                : SettingsStore.FromXml<DatabaseSettings>(xml);
        }

        public void SetDatabaseSettings(DatabaseSettings settings)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(InstallKey))
            {
                key.SetValue(DatabaseSettingsValue, SettingsStore.ToXml(settings));
            }
        }

        /// <summary>
        /// Connects to the database the settings point at and tells whether it holds this
        /// program's schema (and which version), no tables at all, or something else.
        /// </summary>
        public DatabaseVerificationStatus CheckDatabaseVersion(DatabaseSettings settings)
        {
            bool isEmbedded = settings.DatabaseType != DatabaseType.SQLServer;
            if (isEmbedded && !File.Exists(settings.EmbededDatabasePath))
            {
                return DatabaseVerificationStatus.EmptyDatabase;
            }
            try
            {
                using (var connection = OpenDatabase(settings))
                {
                    var tables = Scalar(connection, isEmbedded ? "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'"
                                                               : "SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES");
                    if (tables == 0)
                    {
                        return DatabaseVerificationStatus.EmptyDatabase;
                    }
                    long version;
                    try
                    {
                        version = Scalar(connection, "SELECT MAX(Version) FROM SchemaVersion");
                    }
                    catch (Exception)
                    {
                        return DatabaseVerificationStatus.InvalidDatabase;
                    }
                    return version < SchemaVersion ? DatabaseVerificationStatus.NeedsUpdate : DatabaseVerificationStatus.Valid;
                }
            }
            catch (Exception)
            {
                return DatabaseVerificationStatus.ConnectionFailed;
            }
        }

        /// <summary>
        /// Creates this program's tables in the (empty) database the settings point at.
        /// </summary>
        public void CreateDatabaseSchema(DatabaseSettings settings)
        {
            using (var connection = OpenDatabase(settings))
            {
                Database.CreateSchema(connection);
            }
        }

        /// <summary>
        /// The SQL Server instances the network announces.
        /// </summary>
        public IEnumerable<string> GetSqlServerList()
        {
            return SqlDataSourceEnumerator.Instance.GetDataSources().Rows.Cast<DataRow>()
                .Select(r => r["InstanceName"] is string && (string)r["InstanceName"] != string.Empty
                    ? r["ServerName"] + "\\" + r["InstanceName"]
                    : (string)r["ServerName"])
                .ToList();
        }

        public IEnumerable<string> GetTrustedDatabaseList(string sqlInstance)
        {
            return GetDatabaseList(new SqlConnectionStringBuilder { DataSource = sqlInstance, IntegratedSecurity = true });
        }

        public IEnumerable<string> GetDatabaseList(string sqlInstance, string userName, string password)
        {
            return GetDatabaseList(new SqlConnectionStringBuilder { DataSource = sqlInstance, UserID = userName, Password = password });
        }

        public bool IsWebMonPostInstallFinished()
        {
            return SettingsStore.Get<bool>(PostInstallFinishedName);
        }

        public void SetWebMonPostInstallComplete()
        {
            SettingsStore.Set(PostInstallFinishedName, true);
        }

        public SearchEnginesSettingsModel GetSearchEnginesSettings()
        {
            var settings = SettingsStore.Get<SearchEnginesSettingsModel>(SearchEnginesSettingsName);
            settings.ExcludedEntities = settings.ExcludedEntities ?? Enumerable.Empty<SettingsUserEntity>();
            return settings;
        }

        public void SetSearchEnginesSettings(SearchEnginesSettingsModel settings)
        {
            SettingsStore.Set(SearchEnginesSettingsName, settings);
        }

        /// <summary>
        /// The stored flags of the warnings the administrator has turned off.
        /// </summary>
        public WarningModalShowFlags GetWarningModalShowFlags()
        {
            return SettingsStore.Get<WarningModalShowFlags>("WarningModalShowFlags");
        }

        /// <summary>
        /// Stores the whole set of flags.
        /// </summary>
        public void SetWarningModalShowFlags(WarningModalShowFlags flags)
        {
            SettingsStore.Set("WarningModalShowFlags", flags);
        }

        public IEnumerable<SearchEngine> GetSearchEngines()
        {
            return Database.Query("SELECT Name FROM SearchEngines", r => new SearchEngine { Name = r.GetString(0) });
        }

        /// <summary>
        /// The engine's category and 0..100 reputation index of the site of the URL: of its host,
        /// else of the nearest parent domain the engine knows; an empty category and 0 for a site
        /// it does not know.
        /// </summary>
        public Tuple<string, int> GetWebsiteCategoryAndReputationIndex(string url)
        {
            Uri uri;
            string host = Uri.TryCreate(url.Contains("://") ? url : "http://" + url, UriKind.Absolute, out uri) ? uri.Host : url;
            for (var domain = host; domain.Length > 0; domain = domain.Contains(".") ? domain.Substring(domain.IndexOf('.') + 1) : string.Empty)
            {
                var found = Database.Query("SELECT Category, ReputationIndex FROM SiteCategorization WHERE Site = @p0 COLLATE NOCASE",
                    r => Tuple.Create(r.GetString(0), r.GetInt32(1)), domain).FirstOrDefault();
                if (found != null)
                {
                    return found;
                }
            }
            return Tuple.Create(string.Empty, 0);
        }

        /// <summary>
        /// How many hours a temporary allowance lasts unless its end is chosen.
        /// </summary>
        public int GetTemporaryWhitelistHours()
        {
            return GetSettingsOptions().TemporaryWhitelistHours;
        }

        /// <summary>
        /// Whether sites missing from the local categorization are looked up online (the same
        /// switch as the WebGrade engine's online lookup).
        /// </summary>
        public bool GetWebCategorization()
        {
            return SettingsStore.Get<bool>("WebGradeOnlineLookup");
        }

        public void SetWebCategorization(bool useOnlineLookup)
        {
            SettingsStore.Set("WebGradeOnlineLookup", useOnlineLookup);
        }

        private static IDbConnection OpenDatabase(DatabaseSettings settings)
        {
            IDbConnection connection;
            if (settings.DatabaseType == DatabaseType.SQLServer)
            {
                connection = new SqlConnection(new SqlConnectionStringBuilder
                {
                    DataSource = settings.SQLServerAddress,
                    InitialCatalog = settings.DatabaseName,
                    IntegratedSecurity = settings.AuthentificationType == SQLServerAuthentificationType.WindowsAuthentification,
                    UserID = settings.UserName ?? string.Empty,
                    Password = settings.Password ?? string.Empty
                }.ConnectionString);
            }
            else
            {
                connection = new SqliteConnection("Data Source=" + settings.EmbededDatabasePath + ";Version=3;");
            }
            connection.Open();
            return connection;
        }

        private static long Scalar(IDbConnection connection, string sql)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                return Convert.ToInt64(command.ExecuteScalar());
            }
        }

        private static IEnumerable<string> GetDatabaseList(SqlConnectionStringBuilder builder)
        {
            builder.InitialCatalog = "master";
            using (var connection = new SqlConnection(builder.ConnectionString))
            using (var command = new SqlCommand("SELECT name FROM sys.databases ORDER BY name", connection))
            {
                connection.Open();
                using (var reader = command.ExecuteReader())
                {
                    var names = new List<string>();
                    while (reader.Read())
                    {
                        names.Add(reader.GetString(0));
                    }
                    return names;
                }
            }
        }

        /// <summary>
        /// The ID the installer gave this installation (value "ID" of the product's registry
        /// key), which the remote agents and relays are set up with.
        /// </summary>
        public string GetAppInstallID()
        {
            return Helpers.RegistryHelper.GetValue(InstallKey, "ID", Convert.ToString);
        }

        /// <summary>
        /// Whether the home page shows the licence overview as its default tile.
        /// </summary>
        public bool GetShowLicenseOverviewStatisticsAsDefault()
        {
            return SettingsStore.Get<bool>("ShowLicenseOverviewStatisticsAsDefault");
        }

        public void SetShowLicenseOverviewStatisticsAsDefault(bool state)
        {
            SettingsStore.Set("ShowLicenseOverviewStatisticsAsDefault", state);
        }
    }
}
