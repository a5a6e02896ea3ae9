/// <summary>
/// Empty subclass whose runtime type alone marks the archer unit panel.
/// </summary>
public class ArcherUI : BaseClickableUI
{
}
