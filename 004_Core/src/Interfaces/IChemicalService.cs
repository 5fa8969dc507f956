using BusinessObjects;
using BusinessObjects.Model;
using System.Collections.Generic;

namespace Core.Interfaces
{
    /// <summary>
    /// The chemicals of the working database, listed for selection by name, synonym or CAS
    /// number, with checks of the data each exposure route needs.
    /// </summary>
    public interface IChemicalService : IService<Chemical>
    {
        List<ChemicalInfo> LoadChemicals();

        Chemical GetChemicalByCasNumber(string casNumber);

        bool CheckChemicalInhalationParameters(string casNumber);

        bool CheckChemicalDermalCoefficients(string casNumber);

        void ResetAll();
    }
}
