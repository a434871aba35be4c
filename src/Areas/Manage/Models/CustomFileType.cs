/*
 * Models the custom file type dialog: a new entry with content type and description, the existing
 * types listed beside it, and the stored shape of each type. Text fields are capped at 255
 * characters with a localized length message.
 */
using LANDETRO.WebMonitor.UI.Infrastructure;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace LANDETRO.WebMonitor.UI.Areas.Manage.Models
{
    public class CustomFileTypeModal
    {
        [Required]
        [UniqueEntry]
        [StringLength(255, ErrorMessageResourceName = "ValidationStringLengthFormat", ErrorMessageResourceType = typeof(Resources.Resources))]
        [Display(Name = "Content Type")]
        public string ExtensionToAdd { get; set; }
        [Display(Name = "Description")]
        [StringLength(255, ErrorMessageResourceName = "ValidationStringLengthFormat", ErrorMessageResourceType = typeof(Resources.Resources))]
        public string DescriptionToAdd { get; set; }

        public IEnumerable<CustomFileType> Types { get; set; }
    }

    public class CustomFileType
    {
        public int ID { get; set; }

        public string Name { get; set; }

        [StringLength(255, ErrorMessageResourceName = "ValidationStringLengthFormat", ErrorMessageResourceType = typeof(Resources.Resources))]
        public string MimeTypeReported { get; set; }

        /// <summary>
        /// Keeps a posted empty description as an empty string instead of letting model binding
        /// turn it into null.
        /// </summary>
        [DisplayFormat(ConvertEmptyStringToNull=false)]
        [StringLength(255, ErrorMessageResourceName = "ValidationStringLengthFormat", ErrorMessageResourceType = typeof(Resources.Resources))]
        public string Description { get; set; }

    }
}
