/*
 * Gives each derived calculator its own FormulaCalculations instance in a public field.
 */
using BusinessObjects;

namespace Business.Calculators
{
    public abstract class ModelCalculationsBase
    {
        public FormulaCalculations calc = new FormulaCalculations();
    }
}
