namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// Where the data is kept: the embedded database file (Firebird in the engine's own install,
    /// SQLite here) or SQL Server. The numbers match Areas.Settings.Models.DatabaseType, which
    /// AutoMapper maps by value where the names differ.
    /// </summary>
    public enum DatabaseType
    {
        Firebird = 0,
        SQLServer = 1
    }

    /// <summary>
    /// How to sign in to SQL Server; names match Areas.Settings.Models.SQLServerAuthentificationType.
    /// </summary>
    public enum SQLServerAuthentificationType
    {
        WindowsAuthentification = 0,
        SQLServerAuthentification = 1
    }

    /// <summary>
    /// What a database turned out to be when checked before it is used.
    /// </summary>
    public enum DatabaseVerificationStatus
    {
        Valid,
        ConnectionFailed,
        InvalidDatabase,
        NeedsUpdate,
        EmptyDatabase
    }
}
