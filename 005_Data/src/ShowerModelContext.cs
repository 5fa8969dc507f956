/*
 * Sets up Entity Framework 6 over SQLite for the scenario data. The configuration class, bound to
 * the context by its attribute, maps the SQLite invariant names to the ADO.NET factory and to the
 * EF provider services. The context then exposes one DbSet per table over a connection that the
 * caller supplies through its only constructor.
 */
using BusinessObjects.Model;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace Data
{
    /// <summary>
    /// Registers the SQLite provider in code, so that no configuration file is needed.
    /// </summary>
    public class ShowerModelConfiguration : DbConfiguration
    {
        public ShowerModelConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            // The EF6 provider services are looked up from the EF6 factory but registered under
            // the plain invariant name, so connections made by SQLiteFactory resolve to them.
            SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
        }
    }

    /// <summary>
    /// The scenario database: one SQLite file whose schema comes from the template, so no
    /// initializer creates or changes it.
    /// </summary>
    [DbConfigurationType(typeof(ShowerModelConfiguration))]
    public class ShowerModelContext : DbContext
    {
        static ShowerModelContext()
        {
            // A null initializer keeps EF from checking, creating or migrating the database on
            // first use.
            Database.SetInitializer<ShowerModelContext>(null);
        }

        /// <summary>
        /// Passing true hands the connection to the context, which disposes it together with
        /// itself, so callers must not reuse it afterwards.
        /// </summary>
        public ShowerModelContext(DbConnection connection) : base(connection, true)
        {
        }

        public DbSet<AgeGroup> AgeGroups { get; set; }
        public DbSet<Chemical> Chemicals { get; set; }
        public DbSet<ChemicalSynonym> ChemicalSynonyms { get; set; }
        public DbSet<CsbActivityDuration> CsbActivityDurations { get; set; }
        public DbSet<CsbApplianceDetail> CsbApplianceDetails { get; set; }
        public DbSet<CsbExposureFactor> CsbExposureFactors { get; set; }
        public DbSet<CsbFacilityDetail> CsbFacilityDetails { get; set; }
        public DbSet<CsbScenario> CsbScenarios { get; set; }
        public DbSet<CustomSetting> CustomSettings { get; set; }
        public DbSet<DermalCoefficient> DermalCoefficients { get; set; }
        public DbSet<FractionalRelease> FractionalReleases { get; set; }
        public DbSet<HenrysLawConstant> HenrysLawConstants { get; set; }
        public DbSet<LookupTable> LookupTables { get; set; }
        public DbSet<ResApplianceDetail> ResApplianceDetails { get; set; }
        public DbSet<ResHouseDetail> ResHouseDetails { get; set; }
        public DbSet<ResScenario> ResScenarios { get; set; }
    }
}
