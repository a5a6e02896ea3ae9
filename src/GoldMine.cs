/*
 * Gold resource whose Mine call removes 5 ore and destroys its GameObject once ore reaches zero or
 * below, so the default 10000 ore lasts 2000 calls.
 */
using UnityEngine;

public class GoldMine : Resource
{
    [SerializeField]
    private int goldOre = 10000;
    public int GoldOre { get { return goldOre; } set { goldOre = value; } }

    public override ClickableTypes ClickableType { get { return ClickableTypes.Gold; } }

    protected override void Start() { }
    protected override void Update() { }
    public void Mine()
    {
        goldOre -= 5;
        if (goldOre <= 0)
        {
            Destroy(this.gameObject);
        }
    }
}
