/*
 * Extends the advanced internet policy with seven on/off flags for streaming media, image and
 * video search, named media players and generic site streams.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class StreamingMediaPolicy : AdvancedInternetPolicy
    {
        public bool StreamingMedia { get; set; }
        public bool ImageAndVideoSearch { get; set; }
        public bool ITunes { get; set; }
        public bool QuickTime { get; set; }
        public bool Winamp { get; set; }
        public bool WindowsMediaPlayer { get; set; }
        public bool GenericSiteStreams { get; set; }
    }
}
