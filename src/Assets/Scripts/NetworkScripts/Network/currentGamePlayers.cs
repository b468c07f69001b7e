/*
 * Refreshes the name and avatar of every player in LudoManager.players. PrepareGame calls it after
 * colours and dice are assigned.
 */
using UnityEngine;

public class currentGamePlayers : MonoBehaviour
{
    public static currentGamePlayers instance { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    public void updatePlayersInfo()
    {
        foreach (NetworkPlayer p in LudoManager.instance.players)
        {
            p.updateNameAndAvatar();
        }
    }
}
