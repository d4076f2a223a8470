using UnityEngine;

/// <summary>
/// Sits in the first scene: loads the saves and signs in to Google Play Games.
/// </summary>
public class GameStart : MonoBehaviour
{
    private void Awake()
    {
        GooglePlayGamesManager.Init();
    }
}
