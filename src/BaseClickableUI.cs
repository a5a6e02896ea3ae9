using UnityEngine;

/// <summary>
/// Marks a unit panel; ClickableUIManager keys its panels by the runtime type of this component,
/// so each panel carries its own subclass.
/// </summary>
public class BaseClickableUI : MonoBehaviour
{
}
