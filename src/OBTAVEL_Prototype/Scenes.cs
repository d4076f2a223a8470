namespace OBTAVEL_Prototype
{
    /// <summary>
    /// The scenes by their names.
    /// </summary>
    public enum Scenes
    {
        SpaceMapNew,
        LavaPlanet,
        StonePlanet,
        WaterPlanet,
        LavaPlanet_FinalComic,
        StonePlanet_FinalComic
    }
}
