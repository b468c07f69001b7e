/*
 * At Start, makes sure DataManager has a fallback display name. When displayName is empty, it
 * reuses the name stored under "randomDisplayName" or builds "Player_" plus six random characters.
 * It stores that as initialDisplayName. DataManager is saved in every case.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayFabManager : MonoBehaviour
{
    public static PlayFabManager instance { get; private set; }

    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        updateDisplayName();
    }

    

    
    public void updateDisplayName() {
        string displayName = DataManager.displayName;
        if (displayName == string.Empty)
        {
            if (PlayerPrefs.HasKey("randomDisplayName"))
            {
                displayName = PlayerPrefs.GetString("randomDisplayName");
            }
            else
            {
                displayName = "Player_" + RandomString(6);
            }
            DataManager.initialDisplayName = displayName;
        }
        DataManager.SaveData();
    }

    string RandomString(int Size)
    {
        System.Random rand = new System.Random();
        string input = "0123456789abcdefghijklmnopqrstuvwxyz";
        // Enumerable.Repeat only sets the count: each of the Size characters is drawn on its own
        // from the 36 digits and lowercase letters.
        return new string(Enumerable.Repeat(input, Size).Select(x => input[rand.Next(0, input.Length)]).ToArray());
    }
}
