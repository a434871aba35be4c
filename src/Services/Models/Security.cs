using System.Collections.Generic;

namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// The kind of a security hit; the values are the codes of WebRequests.Threat and the names
    /// are resource keys.
    /// </summary>
    public enum BasicPolicyType
    {
        None,
        Infected,
        Malicious,
        Phishing
    }

    /// <summary>
    /// The headline of the security page: infected files, malicious and phishing sites in the
    /// period with their average per period of the time scale and one point per period, and the
    /// virus found most often.
    /// </summary>
    public class SecurityPageNuggets
    {
        public long InfectedFiles { get; set; }
        public long MaliciosSites { get; set; }
        public long PhishingSites { get; set; }
        public double InfectedFilesAverage { get; set; }
        public double MaliciosSitesAverage { get; set; }
        public double PhishingSitesAverage { get; set; }
        public string TopVirus { get; set; }
        public IEnumerable<ChartData> InfectedFilesChartData { get; set; }
        public IEnumerable<ChartData> MaliciosSitesChartData { get; set; }
        public IEnumerable<ChartData> PhishingSitesChartData { get; set; }
    }

    /// <summary>
    /// The security hits of one virus, policy, category, domain, site or user, by kind, and the
    /// number of users they came from.
    /// </summary>
    public class SecurityStatistic
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long Breached { get; set; }
        public int Infected { get; set; }
        public int Malicious { get; set; }
        public int Phishing { get; set; }
        public int Users { get; set; }
    }
}
