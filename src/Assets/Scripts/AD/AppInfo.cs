/*
 * Downloads a JSON list of promoted apps for FirstTime's id, then builds one tile per entry,
 * capped at three, under the content transform. Each tile starts with a fallback logo; a coroutine
 * per tile loads its icon and, only on success, makes the tile open that app's link.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class AppInfo : MonoBehaviour
{
    public GameObject data1;
    public RectTransform content;
    public AppData1 ac1;
    string adInfo;
    public int tokenId;
    public Sprite logo;

    void Start()
    {
        StartCoroutine(GetAds());
    }
    /// <summary>
    /// Reads FirstTime.Instance.add_id, so a FirstTime must be awake in the scene before this Start
    /// runs.
    /// </summary>
    IEnumerator GetAds()
    {
        string url = "https://promo.example/service/app_link/million_freegames_splash/" + FirstTime.Instance.add_id;
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();
        if (www.isNetworkError)
            Debug.Log(www.error);
        else
        {
            ProcessJson(www.downloadHandler.text);
        }
    }
    void ProcessJson(string jsonString)
    {
        JsonData jsonvale = JsonMapper.ToObject(jsonString);
        adInfo = jsonvale["data"].ToString();
        // JsonUtility maps the "data" array into AppData entries by field name; LitJson above only
        // takes the raw text.
        ac1 = JsonUtility.FromJson<AppData1>(jsonString);
        // Five entries give three 160x160 tiles; two entries give two 200x200 tiles.
        if (ac1.data.Count >= 3)
        {
            for (int i = 0; i < 3; i++)
            {
                GameObject go = Instantiate(data1);
                go.transform.SetParent(content.transform);
                go.GetComponent<RectTransform>().sizeDelta = new Vector2(160, 160);

                // SetParent keeps the world transform, so position and scale are reset after it.
                go.transform.position = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.transform.GetChild(0).GetComponent<Text>().text = ac1.data[i].application_name;
                StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, ac1.data[i].app_id, go));
                go.GetComponent<Image>().sprite = logo;
            }
        }
        else
        {
            for (int i = 0; i < ac1.data.Count; i++)
            {

                GameObject go = Instantiate(data1);
                go.transform.SetParent(content.transform);
                go.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
                go.transform.position = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.transform.GetChild(0).GetComponent<Text>().text = ac1.data[i].application_name;
                StartCoroutine(AppImage( ac1.data[i].icon_link, ac1.data[i].application_link, ac1.data[i].app_id,go));
                go.GetComponent<Image>().sprite = logo;
            }
        }
    }
    /// <summary>
    /// Polls the WWW request each frame; on an error nothing changes and the tile keeps its
    /// fallback sprite with no click handler added here.
    /// </summary>
    IEnumerator AppImage(string img, string url, string id, GameObject logo)
    {
        WWW www = new WWW(img);
        while (!www.isDone)
            yield return null;
        if (www.error == null)
        {
            Sprite sp = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(.5f, .5f));

            logo.GetComponent<Image>().sprite = sp;
            // Clearing first stops repeated runs from stacking handlers on this button.
            logo.GetComponent<Button>().onClick.RemoveAllListeners();
            logo.GetComponent<Button>().onClick.AddListener(() => {
                Application.OpenURL(url);
            });
        }
    }
}
