namespace SpaceMap
{
    /// <summary>
    /// The planets whose boss can be beaten.
    /// </summary>
    public enum ProgresStates { LavaPlanet, StonePlanet }
}
