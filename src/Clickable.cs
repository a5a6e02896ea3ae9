/*
 * Base for anything selectable and damageable. Setting Selected enables or disables every child
 * cakeslice Outline and shows or hides the health bar object. Setting Dead to true also deselects.
 * Awake looks up the Healthbar only for BaseUnit subclasses. TakeDamage forwards to that Healthbar
 * and sets Dead once hp reaches 0.
 */
using UnityEngine;

public abstract class Clickable : MonoBehaviour
{
    public float maxHp;

    public abstract ClickableTypes ClickableType { get; }

    cakeslice.Outline[] outline = null;
    bool selected = false;
    bool dead = false;

    Healthbar healthbar;

    public cakeslice.Outline[] Outline
    {
        get { return outline; }
        set { outline = value; }
    }

    public bool Selected
    {
        get { return selected; }
        set
        {
            selected = value;
            if (selected)
            {
                OnSelected();
            }
            else
            {
                OnDeselected();
            }
        }
    }

    public bool Dead
    {
        get { return dead; }
        set
        {
            dead = value;
            if (dead)
            {
                // Going through the Selected setter runs OnDeselected, so a dead object loses its
                // outline and bar.
                Selected = false;
            }
        }
    }

    public float CurrHp
    {
        get { return healthbar.CurrHp; }
    }

    public GameObject HpBar
    {
        get { return healthbar != null ? healthbar.HpBarObject : null; }
    }

    protected virtual void Awake()
    {
        // For non-units, healthbar stays null. HpBar then returns null and the show/hide steps are
        // skipped, but CurrHp and TakeDamage depend on healthbar being set.
        BaseUnit thisUnit = this as BaseUnit;
        if (thisUnit != null)
        {
            healthbar = GetComponentInChildren<Healthbar>();
            // maxHp must be set in the inspector, since it is copied here before Start.
            healthbar.MaxHp = maxHp;
        }
    }

    protected virtual void Start ()
    {
        Outline = GetComponentsInChildren<cakeslice.Outline>();
        // Goes through the setter, so outlines and the bar start hidden.
        Selected = false;
    }
	
	protected virtual void Update ()
    {
        // Every Clickable that runs this loses 10 hp per L press. With maxHp 30, the third press
        // kills it.
        if (Input.GetKeyDown(KeyCode.L))
        {
            TakeDamage(10);
        }
	}

    protected virtual void OnSelected()
    {
        if (Outline != null)
        {
            for (int i = 0; i < outline.Length; ++i)
            {
                outline[i].enabled = true;
            }
        }

        if (HpBar != null)
        {
            HpBar.SetActive(true);
        }
    }

    protected virtual void OnDeselected()
    {
        if (Outline != null)
        {
            for (int i = 0; i < outline.Length; ++i)
            {
                outline[i].enabled = false;
            }
        }
        if (HpBar != null)
        {
            HpBar.SetActive(false);
        }
    }

    public virtual void TakeDamage(float amount)
    {
        healthbar.TakeDamage(amount);
        // Sets Dead on any hp at or below 0, including overshoot such as −5.
        if (CurrHp <= 0)
        {
            Dead = true;
        }
    }
}
