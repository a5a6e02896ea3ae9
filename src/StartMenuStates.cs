/// <summary>
/// Lists start menu states; Count equals the number of states before it.
/// </summary>
public enum StartMenuStates
{
    Idle,
    Local,
    NewGame,
    Lobby,
    Count
}
