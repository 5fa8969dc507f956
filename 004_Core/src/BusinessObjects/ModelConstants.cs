using Core;

namespace BusinessObjects.Model
{
    /// <summary>
    /// The residential model's age group, compartment index and compartment names under the names
    /// the report data uses; the values are those of Core.Constants, which is why this class of the
    /// BusinessObjects namespace stands in the Core project.
    /// </summary>
    public static class ModelConstants
    {
        public const string AgeGroupLessThan1 = Constants.AgeGroup1;
        public const string AgeGroup1_2 = Constants.AgeGroup2;
        public const string AgeGroup2_6 = Constants.AgeGroup3;
        public const string AgeGroup6_11 = Constants.AgeGroup4;
        public const string AgeGroup11_16 = Constants.AgeGroup5;
        public const string AgeGroup16_21 = Constants.AgeGroup6;
        public const string AgeGroupAdult = Constants.AgeGroup7;
        public const string AgeGroupPregnantWomen = Constants.AgeGroup8;

        public const int CompartmentIndexShower1 = Constants.Shower1Index;
        public const int CompartmentIndexBathroom1 = Constants.Bathroom1Index;
        public const int CompartmentIndexMainHouse = Constants.MainHouseIndex;
        public const int CompartmentIndexOutside = Constants.OutsideIndex;
        public const int CompartmentIndexShower2 = Constants.Shower2Index;
        public const int CompartmentIndexBathroom2 = Constants.Bathroom2Index;

        public const string ModelCompartmentShowerDefault = Constants.CompartmentShower1;
        public const string ModelCompartmentBathroomDefault = Constants.CompartmentBathroom1;
        public const string ModelCompartmentMainHouse = Constants.CompartmentMainHouse;
        public const string ModelCompartmentOutsideDefault = Constants.CompartmentOutside;
        public const string ModelCompartmentShower2Default = Constants.CompartmentShower2;
        public const string ModelCompartmentBathroom2Default = Constants.CompartmentBathroom2;
    }
}
