/// <summary>
/// Records one pending kill or move for a pawn, identified by player number and pawn index.
/// </summary>
public class Tasks
{
    public enum TaskType
    {
        KillType,
        MoveType
    }

    public TaskType type;
    public int playerType;
    public int pawnIndex;

    Tasks t1;
    public Tasks(int p, int pi, TaskType t)
    {
        playerType = p;
        pawnIndex = pi;
        type = t;
    }
}
