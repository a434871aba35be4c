/*
 * Lowercase two-letter language codes whose values follow declaration order, with en at 0.
 */
namespace LANDETRO.WebMonitor.UI.Models
{
    public enum LanguageCode
    {
        en,
        ar,
        cn,
        tw,
        cz,
        nl,
        fr,
        de,
        it,
        pt,
        po,
        ru,
        es,
        tr,
    }
}
