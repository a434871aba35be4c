-- Schema of the embedded database (SQLite): the console's settings and definitions, and the
-- data the gateway engine logs for the console to read.

CREATE TABLE IF NOT EXISTS SchemaVersion (Version INTEGER NOT NULL);
INSERT INTO SchemaVersion (Version) VALUES (2);

-- Plain settings objects, XML-serialized, by name.
CREATE TABLE IF NOT EXISTS Settings (Name TEXT PRIMARY KEY, Value TEXT NOT NULL);

-- Access rules of the console (Settings > Access Control); Data is the XML-serialized rule.
CREATE TABLE IF NOT EXISTS AuthorizationRules (Id TEXT PRIMARY KEY, Name TEXT NOT NULL, Enabled INTEGER NOT NULL, Data TEXT NOT NULL);

-- Policies, alerts and report definitions; Data is the XML-serialized definition.
-- Policies: Kind 'Local' are the gateway's unified policies, 'Remote' the remote agents' ones;
-- Position is a unified policy's place in the order of its kind, Data the policy as JSON.
CREATE TABLE IF NOT EXISTS Policies (Id TEXT PRIMARY KEY, Name TEXT NOT NULL, Position INTEGER NOT NULL DEFAULT 0, Data TEXT, Kind TEXT);
-- An alert's Type is its AlertType name; Active is whether the gateway raises it.
CREATE TABLE IF NOT EXISTS Alerts (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL, Data TEXT, Type TEXT NOT NULL, Active INTEGER NOT NULL);
CREATE TABLE IF NOT EXISTS Reports (Id TEXT PRIMARY KEY, Name TEXT NOT NULL, Data TEXT);

-- Website categories of the engine, grouped.
CREATE TABLE IF NOT EXISTS CategoryGroups (Id INTEGER PRIMARY KEY, Name TEXT NOT NULL);
CREATE TABLE IF NOT EXISTS Categories (Id INTEGER PRIMARY KEY, Name TEXT NOT NULL, GroupId INTEGER NOT NULL REFERENCES CategoryGroups (Id));

-- Users the gateway has logged traffic for.
CREATE TABLE IF NOT EXISTS Users (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL UNIQUE, Sid TEXT);

-- Temporary allowances (Settings > Temporary allowed; approved access requests of the
-- notification centre): who (UserType is the PolicyUserType name: Username, Ip4 or Ip6), which
-- site, until when (EndTime, ISO 8601).
CREATE TABLE IF NOT EXISTS TemporaryWhitelist (Id INTEGER PRIMARY KEY AUTOINCREMENT, UserType TEXT NOT NULL, UserValue TEXT NOT NULL, Site TEXT, EndTime TEXT NOT NULL);

-- Notifications the gateway raises for the notification centre: Type is the NotificationType
-- name (Warning, TemporaryAllowRequest, ...), DateTime ISO 8601; a temporary-access request
-- names the requesting user (account name or IP address) and the site, and is marked approved
-- once it became a temporary allowance.
CREATE TABLE IF NOT EXISTS Notifications (Id INTEGER PRIMARY KEY AUTOINCREMENT, DateTime TEXT NOT NULL, Type TEXT NOT NULL, Message TEXT, Details TEXT, IsApproved INTEGER NOT NULL DEFAULT 0, UserName TEXT, Site TEXT);

-- What the gateway engine recognizes, for the policy editor's pickers: file types by category
-- and the category and 0..100 reputation index of each site (SiteCategorization, by host name);
-- applications with their category and search engines are the tables of the traffic log below.
CREATE TABLE IF NOT EXISTS FileTypeCategories (Id INTEGER PRIMARY KEY, Name TEXT NOT NULL);
CREATE TABLE IF NOT EXISTS FileTypes (Id INTEGER PRIMARY KEY, Name TEXT NOT NULL, Description TEXT, ContentType TEXT NOT NULL, CategoryId INTEGER NOT NULL REFERENCES FileTypeCategories (Id));
CREATE TABLE IF NOT EXISTS SiteCategorization (Site TEXT PRIMARY KEY, Category TEXT NOT NULL, ReputationIndex INTEGER NOT NULL);

-- Content (MIME) types the administrator added for the policies' file-types panel.
CREATE TABLE IF NOT EXISTS CustomFileTypes (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, MimeTypeReported TEXT NOT NULL, Description TEXT);
-- What the gateway engine logs, for the console to read. Times are local, as text
-- 'yyyy-MM-dd HH:mm:ss[.fffffff]' (the form Mono.Data.Sqlite writes for a DateTime parameter), so
-- ranges compare as text. Ids are the engine's integers; a NULL id means none. Readers restrict
-- rows to the users a viewer may see through UserId (Users.Id, the ids of
-- AuthorizationRule.ViewDataForUsers).

