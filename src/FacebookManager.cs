/*
 * Drives sign-in through a lazily created singleton that is not a MonoBehaviour. OnLoginClick
 * first initializes the SDK if needed, then asks for the public_profile read permission. A
 * successful login fires onLoggedIn and then queries the Graph API for id and name, which replace
 * the static player and fire onGetPlayerData. A failure at either step is logged and stops the
 * chain without calling the remaining callbacks.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Facebook sign-in: logs in, then reads the user's id and name into player; onLoggedIn and
/// onGetPlayerData tell the leaderboard.
/// </summary>
public class FacebookManager
{
    private static FacebookManager _instance;
    public static FacebookUser player;
    public static Action onLoggedIn;
    public static Action onGetPlayerData;

    public static FacebookManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FacebookManager();
            }
            return _instance;
        }
    }

    public bool canLogin
    {
        // True when the SDK already holds a logged-in session.
        get { return FB.IsLoggedIn; }
    }

    public void OnLoginClick()
    {
        if (FB.IsInitialized)
        {
            Login();
        }
        else
        {
            // Login is passed as the init callback, so the login request starts only after
            // initialization finishes.
            FB.Init(Login);
        }
    }

    void Login()
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile" }, OnLogin);
    }

    void OnLogin(ILoginResult result)
    {
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error) || !FB.IsLoggedIn)
        {
            // Cancelled, error or still-not-logged-in all end here, and player keeps whatever it
            // held before.
            Debug.Log("Facebook login failed: " + (result.Cancelled ? "cancelled" : result.Error));
            return;
        }
        if (onLoggedIn != null)
        {
            onLoggedIn();
        }
        FB.API("me?fields=id,name", HttpMethod.GET, OnPlayerData);
    }

    void OnPlayerData(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Facebook player data failed: " + result.Error);
            return;
        }
        player = new FacebookUser();
        // Reads the same two fields requested in the query.
        player.userID = result.ResultDictionary["id"].ToString();
        player.userName = result.ResultDictionary["name"].ToString();
        if (onGetPlayerData != null)
        {
            onGetPlayerData();
        }
    }
}
