/*
 * Extends the internet policy with eight on/off flags, one for each messaging or social
 * application group.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class InstantMessagingPolicy : InternetPolicy
    {
        public bool GoogleTalk { get; set; }
        public bool YahooMessenger { get; set; }
        public bool OnlinePortals { get; set; }
        public bool FacebookChat { get; set; }
        public bool FacebookApps { get; set; }
        public bool GooglePlusApps { get; set; }
        public bool TwitterApps { get; set; }
        public bool OtherSocialApps { get; set; }
    }
}
