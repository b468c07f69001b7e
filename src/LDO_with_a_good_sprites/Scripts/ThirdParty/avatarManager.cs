/*
 * Holds the avatar sprites and fills avatarHolder with one button per sprite, reusing existing
 * children before it instantiates avatarPrefab. Picking a button saves that index to DataManager
 * and refreshes the lobby.
 */
using UnityEngine;
using UnityEngine.UI;

public class avatarManager : MonoBehaviour
{
    public Sprite[] avatars;
    public Transform avatarHolder;
    public GameObject avatarPrefab;

    public void updateAvatarHolder()
    {
        for (int i = 0; i < avatars.Length; i++)
        {
            GameObject g = i < avatarHolder.childCount ? avatarHolder.GetChild(i).gameObject : Instantiate(avatarPrefab, avatarHolder);
            g.GetComponent<Image>().sprite = avatars[i];
            // Copied for each iteration, so each listener keeps its own index.
            int id = i;
            Button b = g.GetComponent<Button>();
            // Old listeners are removed so that a reused child does not pick several avatars at
            // once.
            b.onClick.RemoveAllListeners();
            b.onClick.AddListener(() => chooseAvatar(id));
        }
    }

    void chooseAvatar(int id)
    {
        DataManager.avatarID = id;
        DataManager.SaveData();
        LobbyUIManager.instance.UpdateUI();
    }

    /// <summary>
    /// Draws until the index differs from i.
    /// </summary>
    public int getAvatarIndexRand(int i)
    {
        int r;
        do
        {
            r = Random.Range(0, avatars.Length);
        } while (r == i);
        return r;
    }
}
