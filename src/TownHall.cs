using UnityEngine;

public class TownHall : BaseBuild
{
    public override ClickableTypes ClickableType { get { return ClickableTypes.TownHall; } }

    /// <summary>
    /// These methods hide BaseBuild's Start and Update, so a town hall stands finished and never
    /// builds up.
    /// </summary>
    void Start()
    {
        buildProgress = 100f;
    }

    void Update()
    {

    }
}
