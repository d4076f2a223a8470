namespace Platformer.UI
{
    /// <summary>
    /// An item of the player's inventory that can be used.
    /// </summary>
    public interface ILootComponent
    {
    }
}
