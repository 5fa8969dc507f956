namespace Core
{
    /// <summary>
    /// The two activity slots of a person in the activity list parameters.
    /// </summary>
    public enum ActivityListIndex
    {
        Shower,
        BathInTub
    }
}
