/*
 * Wood resource whose Chop call removes 5 logs and destroys its GameObject once logs reach zero or
 * below, so the default 200 logs last 40 calls.
 */
using UnityEngine;

public class Wood : Resource
{
    [SerializeField]
    private int logs = 200;
    public int Logs { get { return logs; } set { logs = value; } }
    public override ClickableTypes ClickableType { get { return ClickableTypes.Wood; } }
    protected override void Start() { }
    protected override void Update() { }

    public void Chop()
    {
        logs -= 5;
        if (logs <= 0)
        {
            Destroy(this.gameObject);
        }
    }
}
