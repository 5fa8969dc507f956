/*
 * Colours the rows of the chemical search results: custom chemicals and synonyms stand out from
 * the chemicals of the reference data.
 */
using System.Windows.Media;
using BusinessObjects;
using FeserWard.Controls;

namespace Resources.Colorizers
{
    public class ShowerModelRowColorizer : IntelliboxRowColorizer
    {
        protected override Brush GetRowBrush(object item)
        {
            var chemical = item as ChemicalInfo;
            if (chemical == null) return Brushes.Transparent;
            if (chemical.IsCustom) return Brushes.LightYellow;
            return chemical.IsSynonym ? Brushes.WhiteSmoke : Brushes.Transparent;
        }
    }
}
