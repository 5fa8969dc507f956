/*
 * Data services for three chemical properties: dermal coefficients, fractional releases and
 * Henry's law constants. Each service looks up one row by a chemical's CAS number and also offers
 * a reset.
 */
using BusinessObjects.Model;

namespace Core.Interfaces
{
    public interface IDermalCoefficientService : IService<DermalCoefficient>
    {
        DermalCoefficient GetDermalCoefficientByCasNumber(string casNumber);

        void ResetAll();
    }

    public interface IFractionalReleaseService : IService<FractionalRelease>
    {
        FractionalRelease GetFractionalReleaseByCasNumber(string casNumber);

        void ResetAll();
    }

    public interface IHenrysLawConstantService : IService<HenrysLawConstant>
    {
        HenrysLawConstant GetHenrysLawConstantByCasNumber(string casNumber);

        void ResetAll();
    }
}
