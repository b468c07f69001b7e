/*
 * Hands out pawn trail effects from a fixed pool. ShowTrail takes the first CustomTrail that is
 * not active and renders it at pos in the color trailColor[colorIndex], passing 1.5 as its third
 * argument.
 */
using UnityEngine;

public class RenderPawnTrails : MonoBehaviour
{
    public Color[] trailColor;
    public CustomTrail[] trails;
    public static RenderPawnTrails instance { get; private set; }

    private void Awake()
    {
        instance = this;
    }
    public void ShowTrail(Vector3 pos, int colorIndex)
    {
        int id = getFreeTrail();
        // When every trail is active, the request is dropped.
        if (id < 0)
        {
            return;
        }
        trails[id].RenderTrail(pos, trailColor[colorIndex],1.5f);
    }

    private int getFreeTrail()
    {
        for (int i = 0; i < trails.Length; i++)
        {
            if (trails[i].isActive == false)
            {
                return i;
            }
        }
        return -1;
    }
}
