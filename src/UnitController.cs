/*
 * Turns mouse and key input into unit selection and orders, and drives units through their
 * NavMeshAgents. Each frame, MoveUnits starts any group formed from the previous frame's order,
 * UpdateUnitsArrays prunes destroyed or dead entries, and SelectTypeOfClick compares the current
 * buttons with stored last states to find presses and releases. Selection fills selectedElements
 * and tells the ClickableUIManager what to show. A right-click writes destinations and sets
 * orderCreated, which MoveUnits consumes a frame later together with the shared hit field. Init
 * must be called after the component is added, or Update does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UnitController : MonoBehaviour
{
    public List<BaseUnit> units;
    private bool initialized;
    /// <summary>
    /// Screen distance in pixels the cursor must travel from the press point, while held, before a
    /// drag counts as box selection; at 10, a release 6 pixels away is still a single click.
    /// </summary>
    public float minimumDistanceForGroupSelection = 10f;
    public Color selectionColor = new Color(0f, 1f, 0f, 0.2f);
    public Color solectionBordersColor = Color.green;
    public float borderThickness = 2f;
    /// <summary>
    /// Maximum number of units a box or double-click selection adds; units inside the area beyond
    /// this count get Selected set to false instead.
    /// </summary>
    public int groupSizeLimit = 18;

    private PlayerInput playerInput;
    private Camera playerCam;
    private List<Clickable> selectedElements;
    private List<UnitsGroup> unitsGroups;

    /// <summary>
    /// Last frame's button states; SelectTypeOfClick compares them with the current ones to find
    /// press and release frames, and stores the new states at its end.
    /// </summary>
    private bool lastRightClickState;
    private bool lastLeftClickState;
    private Vector3 firstClickPosition;
    private Vector3 secondClickPosition;
    private bool firstClickOverUI;
    /// <summary>
    /// True during the window after a single-click release in which a second release counts as a
    /// double-click; counterDoubleClick measures that window against timeForDoubleCLick, 0.5
    /// seconds.
    /// </summary>
    private bool selectedIndividual;
    private float counterDoubleClick;
    private float timeForDoubleCLick = 0.5f;
    /// <summary>
    /// Set by a successful double-click so that ApplySelectionWorld, handling the same release,
    /// skips its single selection once.
    /// </summary>
    private bool doubleClickUsed;
    private bool selectingGroup;
    /// <summary>
    /// Shared hit written by several raycasts here; MoveUnits reads its point on the frame after a
    /// move order to start the new group, so the last write before then is the one used.
    /// </summary>
    private RaycastHit hit;
    private GameObject objectClickedForAction;
    /// <summary>
    /// Set by a move order and cleared in MoveUnits once the new group has been formed.
    /// </summary>
    private bool orderCreated;
    private Vector3 AverageUnitsPosition;
    private Vector3 direction;

    private Player player;

    private void Start()
    {
        selectedElements = new List<Clickable>();
        unitsGroups = new List<UnitsGroup>();
        firstClickPosition = Vector3.zero;
        secondClickPosition = Vector3.zero;
        // Creates an empty scene object so the field is non-null; a right-click on terrain
        // replaces it with the clicked collider's object, which is passed to StartGroupMovement.
        objectClickedForAction = new GameObject();
        // May be null; each use checks it before reading the player's state.
        player = FindObjectOfType<Player>();
    }

    void Update()
    {
        if (!initialized)
        {
            Debug.Log("You have not initialized correctly the unit controller, please call the Init method after the component is added");
            return;
        }

        // MoveUnits runs before click handling, so orders given this frame take effect next frame;
        // pruning runs before selection so no removed unit is considered.
        MoveUnits();
        UpdateUnitsArrays();
        SelectTypeOfClick();
    }

    /// <summary>
    /// Draws the selection box only while a drag is active, spanning from the press point to the
    /// last recorded cursor position.
    /// </summary>
    private void OnGUI()
    {
        if (selectingGroup)
        {
            var rect = RectanglesSelection.GetScreenRect(firstClickPosition, secondClickPosition);
            RectanglesSelection.DrawScreenRect(rect, selectionColor);
            RectanglesSelection.DrawScreenRectBorder(rect, borderThickness, solectionBordersColor);
        }
    }

    public PlayerInput PlayerInput { set { playerInput = value; } }
    public Camera PlayerCam { get { return playerCam; } set { playerCam = value; } }
    public List<Clickable> SelectedElements { get { return selectedElements; } }

    public void Init(PlayerInput input, Camera cam)
    {
        playerInput = input;
        playerCam = cam;

        initialized = true;
    }

    private void UpdateUnitsArrays()
    {
        // Stepping i back after RemoveAt keeps the element that shifted into slot i from being
        // skipped; with A, dead, dead, B, both dead entries are removed.
        for (int i = 0; i < units.Count; i++)
        {
            if (units[i] == null || units[i].Dead)
            {
                units.RemoveAt(i);
                i--;
            }
        }

        for (int i = 0; i < selectedElements.Count; i++)
        {
            if (selectedElements[i] == null || selectedElements[i].Dead)
            {
                selectedElements.RemoveAt(i);
                i--;
            }
        }
    }

    //Switch between individual, group and clicked selection
    private void SelectTypeOfClick()
    {        
        // Delete marks every selected element dead and clears the selection; the dead units leave
        // the units list in the next frame's pruning.
        if(Input.GetKeyDown(KeyCode.Delete))
        {
            for (int i = 0; i < selectedElements.Count; i++)
            {
                selectedElements[i].Dead = true;
            }
            deleteSelectedElements();
        }
        //When an Individual selection is made we have a waiting time to check if. (1) there is a double click
        //otherwise, (2) there is a group selection or (3) the timer runs off. in any case the waiting time will end when the left click is released.
        if (selectedIndividual)
        {
            counterDoubleClick += Time.deltaTime;

            // This check runs before the release handling below, so on a second release within the
            // window ApplyDoubleClickSelection sets doubleClickUsed first and ApplySelectionWorld
            // then skips.
            if (playerInput.MouseLeftClickReleased)
            {
                ClickableUIManager uiMgr = ObjRegistry.GetObj<ClickableUIManager>();
                ApplyDoubleClickSelection(uiMgr);
                selectedIndividual = false;
            }
            else if (counterDoubleClick > timeForDoubleCLick)
            {
                selectedIndividual = false;
            }
        }

        //Capturing the first click and applying the single click selection on release
        if (playerInput.MouseLeftClick && !lastLeftClickState)
        {
            // A press records where the drag starts and whether it began over UI; a release whose
            // press began over UI changes no world selection.
            CaptureFirstClick();
        }
        else if (!playerInput.MouseLeftClick && lastLeftClickState && !firstClickOverUI)
        {
            ApplySelectionWorld();
        }

        //Group Selection
        bool groupSelectionActive = false;
        if (playerInput.MouseLeftClick && lastLeftClickState)
        {
            //We need to mantain the Left click for a certain distance (mesured with the mouse) to perform Group Selection. If not, all keeps to the single click selection.
            if ((firstClickPosition - playerInput.MousePosition).magnitude > minimumDistanceForGroupSelection && !firstClickOverUI)
            {
                secondClickPosition = playerInput.MousePosition;
                selectingGroup = true;
                groupSelectionActive = true;

                // While dragging, only the units' Selected flags are toggled for feedback; the
                // selection list itself is built on release by groupSelection.
                for (int i = 0; i < units.Count; i++)
                {
                    if (!units[i].Dead)
                    {
                        var rect = RectanglesSelection.GetScreenRect(firstClickPosition, playerInput.MousePosition);
                        Vector3 unitScreenposition = playerCam.WorldToScreenPoint(units[i].transform.position);

                        // WorldToScreenPoint counts y from the bottom of the screen, so y is
                        // flipped with Screen.height before the test; on a 1080-pixel-high screen,
                        // y 100 becomes 980.
                        if (rect.Contains(new Vector2(unitScreenposition.x, Screen.height - unitScreenposition.y)))
                        {
                            units[i].Selected = true;
                        }
                        else
                        {
                            units[i].Selected = false;
                        }
                    }
                }
            }
        }
        // OnGUI stops drawing the box on any frame without an active drag.
        if (!groupSelectionActive)
        {
            selectingGroup = false;
        }
        //CLICKED SELECTION
        if (playerInput.MouseRightClick && !lastRightClickState)
        {
            // Only the press frame of the right button issues an order, so holding it doesn't
            // repeat the order.
            ApplyClickActionWorld();
        }

        lastLeftClickState = playerInput.MouseLeftClick;
        lastRightClickState = playerInput.MouseRightClick;
    }

    private void CaptureFirstClick()
    {
        firstClickPosition = playerInput.MousePosition;
        // Remembers whether the press began over an EventSystem object, which blocks both box
        // selection and the release-time world selection.
        if (EventSystem.current.IsPointerOverGameObject())
        {
            firstClickOverUI = true;
        }
        else
        {
            firstClickOverUI = false;
        }
    }

    private void ApplySelectionWorld()
    {
        if (!firstClickOverUI)
        {
            if (doubleClickUsed)
            {
                doubleClickUsed = false;
                return;
            }
            ClickableUIManager uiMgr = ObjRegistry.GetObj<ClickableUIManager>();
            // The previous selection is cleared before the new one is built, except while a
            // building is being dragged, when deleteSelectedElements keeps it.
            deleteSelectedElements();
            secondClickPosition = playerInput.MousePosition;

            //if the trigger for a group selection has not been enough to cancel the single selection do it now.
            if ((firstClickPosition - secondClickPosition).magnitude <= minimumDistanceForGroupSelection)
            {
                // A press at (100, 100) released at (106, 103) moved about 6.7 pixels, within the
                // default 10, so it selects what lies under the cursor.
                individualSelection(uiMgr);
            }
            else
            {
                groupSelection(uiMgr);
            }
        }
    }

    /// <summary>
    /// Acts only when the second click hits the unit that is first in the current selection; it
    /// then selects, up to groupSizeLimit, living on-screen units whose runtime type name matches
    /// the clicked one.
    /// </summary>
    private void ApplyDoubleClickSelection(ClickableUIManager uiMgr)
    {
        Ray ray;
        ray = playerCam.ScreenPointToRay(playerInput.MousePosition);

        if (Physics.Raycast(ray, out hit, RaycastPrefs.MaxRayDistToClickable, RaycastPrefs.ClickableLayerMask))
        {
            BaseUnit clicked = hit.collider.gameObject.GetComponent<BaseUnit>();

            if (clicked != null && !clicked.Dead && (selectedElements.Count > 0 && clicked == selectedElements[0]))
                {                
                deleteSelectedElements();
                int cnt = 0;
                doubleClickUsed = true;

                for (int i = 0; i < units.Count; i++)
                {
                    if (!units[i].Dead)
                    {
                        // The rectangle spans the whole screen, so every unit projected inside the
                        // window's pixels is a candidate.
                        var rect = RectanglesSelection.GetScreenRect(Vector3.zero, new Vector3(Screen.width, Screen.height,0));
                        Vector3 unitScreenposition = playerCam.WorldToScreenPoint(units[i].transform.position);

                        if (rect.Contains(new Vector2(unitScreenposition.x, Screen.height - unitScreenposition.y)))
                        {
                            if (cnt < groupSizeLimit)
                            {
                                Clickable u = units[i];
                                if (u.GetType().Name == clicked.GetType().Name)
                                {
                                    insertSelectedElement(ref u);
                                    cnt++;
                                }
                            }
                            else
                            {
                                // The limit test comes before the type test, so once the limit is
                                // reached every further on-screen unit is deselected, whatever its
                                // type.
                                units[i].Selected = false;
                            }
                        }
                    }
                }

                if (selectedElements.Count > 0)
                {
                    uiMgr.ShowClickableUI(selectedElements[0].ClickableType, selectedElements);
                }
                else
                {
                    uiMgr.ShowClickableUI(ClickableTypes.Invalid, selectedElements);
                }
            }
        }
    }

    private void individualSelection(ClickableUIManager uiMgr)
    {
        // Opens the double-click window when the input reports a release this frame, restarting
        // its timer.
        selectedIndividual = playerInput.MouseLeftClickReleased;
        counterDoubleClick = 0f;
        Ray ray;
        ray = playerCam.ScreenPointToRay(playerInput.MousePosition);

        if (Physics.Raycast(ray, out hit, RaycastPrefs.MaxRayDistToClickable, RaycastPrefs.ClickableLayerMask))
        {
            Clickable c = hit.collider.gameObject.GetComponent<Clickable>();
            // Only living clickables are selected; a hit on a dead one leaves the selection empty
            // and the UI unchanged.
            if (c != null && !c.Dead)
            {
                insertSelectedElement(ref c);
                uiMgr.ShowClickableUI(c.ClickableType, selectedElements);
            }
        }
        else
        {
            //DragmodeBuild
            if (player != null && player.CurrState == PlayerStates.DraggingBuild)
                return;
            // A miss shows the Invalid UI with the now-empty selection, except while a building is
            // being dragged, when the UI is left as it is.
            uiMgr.ShowClickableUI(ClickableTypes.Invalid, selectedElements);
        }
    }

    /// <summary>
    /// Builds the selection from living units whose screen position lies in the box from the press
    /// point to the current cursor, taking at most groupSizeLimit; the UI shows the first element's
    /// type, or Invalid when none was taken.
    /// </summary>
    private void groupSelection(ClickableUIManager uiMgr)
    {
        int cnt = 0;
        for (int i = 0; i < units.Count; i++)
        {
            if (!units[i].Dead)
            {
                var rect = RectanglesSelection.GetScreenRect(firstClickPosition, playerInput.MousePosition);
                Vector3 unitScreenposition = playerCam.WorldToScreenPoint(units[i].transform.position);

                if (rect.Contains(new Vector2(unitScreenposition.x, Screen.height - unitScreenposition.y)))
                {
                    if (cnt < groupSizeLimit)
                    {
                        Clickable u = units[i];
                        insertSelectedElement(ref u);
                        cnt++;
                    }
                    else
                    {
                        units[i].Selected = false;
                    }
                }
            }
        }

        if (selectedElements.Count > 0)
        {
            uiMgr.ShowClickableUI(selectedElements[0].ClickableType, selectedElements);
        }
        else
        {
            uiMgr.ShowClickableUI(ClickableTypes.Invalid, selectedElements);
        }
    }

    /// <summary>
    /// Handles a right-click outside UI: a terrain hit first checks for an unfinished building for
    /// a villager to build, otherwise orders every selected unit to the hit point; the resource and
    /// clickable checks then run whether or not the terrain was hit.
    /// </summary>
    private void ApplyClickActionWorld()
    {
        if (!EventSystem.current.IsPointerOverGameObject())
        {
            Ray ray;
            ray = playerCam.ScreenPointToRay(playerInput.MousePosition);

            if (Physics.Raycast(ray, out hit, RaycastPrefs.MaxRayDistToTerrain, RaycastPrefs.TerrainLayerMask))
            {
                // Repeats the ray without a layer mask, so hit becomes the nearest collider on any
                // default-raycast layer; a building in front of the terrain is what the BaseBuild
                // check and objectClickedForAction then see.
                Physics.Raycast(ray, out hit, RaycastPrefs.MaxRayDistToTerrain);
                objectClickedForAction = hit.collider.gameObject;

                BaseBuild b = hit.collider.GetComponent<BaseBuild>();
                // Only an unfinished building is built; the UI may still show a villager that is no
                // longer among the selected units.
                if (b != null && !b.HasEndedConstruction() && IsTheVillagerTheMainSelectedUnit())
                {
                    // Only the first villager in the selection is sent; the return below skips the
                    // move order and the later resource and clickable checks.
                    Villager v = null;
                    for (int i = 0; i < SelectedElements.Count; i++)
                    {
                        v = SelectedElements[i] as Villager;
                        if (v != null)
                            break;
                    }

                    if (v != null)
                    {
                        v.OnTheWayToBuild = true;
                        v.NewDestination = b.transform.position;
                        v.BuildPos = b.transform.position;
                        v.Moving = true;
                        v.NavMeshObstacle.enabled = false;
                        v.BuildBeingBuilt = b;
                        v.NextBuildPrefab = null;
                    }
                    return;
                }

                ClickableUIManager uiMgr = ObjRegistry.GetObj<ClickableUIManager>();
                uiMgr.PlayCurrShownClickableOnOrderClip(selectedElements);

                for (int i = 0; i < selectedElements.Count; i++)
                {
                    BaseUnit b2 = selectedElements[i] as BaseUnit;

                    if (b2 != null)
                    {
                        b2.NavMeshObstacle.enabled = false;
                        b2.Moving = true;
                        b2.PlayerOrderReceived = true;
                        b2.NewDestination = hit.point;
                        // orderCreated makes MoveUnits form a new group on the next frame using
                        // hit.point; CheckResources and CheckClickableMask use hits of their own.
                        orderCreated = true;
                        // Clearing Enemy here, and the resource target for villagers below, makes
                        // a plain move override any attack or gathering in progress.
                        b2.Enemy = null;
                    }

                    if (b2 != null && b2.GetComponent<Villager>() != null)
                    {
                        b2.GetComponent<Villager>().targetResource = null;
                    }
                }
            }
            // These can refine the order: a resource hit assigns it to villagers, and a town hall
            // or unfinished building hit sets drop-off or build targets.
            CheckResources(ray);
            CheckClickableMask(ray);
        }
    }

    /// <summary>
    /// Each selected villager gets the hit resource as its target; mining is allowed only while it
    /// carries no wood and chopping only while it carries no gold, and a resource that is neither
    /// mine nor wood clears both flags. Other selected units are only set moving.
    /// </summary>
    private void CheckResources(Ray ray)           //Recursos para ver si estamos cortando oro, madera, etc.
    {
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, RaycastPrefs.MaxRayDistToResources, RaycastPrefs.ResourcesLayerMask))
        {
            for (int i = 0; i < selectedElements.Count; i++)
            {
                // A selected non-unit, such as a building, takes no order.
                BaseUnit b = selectedElements[i] as BaseUnit;
                if (b != null)
                {
                    b.NavMeshObstacle.enabled = false;
                    b.Moving = true;
                }

                if (b != null && b.GetComponent<Villager>() != null)
                {
                    ClickableUIManager uiMgr = ObjRegistry.GetObj<ClickableUIManager>();
                    uiMgr.PlayCurrShownClickableOnOrderClip(selectedElements);
                    b.GetComponent<Villager>().targetResource = hit.transform;
                    b.GetComponent<Villager>().targetResourcePosition = hit.transform.position;
                    if (hit.transform.GetComponent<GoldMine>() != null)
                    {
                        if (b.GetComponent<Villager>().wood != 0)
                        {
                            Debug.Log("You can`t mine, you have wood!");
                        }
                        else
                        {
                            b.GetComponent<Villager>().mining = true;
                        }
                    }
                    else if (hit.transform.GetComponent<Wood>() != null)
                    {
                        if (b.GetComponent<Villager>().gold != 0)
                        {
                            Debug.Log("You can`t chop, you have gold!");
                        }
                        else
                        {
                            b.GetComponent<Villager>().choping = true;
                        }
                    }
                    else
                    {
                        b.GetComponent<Villager>().mining = false;
                        b.GetComponent<Villager>().choping = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// An unfinished building not already being built sends the first selected villager to build
    /// it; separately, a town hall hit becomes every selected villager's townHall and sets all
    /// selected units moving.
    /// </summary>
    private void CheckClickableMask(Ray ray)
    {
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, RaycastPrefs.MaxRayDistToResources, RaycastPrefs.ClickableLayerMask))
        {
            BaseBuild b2 = hit.collider.GetComponent<BaseBuild>();

            if (b2 != null && !b2.HasEndedConstruction() && !b2.BeingBuilt)
            {
                Villager v = null;
                for (int i = 0; i < SelectedElements.Count; i++)
                {
                    v = SelectedElements[i] as Villager;
                    if (v != null)
                        break;
                }

                if (v != null)
                {
                    v.OnTheWayToBuild = true;
                    v.NewDestination = b2.transform.position;
                    v.BuildPos = b2.transform.position;
                    v.Moving = true;
                    v.NavMeshObstacle.enabled = false;
                    v.BuildBeingBuilt = b2;
                    v.NextBuildPrefab = null;
                }
            }

            if (hit.transform.GetComponent<TownHall>() == null)
                return;

            for (int i = 0; i < selectedElements.Count; i++)
            {
                BaseUnit b = selectedElements[i] as BaseUnit;
                if (b != null)
                {
                    b.NavMeshObstacle.enabled = false;
                    b.Moving = true;
                }

                if (b != null && b.GetComponent<Villager>() != null)
                {
                    b.GetComponent<Villager>().townHall = hit.transform;
                }
            }
        }
    }

    /// <summary>
    /// Uses the shared hit field; only a hit carrying a Soldier component makes each selected
    /// Soldier target the hit object's BaseUnit.
    /// </summary>
    private void CheckEnemyMask(Ray ray)
    {
        if (Physics.Raycast(ray, out hit, RaycastPrefs.MaxRayDistToResources, RaycastPrefs.EnemyLayerMask))
        {
            if (hit.transform.GetComponent<Soldier>() == null)
                return;

            for (int i = 0; i < selectedElements.Count; i++)
            {
                BaseUnit b = (BaseUnit)selectedElements[i];
                if (b.GetComponent<Soldier>() != null)
                {
                    b.GetComponent<Soldier>().Enemy = hit.transform.GetComponent<BaseUnit>();
                }
            }
        }
    }

    /// <summary>
    /// Adds the element and flags it Selected; a null element is ignored.
    /// </summary>
    private void insertSelectedElement(ref Clickable newElement)
    {
        if (newElement != null)
        {
            selectedElements.Add(newElement);
            newElement.Selected = true;
        }
    }

    /// <summary>
    /// Unflags every selected element before clearing the list, so no unit stays marked Selected
    /// after leaving the selection; while a building is being dragged nothing changes.
    /// </summary>
    private void deleteSelectedElements()
    {
        if (player != null && player.CurrState == PlayerStates.DraggingBuild)
            return;
        //Deseleccionar elementos
        for (int i = 0; i < selectedElements.Count; i++)
        {
            selectedElements[i].Selected = false;
        }
        selectedElements.Clear();
    }

    /// <summary>
    /// Converts both screen points with Camera.main, using the camera argument only for its clip
    /// planes; Min and Max make the result independent of drag direction, so corners (0.8, 0.2) and
    /// (0.3, 0.6) give min (0.3, 0.2) and max (0.8, 0.6), with z running from near to far plane.
    /// </summary>
    public static Bounds GetViewportBounds(Camera camera, Vector3 screenPosition1, Vector3 screenPosition2)
    {
        var v1 = Camera.main.ScreenToViewportPoint(screenPosition1);
        var v2 = Camera.main.ScreenToViewportPoint(screenPosition2);
        var min = Vector3.Min(v1, v2);
        var max = Vector3.Max(v1, v2);
        var bounds = new Bounds();
        min.z = camera.nearClipPlane;
        max.z = camera.farClipPlane;
        bounds.SetMinMax(min, max);
        return bounds;
    }

    #region UNITS MOVEMENT
    /// <summary>
    /// Groups update first, then a pending order forms a new group and starts it toward hit.point.
    /// The group check must precede the loop below, because it picks units by their Moving flag,
    /// which that loop clears after handing NewDestination to the NavMeshAgent.
    /// </summary>
    private void MoveUnits()
    {
        for (int i = 0; i < unitsGroups.Count; i++)
        {
            unitsGroups[i].Update();
        }

        if (newGroupOfUnitsCreated())
        {
            orderCreated = false;
            unitsGroups[unitsGroups.Count - 1].StartGroupMovement(hit.point, objectClickedForAction);
        }

        for (int i = 0; i < units.Count; i++)
        {
            if (units[i].Moving)
            {
                units[i].Moving = false;
                units[i].NavMeshAgent.enabled = true;
                units[i].NavMeshAgent.destination = units[i].NewDestination;
            }
        }
    }


    /// <summary>
    /// Collects selected units whose obstacle is disabled and which are still flagged Moving, the
    /// state a move order leaves them in. The group joins unitsGroups only when at least one unit
    /// qualifies; the first unit that led its previous group goes to index 0 as pivot, and the rest
    /// are appended.
    /// </summary>
    private bool newGroupOfUnitsCreated()
    {
        UnitsGroup u = new UnitsGroup();
        bool newGroup = false;
        bool hasBeenAssignedAnOldGroup = false;

        if (orderCreated)
        {
            for (int i = 0; i < selectedElements.Count; i++)
            {
                BaseUnit b = (BaseUnit)selectedElements[i];
                if (b != null && b.NavMeshObstacle.enabled == false && b.Moving)
                {
                    if (!newGroup)
                    {
                        unitsGroups.Add(u);
                        newGroup = true;
                    }
                    //Asign group 
                    if (!hasBeenAssignedAnOldGroup && b.GroupReference != null && b.GroupReference.Units[0] == b)
                    {
                        hasBeenAssignedAnOldGroup = true;
                        addUnitToGroup(u, b, true);
                    }
                    else
                    {
                        addUnitToGroup(u, b, false);
                    }
                }
            }
        }
        return newGroup;
    }

    /// <summary>
    /// Moves a unit from its old group into the new one; when that removal empties the old group,
    /// the old group is dropped from unitsGroups. For example, a unit alone in group G joins group
    /// H, G's list becomes empty and G is removed.
    /// </summary>
    private void addUnitToGroup(UnitsGroup newGroup, BaseUnit newBaseUnit, bool pivot)
    {
        if (pivot)
        {
            newGroup.Units.Insert(0, newBaseUnit);
        }
        else
        {
            newGroup.Units.Add(newBaseUnit);
        }
        if (newBaseUnit.GroupReference != null) //desliga de on estava el pivot
        {
            newBaseUnit.GroupReference.Units.Remove(newBaseUnit.GroupReference.Units.Find((x) => x.Equals(newBaseUnit)));
            if (newBaseUnit.GroupReference.Units.Count == 0)
            {
                unitsGroups.Remove(newBaseUnit.GroupReference);
                newBaseUnit.GroupReference.DeleteUnit(newBaseUnit);
            }
        }
        newBaseUnit.GroupReference = newGroup;
    }
    #endregion

    /// <summary>
    /// Reads the type the UI manager currently shows, so the result follows the last
    /// ShowClickableUI call rather than the selection list.
    /// </summary>
    private bool IsTheVillagerTheMainSelectedUnit()
    {
        ClickableUIManager uiMgr = ObjRegistry.GetObj<ClickableUIManager>();
        return uiMgr.CurrShownClickable == ClickableTypes.Villager ? true : false;
    }
}
