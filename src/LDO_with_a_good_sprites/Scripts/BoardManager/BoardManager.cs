using System.Collections.Generic;
using UnityEngine;

public class BoardManager : MonoBehaviour
{
    public static BoardManager instance { get; private set; }

    public float cellSize = 60;
    // path: the 52 track squares, then each colour's 5 home-column squares, then home.
    public List<Transform> path = new List<Transform>();
    // path0: the first colour's own path: 51 track squares, 5 home-column squares, home.
    public List<Transform> path0 = new List<Transform>();
    public List<int> safeZone = new List<int>();
    public List<Transform> yardSpots = new List<Transform>();

    // One quarter of the track on the 15x15 grid, from the first colour's start square.
    static readonly int[,] quarter = { { 1, 6 }, { 2, 6 }, { 3, 6 }, { 4, 6 }, { 5, 6 }, { 6, 5 }, { 6, 4 }, { 6, 3 }, { 6, 2 }, { 6, 1 }, { 6, 0 }, { 7, 0 }, { 8, 0 } };
    static readonly float[,] yard = { { 1.5f, 1.5f }, { 3.5f, 1.5f }, { 1.5f, 3.5f }, { 3.5f, 3.5f } };

    void Awake()
    {
        instance = this;
        for (int c = 0; c < 4; c++)
        {
            for (int i = 0; i < 13; i++)
            {
                path.Add(makeSquare("Track" + (13 * c + i), quarter[i, 0], quarter[i, 1], c));
            }
        }
        for (int c = 0; c < 4; c++)
        {
            for (int i = 1; i <= 5; i++)
            {
                path.Add(makeSquare("HomeColumn" + c + "_" + i, i, 7, c));
            }
            for (int i = 0; i < 4; i++)
            {
                yardSpots.Add(makeSquare("Yard" + c + "_" + i, yard[i, 0], yard[i, 1], c));
            }
            safeZone.Add(13 * c);
            safeZone.Add(13 * c + 8);
        }
        path.Add(makeSquare("Home", 7, 7, 0));
        for (int pos = 0; pos < 57; pos++)
        {
            path0.Add(path[PathValue(0, pos)]);
        }
    }

    // Grid square (x, y) of the first colour, turned a quarter clockwise round the centre per colour.
    Transform makeSquare(string name, float x, float y, int colour)
    {
        for (int r = 0; r < colour; r++)
        {
            float t = x;
            x = 14 - y;
            y = t;
        }
        Transform square = new GameObject(name).transform;
        square.SetParent(transform, false);
        square.localPosition = new Vector3((x - 7) * cellSize, (7 - y) * cellSize, 0);
        return square;
    }

    // The index in path of a colour's own position (0 = start square, 56 = home).
    public int PathValue(int colour, int pos)
    {
        if (pos < 51)
        {
            return (13 * colour + pos) % 52;
        }
        if (pos < 56)
        {
            return 52 + 5 * colour + (pos - 51);
        }
        return path.Count - 1;
    }
}
