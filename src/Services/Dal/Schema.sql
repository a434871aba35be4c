-- Schema of the embedded database (SQLite): the console's settings and definitions, and the
-- data the gateway engine logs for the console to read.

CREATE TABLE IF NOT EXISTS SchemaVersion (Version INTEGER NOT NULL);
INSERT INTO SchemaVersion (Version) VALUES (1);

-- Plain settings objects, XML-serialized, by name.
CREATE TABLE IF NOT EXISTS Settings (Name TEXT PRIMARY KEY, Value TEXT NOT NULL);

-- Access rules of the console (Settings > Access Control); Data is the XML-serialized rule.
CREATE TABLE IF NOT EXISTS AuthorizationRules (Id TEXT PRIMARY KEY, Name TEXT NOT NULL, Enabled INTEGER NOT NULL, Data TEXT NOT NULL);

-- Policies, alerts and report definitions; Data is the XML-serialized definition.
CREATE TABLE IF NOT EXISTS Policies (Id TEXT PRIMARY KEY, Name TEXT NOT NULL, Position INTEGER NOT NULL DEFAULT 0, Data TEXT);
CREATE TABLE IF NOT EXISTS Alerts (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL, Data TEXT);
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

-- Policies of the Settings area (web filtering, web browsing, instant messaging, streaming media,
-- download control, virus scanning, remote filtering): Type is the PolicySettingType name and
-- Position the order within that type; a web-filtering policy cloned to remote filtering keeps
-- its Id under both types. Users holds the entries the policy applies to and Data the whole
-- policy, both XML-serialized.
CREATE TABLE IF NOT EXISTS PolicySettings (Id TEXT NOT NULL, Type TEXT NOT NULL, Name TEXT NOT NULL, Position INTEGER NOT NULL DEFAULT 0, Enabled INTEGER NOT NULL, IsDefault INTEGER NOT NULL DEFAULT 0, Users TEXT NOT NULL, Data TEXT NOT NULL, PRIMARY KEY (Id, Type));

-- Always-allowed (List 'Whitelist') and always-blocked (List 'Blacklist') entries: UserType is
-- the PolicyUserType name of a user or address (Username, Ip4, Ip6, ...), NULL for a site.
CREATE TABLE IF NOT EXISTS PolicyListEntries (List TEXT NOT NULL, UserType TEXT, Value TEXT NOT NULL);

-- File types the engine recognises, grouped.
CREATE TABLE IF NOT EXISTS FileTypeCategories (Id INTEGER PRIMARY KEY, Name TEXT NOT NULL);
CREATE TABLE IF NOT EXISTS FileTypes (Id INTEGER PRIMARY KEY, Name TEXT NOT NULL, Description TEXT, ContentType TEXT NOT NULL, CategoryId INTEGER NOT NULL REFERENCES FileTypeCategories (Id));

-- Sites the engine has categorized (host names; a site not listed takes its nearest listed parent
-- domain), with their reputation index (1-100, higher is safer).
CREATE TABLE IF NOT EXISTS WebsiteCategorization (Site TEXT PRIMARY KEY, CategoryId INTEGER NOT NULL REFERENCES Categories (Id), ReputationIndex INTEGER NOT NULL);

-- What each user has used of each web-browsing quota policy (minutes or bytes).
CREATE TABLE IF NOT EXISTS QuotaUsage (PolicyName TEXT NOT NULL, UserName TEXT NOT NULL, Used INTEGER NOT NULL DEFAULT 0);
