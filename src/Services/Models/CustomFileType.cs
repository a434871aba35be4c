namespace LANDETRO.WebMonitor.UI.Services.Models
{
    /// <summary>
    /// A content (MIME) type the administrator added to those the file-types panel offers.
    /// </summary>
    public class CustomFileType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string MimeTypeReported { get; set; }
        public string Description { get; set; }
    }
}
