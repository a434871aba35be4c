/*
 * Actions for a category, with fixed numbers from Allow (0) to Block (3).
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public enum CategoryTypeAction
    {
        Allow = 0,
        Warn = 1,
        Quarantine = 2,
        Block = 3
    }
}
