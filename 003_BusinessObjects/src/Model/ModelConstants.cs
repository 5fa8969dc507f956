namespace BusinessObjects.Model
{
    /// <summary>
    /// Age group, compartment index and compartment names of the residential model. The values
    /// are those of Core.Constants (AgeGroup1..8, Shower1Index..Bathroom2Index and
    /// Compartment*), written out because this project cannot reference Core; keep them equal.
    /// </summary>
    public static class ModelConstants
    {
        public const string AgeGroupLessThan1 = "Birth to < 1 year";
        public const string AgeGroup1_2 = "1 to < 2 years";
        public const string AgeGroup2_6 = "2 to < 6 years";
        public const string AgeGroup6_11 = "6 to < 11 years";
        public const string AgeGroup11_16 = "11 to < 16 years";
        public const string AgeGroup16_21 = "16 to < 21 years";
        public const string AgeGroupAdult = "Adult";
        public const string AgeGroupPregnantWomen = "Pregnant & breastfeeding women";

        public const int CompartmentIndexShower1 = 0;
        public const int CompartmentIndexBathroom1 = 1;
        public const int CompartmentIndexMainHouse = 2;
        public const int CompartmentIndexOutside = 3;
        public const int CompartmentIndexShower2 = 4;
        public const int CompartmentIndexBathroom2 = 5;

        public const string ModelCompartmentShowerDefault = "SHOWER1";
        public const string ModelCompartmentBathroomDefault = "BATHROOM1";
        public const string ModelCompartmentMainHouse = "MAINHOUSE";
        public const string ModelCompartmentOutsideDefault = "OUTSIDE";
        public const string ModelCompartmentShower2Default = "SHOWER2";
        public const string ModelCompartmentBathroom2Default = "BATHROOM2";
    }
}
