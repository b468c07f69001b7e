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
        string nn = DataManager.displayName;
        if (nn == string.Empty)
        {
            if (PlayerPrefs.HasKey("randomDisplayName"))
            {
                nn = PlayerPrefs.GetString("randomDisplayName");
            }
            else
            {
                nn = "Player_" + RandomString(6);
            }
            DataManager.initialDisplayName = nn;
        }
        DataManager.SaveData();
    }

    string RandomString(int Size)
    {
        System.Random rand = new System.Random();
        string input = "0123456789abcdefghijklmnopqrstuvwxyz";
        return new string(Enumerable.Repeat(input, Size).Select(x => input[rand.Next(0, input.Length)]).ToArray());
    }
}
