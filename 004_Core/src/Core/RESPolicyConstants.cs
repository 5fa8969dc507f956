namespace Core
{
    /// <summary>
    /// Names of the residential compartments, activities and shower/bath timing codes that the
    /// activity list generator switches on. Compartments and activities carry the values of
    /// <see cref="Constants"/>; the timing codes are the values stored in ResScenarios.ShowerBathTiming.
    /// </summary>
    public static class RESPolicyConstants
    {
        public const string SHOWER1 = Constants.CompartmentShower1;
        public const string SHOWER2 = Constants.CompartmentShower2;
        public const string BATHROOM1 = Constants.CompartmentBathroom1;
        public const string BATHROOM2 = Constants.CompartmentBathroom2;
        public const string MAINHOUSE = Constants.CompartmentMainHouse;
        public const string OUTSIDE = Constants.CompartmentOutside;

        public const string SHOWER_ACTIVITY = Constants.ActivityShower;
        public const string BATH_ACTIVITY = Constants.ActivityBathInTub;
        public const string MAIN_HOUSE = Constants.ActivityMainHouse;
        public const string BATHROOM_VISIT_AFTER_SHOWER_OR_BATH = Constants.ActivityBathroomVisitAfterShowerOrBath;
        public const string ADDITIONAL_BATHROOM_VISIT = Constants.ActivityAdditionalBathroomVisit;
        public const string PERSON_HELPING_BATHER = Constants.ActivityPersonHelpingBather;
        public const string TIME_IN_BATHROOM_AFTER_HELPING_WITH_BATH = Constants.ActivityTimeInBathroomAfterHelpingWithBath;

        public const string MORNING_SHOWERS = "MORNING_SHOWERS";
        public const string MORNING_AND_EVENING_SHOWERS = "MORNING_AND_EVENING_SHOWERS";
        public const string MORNING_SHOWERS_EVENING_BATHS_NO_HELPERS = "MORNING_SHOWERS_EVENING_BATHS_NO_HELPERS";
        public const string MORNING_SHOWERS_EVENING_BATHS_WITH_HELPERS = "MORNING_SHOWERS_EVENING_BATHS_WITH_HELPERS";
        public const string MULTIPLE_DAILY_SHOWERS = "MULTIPLE_DAILY_SHOWERS";
        public const string EVENING_BATHS = "EVENING_BATHS";
    }

    /// <summary>
    /// The answers an activity gives to "is the person bathing", stored by name.
    /// </summary>
    public enum Answers
    {
        Yes,
        No,
        NA
    }
}
