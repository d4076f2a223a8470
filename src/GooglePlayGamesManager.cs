/*
 * Sets up Google Play Games with saved games enabled, signs the player in, and stores the result
 * in a flag that IsAuthed reads. It also raises OnAuthenticateGPG and logs the result. Init must
 * run first, since AuthenticateGPG uses the activated platform instance.
 */
using System;
using OBTAVEL_Prototype;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;


public static class GooglePlayGamesManager
{

    public static event Action<bool> OnAuthenticateGPG;

    /// <summary>
    /// Stays false until the first sign-in callback, and each later callback overwrites it.
    /// </summary>
    static bool isAuthenticated = false;

    public static bool IsAuthed()
    {
        return isAuthenticated;
    }



    public static void Init()
    {
        OBTAVEL_Prototype.SaveManager.Init();

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
         .EnableSavedGames()
         .Build();

        // Custom initialization step
        PlayGamesPlatform.InitializeInstance(config);
        // Activate the Google Play Games platform

        PlayGamesPlatform.Activate();



        AuthenticateGPG();
    }


    public static void AuthenticateGPG()
    {


        PlayGamesPlatform.Instance.Authenticate(OnAuthenticate, false);
    }

    private static void OnAuthenticate(bool success)
    {
        isAuthenticated = success;


        // The event is null when nobody has subscribed, and invoking it then would throw.
        if (OnAuthenticateGPG != null)
            OnAuthenticateGPG(success);


        AnalyticsManager.LogEvent(AnalyticsEvents.Custom, "Google Play Game services Authenticate:" + success);
    }






    public static bool IsInternetReady()
    {
        // Checks only the device's network reachability, not whether a server answers.
        return Application.internetReachability != NetworkReachability.NotReachable;
    }




}
