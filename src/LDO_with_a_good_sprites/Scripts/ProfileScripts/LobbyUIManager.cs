/*
 * Shows the profile in the lobby: the chosen display name, or the generated one when none is set.
 * It also shows the avatar sprite at DataManager.avatarID from the kept avatarManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyUIManager : MonoBehaviour
{
    public static LobbyUIManager instance { get; private set; }

    public Text playerName;
    public Image avatar;

    private void Awake()
    {
        instance = this;
    }

    public void UpdateUI()
    {
        playerName.text = DataManager.displayName != string.Empty ? DataManager.displayName : DataManager.initialDisplayName;
        avatar.sprite = ThirdParty.instance.avatarManager.avatars[DataManager.avatarID];
    }
}
