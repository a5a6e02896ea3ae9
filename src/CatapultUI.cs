/// <summary>
/// Declares no members of its own, so everything it does comes from BaseClickableUI.
/// </summary>
public class CatapultUI : BaseClickableUI
{
}
