/*
 * Holds a tab title and a visibility flag for one column.
 */
namespace ZENTEFEN.WIN
{
    public class ColInfo
    {
        public string TitoloTab;
        public bool visibile;
    }
}
