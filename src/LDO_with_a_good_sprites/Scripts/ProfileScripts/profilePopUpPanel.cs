/*
 * Drives the profile popup. UpdateStats rebuilds four label/value pairs from DataManager counters
 * and writes them into rows under statsHolder. The show and hide methods open or close the
 * profile, name-edit and avatar panels through ThirdParty's shared animation. UpdateName accepts
 * only a name longer than five characters, then hands it to PlayFabManager and refreshes the lobby
 * UI.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class profilePopUpPanel : MonoBehaviour
{
    public GameObject Panel;
    public GameObject updateNamePanel;
    public GameObject avatarPanel;
    public Transform statsHolder;
    public GameObject statsPrefab;
    public Image profilePic;
    public Text myName;

    public GameObject profile_internal;
    public GameObject update_name_internal;
    public GameObject avatar_internal;

    public InputField nameInput;
    public Text EditNameStatsText;

    public List<profileStats> stats = new List<profileStats>();

    public void UpdateStats()
    {
        // Clearing first stops repeated calls from appending duplicates, and the order of the adds
        // sets the order of the rows.
        stats.Clear();
        stats.Add(new profileStats("Game Played", DataManager.gamesPlayed.ToString()));
        stats.Add(new profileStats("Games Won", DataManager.GamesWon.ToString()));
        stats.Add(new profileStats("Games Completed", DataManager.gamesCompleted.ToString()));
        stats.Add(new profileStats("Total Offline Game", DataManager.offlineGame.ToString()));
        updateUI();
    }
    private void Start()
    {

    }
    private void updateUI()
    {
        // Rows are reused by index and created only when statsHolder has fewer children than there
        // are stats. Children beyond the stats count are left as they are.
        for (int i = 0; i < stats.Count; i++)
        {
            GameObject g;
            if (i >= statsHolder.childCount)
            {
                g = Instantiate(statsPrefab, statsHolder.transform.position, Quaternion.identity, statsHolder);
            }
            else
            {
                Debug.Log("updating old");
                g = statsHolder.GetChild(i).gameObject;
            }
            // Within a row, the Text named "L" gets the label and every other Text gets the value.
            Text[] s = g.transform.GetComponentsInChildren<Text>();
            foreach (Text item in s)
            {
                if (item.name == "L")
                {
                    item.text = stats[i].lable;
                }
                else {
                    item.text = stats[i].value;
                }
            }
        }
    }
    public void showHidePanel(bool show)
    {
        ThirdParty.instance.TogglePanel(Panel, profile_internal, show);
    }
    public void showHideNamePanel(bool show)
    {
        ThirdParty.instance.TogglePanel(updateNamePanel, update_name_internal, show);
    }
    public void showHideAvatarPAnel(bool show)
    {
        // The avatar holder is refreshed before the panel starts to animate in.
        if (show)
        {
            ThirdParty.instance.avatarManager.updateAvatarHolder();
        }
        ThirdParty.instance.TogglePanel(avatarPanel, avatar_internal, show);
    }
    public void UpdateName()
    {
        // Needs at least six characters: "Alex" shows the message, while "Alexander" is accepted.
        if (nameInput.text.Length > 5)
        {
            DataManager.displayName = nameInput.text;
            PlayFabManager.instance.updateDisplayName();
            LobbyUIManager.instance.UpdateUI();
        }
        else
        {
            EditNameStatsText.text = "Too Short Name";
        }
    }
}

/// <summary>
/// Label/value pair shown as one stats row.
/// </summary>
public class profileStats
{
    public string lable;
    public string value;

    public profileStats(string l, string val)
    {
        lable = l;
        value = val;
    }
}
