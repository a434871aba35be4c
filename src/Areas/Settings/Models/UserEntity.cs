/*
 * A named entry tagged with its UserEntityType.
 */
namespace LANDETRO.WebMonitor.UI.Areas.Settings.Models
{
    public class UserEntity
    {
        public UserEntityType EntityType { get; set; }

        public string Name { get; set; }
    }
}