-- Names the traffic log refers to by id: written by the engine as it meets them; read by every
-- dashboard page, report and insight for names and drill-down ids. Web categories are Categories
-- above, users are Users above.
CREATE TABLE IF NOT EXISTS Domains (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL UNIQUE);
CREATE TABLE IF NOT EXISTS Sites (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL UNIQUE);
CREATE TABLE IF NOT EXISTS ApplicationCategories (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL UNIQUE);
CREATE TABLE IF NOT EXISTS Applications (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL UNIQUE, CategoryId INTEGER REFERENCES ApplicationCategories (Id));
CREATE TABLE IF NOT EXISTS Viruses (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL UNIQUE);
CREATE TABLE IF NOT EXISTS SearchEngines (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL UNIQUE);
CREATE TABLE IF NOT EXISTS SearchTerms (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL UNIQUE);
-- Policies as the log names them, with integer ids for drill-down (the console's definitions are
-- the Policies table, by Guid). Type: 1 Filter, 2 Security, 3 Download. Action: what the policy
-- does, in the codes of WebRequests.Action.
CREATE TABLE IF NOT EXISTS LoggedPolicies (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL, Type INTEGER NOT NULL DEFAULT 0, Action INTEGER NOT NULL DEFAULT 0);

-- Every web request the gateway handled: written by the engine; read by the Dashboard overview,
-- activity, search terms, bandwidth, security and secured-activity pages, the Home widgets,
-- Insights and the reports.
--   Ip, MachineName: the client. SiteId, DomainId: the host and its registered domain.
--   CategoryId: the web category (Categories). ApplicationId: the web application the request
--   belongs to, NULL for website traffic. ContentType: the response's MIME type.
--   BytesDown, BytesUp: bytes received from and sent to the site. SurfSeconds: the active browsing
--   time counted for the request.
--   Action: 1 allowed, 2 blocked, 4 limited (quota), 8 warned, 16 warned and continued (the
--   dashboard's PolicyActionId codes). PolicyId: the policy that acted, NULL when none; its type
--   is LoggedPolicies.Type.
--   Threat: the security verdict, 0 none, 1 infected file (VirusId: the virus), 2 malicious site,
--   3 phishing site. ReputationIndex: the site's reputation, 0 (high risk) to 100 (well known),
--   NULL when unknown.
--   SearchEngineId, SearchTermId: set when the request is a search. Metadata: what else the
--   engine noted about the request.
CREATE TABLE IF NOT EXISTS WebRequests (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Time TEXT NOT NULL,
    UserId INTEGER REFERENCES Users (Id),
    Ip TEXT,
    MachineName TEXT,
    Url TEXT NOT NULL,
    SiteId INTEGER REFERENCES Sites (Id),
    DomainId INTEGER REFERENCES Domains (Id),
    CategoryId INTEGER REFERENCES Categories (Id),
    ApplicationId INTEGER REFERENCES Applications (Id),
    ContentType TEXT,
    BytesDown INTEGER NOT NULL DEFAULT 0,
    BytesUp INTEGER NOT NULL DEFAULT 0,
    SurfSeconds INTEGER NOT NULL DEFAULT 0,
    Action INTEGER NOT NULL DEFAULT 1,
    PolicyId INTEGER REFERENCES LoggedPolicies (Id),
    Threat INTEGER NOT NULL DEFAULT 0,
    VirusId INTEGER REFERENCES Viruses (Id),
    ReputationIndex INTEGER,
    SearchEngineId INTEGER REFERENCES SearchEngines (Id),
    SearchTermId INTEGER REFERENCES SearchTerms (Id),
    Metadata TEXT);
CREATE INDEX IF NOT EXISTS WebRequestsTime ON WebRequests (Time);

-- Downloads the gateway holds back until an administrator approves or deletes them (Time: when
-- held): written by the engine; counted by the Dashboard overview's filter nuggets; listed,
-- approved and deleted by the Dashboard quarantine page. Approved: the administrator released
-- the download, for the engine to let through until ValidUntil (NULL: no end); the page lists
-- only the items still held.
CREATE TABLE IF NOT EXISTS Quarantine (Id INTEGER PRIMARY KEY AUTOINCREMENT, Time TEXT NOT NULL, UserId INTEGER REFERENCES Users (Id), Ip TEXT, Url TEXT NOT NULL, SiteId INTEGER REFERENCES Sites (Id), DomainId INTEGER REFERENCES Domains (Id), CategoryId INTEGER REFERENCES Categories (Id), PolicyId INTEGER REFERENCES LoggedPolicies (Id), Approved INTEGER NOT NULL DEFAULT 0, ValidUntil TEXT);

-- Alerts raised: written by the engine when an alert of the Alerts table fires; read by the
-- Dashboard overview's alerts widget. Type: Monitoring, Security or Bandwidth. UserName: the user
-- whose traffic raised it.
CREATE TABLE IF NOT EXISTS AlertLog (Id INTEGER PRIMARY KEY AUTOINCREMENT, Time TEXT NOT NULL, AlertId INTEGER REFERENCES Alerts (Id), Name TEXT NOT NULL, Type TEXT NOT NULL, UserName TEXT, Message TEXT);

-- Remote filtering agents as they last reported to the gateway: written by the engine; read by
-- the Dashboard agents page. UserName: the user signed in on the agent's machine. Outdated: a
-- newer agent build is available.
CREATE TABLE IF NOT EXISTS Agents (Id TEXT PRIMARY KEY, Ip TEXT, UserName TEXT, Version INTEGER NOT NULL DEFAULT 0, Build INTEGER NOT NULL DEFAULT 0, LastRequest TEXT, Outdated INTEGER NOT NULL DEFAULT 0);

-- Set-up tasks the administrator is reminded of: written by the engine (Name and Message are
-- resource keys or plain text; Url: where the task is done); listed, and dismissed for good, by
-- the Dashboard overview's task list.
CREATE TABLE IF NOT EXISTS StartupTasks (Id TEXT PRIMARY KEY, Priority INTEGER NOT NULL DEFAULT 0, Name TEXT NOT NULL, Message TEXT, Url TEXT, Dismissed INTEGER NOT NULL DEFAULT 0);
-- Policies of the Settings area (web filtering, web browsing, instant messaging, streaming media,
-- download control, virus scanning, remote filtering): Type is the PolicySettingType name and
-- Position the order within that type; a web-filtering policy cloned to remote filtering keeps
-- its Id under both types. Users holds the entries the policy applies to and Data the whole
-- policy, both XML-serialized.
CREATE TABLE IF NOT EXISTS PolicySettings (Id TEXT NOT NULL, Type TEXT NOT NULL, Name TEXT NOT NULL, Position INTEGER NOT NULL DEFAULT 0, Enabled INTEGER NOT NULL, IsDefault INTEGER NOT NULL DEFAULT 0, Users TEXT NOT NULL, Data TEXT NOT NULL, PRIMARY KEY (Id, Type));

-- Always-allowed (List 'Whitelist') and always-blocked (List 'Blacklist') entries: UserType is
-- the PolicyUserType name of a user or address (Username, Ip4, Ip6, ...), NULL for a site.
CREATE TABLE IF NOT EXISTS PolicyListEntries (List TEXT NOT NULL, UserType TEXT, Value TEXT NOT NULL);


-- Connections through the gateway as the engine holds them now: written and updated by the
-- engine while they last, kept a little after they close (EndTime, NULL while open), removed when
-- the console terminates them (by Id and KillPass); read by the Dashboard real-time page and the
-- Home widgets.
--   UserId, Ip: who (the user, NULL when unknown, and the client's address). Url, SiteId, DomainId,
--   CategoryId: what. StartTime: when it opened. BytesDown, BytesUp: bytes received from and sent
--   to the site so far. Throughput: bytes per second now. Status: what the engine does with it
--   (Connecting, Downloading, Scanning, ...). Latency: the site's response time, in milliseconds.
CREATE TABLE IF NOT EXISTS LiveConnections (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    KillPass INTEGER NOT NULL DEFAULT 0,
    UserId INTEGER REFERENCES Users (Id),
    Ip TEXT,
    Url TEXT,
    SiteId INTEGER REFERENCES Sites (Id),
    DomainId INTEGER REFERENCES Domains (Id),
    CategoryId INTEGER REFERENCES Categories (Id),
    StartTime TEXT NOT NULL,
    EndTime TEXT,
    BytesDown INTEGER NOT NULL DEFAULT 0,
    BytesUp INTEGER NOT NULL DEFAULT 0,
    Throughput INTEGER NOT NULL DEFAULT 0,
    Status TEXT,
    Latency INTEGER NOT NULL DEFAULT 0);

-- What each user has used of the quotas of the policies (the Id of Policies or, for the
-- Settings area's web-browsing policies, of PolicySettings) in the current period:
-- written by the engine as the user surfs; read, and reset to 0, by the Dashboard quotas page.
-- ThresholdType: 1 surf time, 2 bandwidth; Threshold: the limit the engine counts against and
-- Used: what is used of it, in minutes or megabytes.
CREATE TABLE IF NOT EXISTS QuotaUse (UserId INTEGER NOT NULL REFERENCES Users (Id), PolicyId TEXT NOT NULL REFERENCES Policies (Id), ThresholdType INTEGER NOT NULL, Threshold REAL NOT NULL, Used REAL NOT NULL DEFAULT 0, PRIMARY KEY (UserId, PolicyId, ThresholdType));

-- Web categories (Categories.Id) whose requests count as unproductive: written by the engine with
-- its category list; read by the productivity insights (top unproductive users by category).
CREATE TABLE IF NOT EXISTS UnproductiveCategories (CategoryId INTEGER PRIMARY KEY REFERENCES Categories (Id));

-- Report files the report scheduler generated (written by it; listed by the Reports pages, which
-- download them from Path): the report (Reports.Id), when, the format (ExportType name: PDF,
-- XLS or DOC) and the period it covers.
CREATE TABLE IF NOT EXISTS ReportHistory (Id INTEGER PRIMARY KEY AUTOINCREMENT, ReportId TEXT NOT NULL, GenerationDate TEXT NOT NULL, ExportType TEXT NOT NULL, StartDate TEXT NOT NULL, EndDate TEXT NOT NULL, Path TEXT NOT NULL);
