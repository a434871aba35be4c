namespace LANDETRO.WebMonitor.UI.Models
{
    using LANDETRO.WebMonitor.UI.Common;
    
    /// <summary>
    /// The data model that represents a language supported by the system
    /// </summary>
    public enum Language
    {
        /// <summary>
        /// Values follow declaration order, so inserting or reordering members changes every number
        /// stored or sent for a language.
        /// </summary>
        English,
        Arabic,
        SimplifiedChinese,
        TraditionalChinese,
        Czech,
        Dutch,
        French,
        German,
        Italian,
        Portugese,
        Polish,
        Russian,
        Spanish,
        Turkish
    }
}
