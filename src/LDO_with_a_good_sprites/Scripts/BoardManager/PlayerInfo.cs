/// <summary>
/// Plain data record pairing a player type with a display name and a flag for AI control.
/// </summary>
public class playerInfo
{
    public GlobalVariables.Player playertype;
    public string playerName;
    public bool isAI;
}
