/*
 * A BaseBuild with its own clickable type whose Start and Update defer to BaseBuild, so it goes
 * through the normal construction stages.
 */
using UnityEngine;

public class WoodHouse : BaseBuild
{
    public override ClickableTypes ClickableType { get { return ClickableTypes.WoodHouse; } }

    protected override void Start ()
    {
        base.Start();
	}
	
	protected override void Update ()
    {
        base.Update();	
	}
}
