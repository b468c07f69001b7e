/*
 * Holds the list under a "data" field so JsonUtility, which needs an object at the root, can fill
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AppData1
{
    public List<AppData> data;
}
