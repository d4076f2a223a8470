namespace Platformer.UI
{
    /// <summary>
    /// An item of the player's inventory that can be used.
    /// </summary>
    public interface ILootComponent
    {
        bool Apply();
        string GetLootName();
        bool IsCanNowUsed();
        bool IsNeedUseFirstItem();
        bool IsSelected();
        int LoadAmountPrefs();
        void OnPickUp(int amount);
        void SaveAmountPrefs(int currAmount);
        void SetObjectActive(bool isActive);
    }
}
