/*
 * Fetches a JSON list of apps from a web endpoint keyed by id, builds one banner object per entry,
 * and places each into a named child slot under content. The slots fill in a repeating pattern:
 * one full-width Banner, then two slots that each hold a pair of smaller Banner1 tiles. Start
 * launches GetAds, which passes the response text to ProcessJson. ProcessJson instantiates and
 * places each entry and starts one AppImage coroutine per placed entry. AppImage later replaces
 * the placeholder icon with the downloaded image and points the entry's button at the app's link.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using LitJson;


public class SplaceExit : MonoBehaviour
{
    /// <summary>
    /// Banner is the prefab used when count is a multiple of 5 (entries 1, 6, 11, ...), and Banner1
    /// is used for all other entries. Both need an Image on child 0, a Text on child 1 and a Button
    /// on child 2, since ProcessJson and AppImage reach them by those child indices.
    /// </summary>
    public GameObject Banner, Banner1;
    /// <summary>
    /// Background sprites for Banner1 instances, indexed by (count % 5) - 1. Only indices 0 to 3
    /// are ever read, so the array needs at least four entries; for example, count 8 gives 8 % 5 -
    /// 1 = 2.
    /// </summary>
    public Sprite[] bannerSpite;
    /// <summary>
    /// Placeholder icon put on every new instance until AppImage replaces it; it stays if that
    /// download fails.
    /// </summary>
    public Sprite logo;
    /// <summary>
    /// Parent whose children are the slots, matched by the names "1" to "31"; a slot is activated
    /// only when an entry is placed in it.
    /// </summary>
    public RectTransform content;
    /// <summary>
    /// Filled from the response text by JsonUtility; its data list drives the placement loop and
    /// supplies each entry's name, icon link and app link.
    /// </summary>
    public AppData1 ac1;
    string adInfo;
    /// <summary>
    /// Appended to the request path, so it selects which list the server returns.
    /// </summary>
    public int id;
    /// <summary>
    /// Starts at 4 so that the first entry's increment gives 5, the value that maps to slot "1" and
    /// selects Banner. It is never reset, so the slot mapping holds only for a single ProcessJson
    /// run per component.
    /// </summary>
    int count = 4;
    void Start()
    {
        StartCoroutine(GetAds());
    }
    /// <summary>
    /// Waits for the GET without blocking the frame. Only network failures are logged:
    /// isNetworkError stays false for HTTP error statuses, so their body text still goes to
    /// ProcessJson.
    /// </summary>
    IEnumerator GetAds()
    {
        UnityWebRequest www = UnityWebRequest.Get("https://apps.example/service/app_link/million_freegames_splash/" + id);
        yield return www.SendWebRequest();

        if (www.isNetworkError)
            Debug.Log(www.error);
        else
            ProcessJson(www.downloadHandler.text);
    }

    /// <summary>
    /// Each pass of the outer loop raises count by one, so entry i is handled with count = i + 5,
    /// and the inner loop finds the slot named for that count. A count of 5k goes alone into slot
    /// 3k-2 as a Banner, and the four counts between multiples go two per slot into the next two
    /// slots as Banner1. Worked example: i = 3 gives count 8, slot "3" and background
    /// bannerSpite[2]. Counts above 55 (more than 51 entries) match no branch, so those instances
    /// are created but get no parent, name or icon request.
    /// </summary>
    void ProcessJson(string jsonString)
    {
        JsonData itemData = JsonMapper.ToObject(jsonString);        
        adInfo = itemData["data"].ToString();        
        // Parses the same text a second time into the typed structure whose list is iterated
        // below; an empty data list creates nothing.
        ac1 = JsonUtility.FromJson<AppData1>(jsonString);

        for (int i = 0; i < ac1.data.Count; i++)
        {
            count++;
            // This local shadows the sprite field of the same name, which is why the field is read
            // as this.logo below.
            GameObject logo = null;
            if (count % 5 == 0)
            {
                logo = Instantiate(Banner);
                logo.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = this.logo;
            }
            else
            {
                logo = Instantiate(Banner1);
                logo.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = this.logo;
            }

            // Every child is tested against the same count. If a slot name appeared twice, the
            // instance would move to each match in turn and start one download per match, so slot
            // names must stay unique.
            for (int j = 0; j < content.childCount; j++)
            {
                // Multiple-of-5 branches set no background, so the Banner prefab keeps its own
                // root Image sprite.
                if (count == 5 && content.GetChild(j).name == "1")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    // SetParent keeps the world position by default, so position and scale are
                    // reset afterwards to seat the instance at the slot's origin at unit size.
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.localPosition = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 6 || count == 7) && content.GetChild(j).name == "2")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    // Pair branches (count % 5 from 1 to 4) replace the root Image sprite with a
                    // background chosen by position within the group of five. Counts 6 and 7 use
                    // indices 0 and 1 in slot "2"; counts 8 and 9 use indices 2 and 3 in slot "3".
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    // This sets world position, but the localPosition reset at the end of the
                    // inner loop overrides it, so pair tiles also end at the slot's local origin.
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    // Each placed instance gets its own download coroutine; these run side by side
                    // and may finish in any order.
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 8 || count == 9) && content.GetChild(j).name == "3")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if (count == 10 && content.GetChild(j).name == "4")
                {
                    // Count 10 is the second group's full-width entry, which goes to slot "4";
                    // later groups repeat the pattern with slot numbers three apart.
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.localPosition = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 11 || count == 12) && content.GetChild(j).name == "5")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 13 || count == 14) && content.GetChild(j).name == "6")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if (count == 15 && content.GetChild(j).name == "7")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.localPosition = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 16 || count == 17) && content.GetChild(j).name == "8")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 18 || count == 19) && content.GetChild(j).name == "9")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if (count == 20 && content.GetChild(j).name == "10")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.localPosition = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 21 || count == 22) && content.GetChild(j).name == "11")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 23 || count == 24) && content.GetChild(j).name == "12")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if (count == 25 && content.GetChild(j).name == "13")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.localPosition = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 26 || count == 27) && content.GetChild(j).name == "14")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 28 || count == 29) && content.GetChild(j).name == "15")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if (count == 30 && content.GetChild(j).name == "16")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.localPosition = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 31 || count == 32) && content.GetChild(j).name == "17")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 33 || count == 34) && content.GetChild(j).name == "18")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if (count == 35 && content.GetChild(j).name == "19")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.localPosition = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 36 || count == 37) && content.GetChild(j).name == "20")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 38 || count == 39) && content.GetChild(j).name == "21")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if (count == 40 && content.GetChild(j).name == "22")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.localPosition = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 41 || count == 42) && content.GetChild(j).name == "23")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 43 || count == 44) && content.GetChild(j).name == "24")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if (count == 45 && content.GetChild(j).name == "25")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.localPosition = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 46 || count == 47) && content.GetChild(j).name == "26")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 48 || count == 49) && content.GetChild(j).name == "27")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if (count == 50 && content.GetChild(j).name == "28")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.localPosition = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 51 || count == 52) && content.GetChild(j).name == "29")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if ((count == 53 || count == 54) && content.GetChild(j).name == "30")
                {
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.GetComponent<Image>().sprite = bannerSpite[(count % 5) - 1];
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.position = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                else if (count == 55 && content.GetChild(j).name == "31")
                {
                    // Slot "31" takes count 55 (entry index 50), the highest count any branch
                    // handles.
                    content.GetChild(j).gameObject.SetActive(true);
                    logo.transform.SetParent(content.GetChild(j));
                    logo.transform.localPosition = Vector3.zero;
                    logo.transform.localScale = Vector3.one;
                    logo.transform.GetChild(1).GetComponent<Text>().text = ac1.data[i].application_name;
                    StartCoroutine(AppImage(ac1.data[i].icon_link, ac1.data[i].application_link, logo));
                }
                // Runs after every child test, whether or not the instance was parented this pass,
                // so its local position is zeroed repeatedly. For an instance that found no slot,
                // this is its position relative to the scene root.
                logo.transform.localPosition = Vector3.zero;
            }

        }
    }

    /// <summary>
    /// Downloads the icon at img with the legacy WWW class, polling isDone once per frame. The icon
    /// and button are changed only when the download succeeds.
    /// </summary>
    IEnumerator AppImage(string img, string url, GameObject logo)
    {
        WWW www = new WWW(img);
        while (!www.isDone)
        {
            yield return null;
        }
        // On error nothing changes: the placeholder icon stays and the button keeps whatever
        // listeners the prefab had.
        if (www.error == null)
        {
            // The sprite covers the whole downloaded texture with a centered pivot.
            Sprite sp = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.one * 0.5f);
            logo.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = sp;
            // Clearing first leaves this as the only listener, so a click opens just this entry's
            // link.
            logo.transform.GetChild(2).gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
            logo.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
            {
                // The lambda captures this call's url parameter, so each instance's button keeps
                // its own link.
                Application.OpenURL(url);
            });
        }
    }
}
