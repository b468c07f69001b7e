/*
 * Keeps a scene-wide list of outstanding pawn tasks. addTask appends a new Tasks record, and
 * TaskCompleted removes one whose player, pawn and type all match.
 */
using System.Collections.Generic;
using UnityEngine;

public class PendingTasks : MonoBehaviour
{
    public static PendingTasks instance { get; private set; }
    private void Awake()
    {
        instance = this;
    }

    public List<Tasks> pending = new List<Tasks>();
    public void addTask(int playerID, int pawnIndex, Tasks.TaskType type)
    {
        Tasks t = new Tasks(playerID, pawnIndex, type);
        pending.Add(t);
    }

    public void TaskCompleted(int playerID, int PawnID, Tasks.TaskType type)
    {
        // Only the last matching entry is removed. If nothing matches, completed stays null,
        // Remove finds no entry and the list is unchanged.
        Tasks completed = null;
        foreach (Tasks item in pending)
        {
            if (item.type == type && item.playerType == playerID && item.pawnIndex == PawnID)
            {
                completed = item;
            }
        }
        pending.Remove(completed);
    }

}
