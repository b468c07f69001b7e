/*
 * Record of one promoted app; JsonUtility fills each public field from the JSON key of the same
 * name, and every value, flags included, stays a string.
 */
using System;
using UnityEngine;

[Serializable]
public class AppData
{
    public string app_id;
    public string application_name;
    public string application_link;
    public string banner;
    public string package_name;
    public string privacy_link;
    public string is_approve;
    public string account_id;
    public string icon_link;
    public string desc;
    public string interstitial;
    public string native;
    public string account_name;
    public string account_link;
    public string status;
}
