using UnityEngine;

/// <summary>
/// Keeps a unit's or building's hit points; hpBarObject is the bar shown while it is selected.
/// </summary>
public class Healthbar : MonoBehaviour
{
    public GameObject hpBarObject;

    private float maxHp;
    private float currHp;

    /// <summary>
    /// Setting the maximum also fills the bar.
    /// </summary>
    public float MaxHp
    {
        get { return maxHp; }
        set
        {
            maxHp = value;
            currHp = maxHp;
        }
    }

    public float CurrHp { get { return currHp; } }

    public GameObject HpBarObject { get { return hpBarObject; } }

    /// <summary>
    /// Hit points stay within 0..MaxHp; a negative amount heals.
    /// </summary>
    public void TakeDamage(float amount)
    {
        currHp = Mathf.Clamp(currHp - amount, 0f, maxHp);
    }
}
