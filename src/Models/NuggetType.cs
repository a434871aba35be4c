/*
 * Nugget kinds covering bandwidth, activity, search and security figures. The values are implicit,
 * so inserting a member shifts the numbers of all later ones.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public enum NuggetType
    {
        Download,
        Upload,
        BandwithPeakDay,
        ProjectedDownload,
        ProjectedUpload,
        Requests,
        Users,
        OverallPosition,
        ActivityPeakDay,
        ProjectedRequests,
        Searches,
        SearchEngines,
        TopSearch,
        Breaches,
        Warns,
        TopFilteredCategory,
        TopAVActivity,
        TopBlocked,
        InfectedFiles,
        MaliciousSites,
        TopVirus
    }
}
