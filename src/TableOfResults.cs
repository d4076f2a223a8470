/*
 * Holds one level's results in a single object kept through scene loads. Update adds frame time to
 * levelTime while the timer isn't paused, and rockets add up through AddUsedRocket. ClearTable
 * resets everything, chest back to Basic, and returns the table for chaining.
 */
using SpaceMap.Chests;
using UnityEngine;

/// <summary>
/// The level's results: time played, rockets used and the chest won. Lives across scene loads and
/// is made on first use.
/// </summary>
public class TableOfResults : MonoBehaviour
{
    private static TableOfResults instance;

    public static TableOfResults Instance
    {
        get
        {
            // AddComponent runs Awake at once, which sets instance, so the getter returns the new
            // table at the first call.
            if (!instance)
                new GameObject("TableOfResults").AddComponent<TableOfResults>();
            return instance;
        }
    }

    private float levelTime;
    private bool isTimerPaused;
    private int usedRockets;
    private ChestType chestType;

    public float LevelTime => levelTime;
    public bool IsTimerPaused => isTimerPaused;
    public int UsedRockets => usedRockets;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        // Scaled time: at a time scale of 0 the count stops, and at 0.5 it runs half as fast, even
        // while not paused.
        if (!isTimerPaused)
            levelTime += Time.deltaTime;
    }

    public void PauseTimer() => isTimerPaused = true;

    public void ResumeTimer() => isTimerPaused = false;

    public TableOfResults ClearTable()
    {
        levelTime = 0;
        isTimerPaused = false;
        usedRockets = 0;
        chestType = ChestType.Basic;
        return this;
    }

    public void SetChestType(ChestType chestType) => this.chestType = chestType;

    public void AddUsedRocket(int amount) => usedRockets += amount;
}
