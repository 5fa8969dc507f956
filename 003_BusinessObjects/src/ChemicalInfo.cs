namespace BusinessObjects
{
    /// <summary>
    /// Chemical Names for User Selection in ERA and Main Scenario Parameters Tabs
    /// </summary>
    public class ChemicalInfo
    {
        /// <summary>
        /// Combination of Title (Primary) and Chemical Name, Synonym, Custom, or In-PHAST
        /// </summary>
        public string CombinedName { get; set; }

        /// <summary>
        /// Title/Human Health Chemical Name
        /// </summary>
        public string ChemicalName { get; set; }

        /// <summary>
        /// Synonym
        /// </summary>
        public string Synonym { get; set; }

        /// <summary>
        /// Chemical Abstract Service (CAS) Registry Number
        /// </summary>
        public string CASNumber { get; set; }

        /// <summary>
        /// Molecular Weight
        /// </summary>
        public double? MolecularWeight { get; set; }

        /// <summary>
        /// "Nonhalogenated VOC" or "Halogenated VOC"
        /// </summary>
        public string ChemicalType { get; set; }

        /// <summary>
        /// If True, Chemical is a Synonym
        /// </summary>
        public bool IsSynonym { get; set; }

        /// <summary>
        /// If True, Chemical Is a Custom Chemical Name
        /// </summary>
        public bool IsCustom { get; set; }

        /// <summary>
        /// If True, Chemical Is in PHAST
        /// </summary>
        public bool IsInPHAST { get; set; }
    }
}
