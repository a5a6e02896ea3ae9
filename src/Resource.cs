/*
 * Base clickable resource that reports the BaseResource type and overrides Awake, Start and Update
 * with empty bodies.
 */
using UnityEngine;

public class Resource : Clickable
{
    public override ClickableTypes ClickableType { get { return ClickableTypes.BaseResource; } }

    protected override void Awake() { }
    protected override void Start() { }
    protected override void Update() { }
}
