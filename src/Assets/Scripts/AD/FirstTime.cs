/*
 * Posts this app's id and product name once per install, tracked by a PlayerPrefs flag, and
 * exposes the most recently awakened instance so other scripts can read add_id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class FirstTime : MonoBehaviour
{
    public static FirstTime Instance;
    public int add_id = 1008;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The key reads 0 until set; it is set right after the upload starts, so a failed request
        // is not retried on later launches.
        if(PlayerPrefs.GetInt("FirstTime")==0)
        {
            StartCoroutine(Upload());
            PlayerPrefs.SetInt("FirstTime", 1);
        }
    }

    IEnumerator Upload()
    {
        WWWForm form = new WWWForm();
        form.AddField("app_id",add_id);
        form.AddField("device_token", Application.productName);

        using (UnityWebRequest www = UnityWebRequest.Post("https://promo.example/service/Gstore/million_freegames", form))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                Debug.Log("Token Success!");
            }
        }
    }
}
