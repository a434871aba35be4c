-- Schema of the embedded database (SQLite): the console's settings and definitions, and the
-- data the gateway engine logs for the console to read.

CREATE TABLE IF NOT EXISTS SchemaVersion (Version INTEGER NOT NULL);
INSERT INTO SchemaVersion (Version) VALUES (1);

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

-- What the gateway engine recognizes, for the policy editor's pickers: applications with their
-- category, file types by category, search engines, and the category and 0..100 reputation
-- index of each site (SiteCategorization, by host name).
CREATE TABLE IF NOT EXISTS Applications (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL, Category TEXT NOT NULL);
CREATE TABLE IF NOT EXISTS FileTypeCategories (Id INTEGER PRIMARY KEY, Name TEXT NOT NULL);
CREATE TABLE IF NOT EXISTS FileTypes (Id INTEGER PRIMARY KEY, Name TEXT NOT NULL, Description TEXT, ContentType TEXT NOT NULL, CategoryId INTEGER NOT NULL REFERENCES FileTypeCategories (Id));
CREATE TABLE IF NOT EXISTS SearchEngines (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL);
CREATE TABLE IF NOT EXISTS SiteCategorization (Site TEXT PRIMARY KEY, Category TEXT NOT NULL, ReputationIndex INTEGER NOT NULL);

-- Content (MIME) types the administrator added for the policies' file-types panel.
CREATE TABLE IF NOT EXISTS CustomFileTypes (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, MimeTypeReported TEXT NOT NULL, Description TEXT);
