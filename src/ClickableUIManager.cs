/*
 * Shows the control panel for the kind of unit selected, plus a grid of coloured slots with one
 * per selected unit, and plays a unit voice clip. Start registers the manager in ObjRegistry,
 * hides every panel prefab and indexes it by the runtime type of its BaseClickableUI component,
 * then builds the slot grid once from firstImage. ShowClickableUI maps a ClickableTypes value to a
 * panel type, swaps the visible panel, recolours the slots and asks SoundFXManager for a selection
 * quote. PlayCurrShownClickableOnOrderClip reuses the shown type for an order quote, with
 * currShownUI and currShownClickable tracking what is visible between calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClickableUIManager : MonoBehaviour
{
    public RectTransform imagesFrame;
    public GameObject firstImage; // The first image from where they generate
    public GameObject[] clickableInterfaces; //Array of interfaces prefabs
    private Dictionary<Type, GameObject> dictionaryInterface = new Dictionary<Type, GameObject>(Enum.GetValues(typeof(ClickableTypes)).Length);
    private List<GameObject> imagesList = new List<GameObject>(); //This images are the ones that are shown in the box when a group of units are selected

    //For showing only
    private GameObject currShownUI;
    private ClickableTypes currShownClickable = ClickableTypes.Invalid;

    //Change this values depending only on the size of the surface.
    private int maxSelectedUnits;

    #region PROPERTIES

    public int MaxSelectedUnits { get { return maxSelectedUnits; } }
    public ClickableTypes CurrShownClickable { get { return currShownClickable; } }

    #endregion

    #region MONOBEHAVIOUR
    // Use this for initialization
    private void Start()
    {
        ObjRegistry.RegisterObj(this);
        for (int i = 0; i < clickableInterfaces.Length; i++)
        {
            clickableInterfaces[i].SetActive(false);
            // Dictionary.Add throws if two prefabs carry the same BaseClickableUI subtype, and a
            // prefab lacking that component fails on GetType.
            dictionaryInterface.Add(clickableInterfaces[i].GetComponent<BaseClickableUI>().GetType(), clickableInterfaces[i]);
        }

        // 30 and 37 are the horizontal and vertical spacing between slots, in anchored units.
        SetUpImagesOrdering(imagesFrame, 30f, 37f);
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void OnDestroy()
    {
        dictionaryInterface.Clear();
        ObjRegistry.UnregisterObj(this);
    }
    #endregion

    #region AUXILIAR_FUNCTIONS
    /// <summary>
    /// Only the six unit values map to a panel type; any other value, Invalid included, is logged
    /// and yields null, which callers treat as nothing to show.
    /// </summary>
    private Type GetClickableType(ClickableTypes type)
    {
        Type clickableType = null;

        switch (type)
        {
            case ClickableTypes.Villager:
                {
                    clickableType = typeof(VillagerUI);
                    break;
                }
            case ClickableTypes.Pikeman:
                {
                    clickableType = typeof(PikemanUI);
                    break;
                }
            case ClickableTypes.Archer:
                {
                    clickableType = typeof(ArcherUI);
                    break;
                }
            case ClickableTypes.Catapult:
                {
                    clickableType = typeof(CatapultUI);
                    break;
                }
            case ClickableTypes.Soldier:
                {
                    clickableType = typeof(SoldierUI);
                    break;
                }
            case ClickableTypes.Knight:
                {
                    clickableType = typeof(KnightUI);
                    break;
                }
            default:
                {
                    Debug.Log("Error looking for the clickable type, maybe it is not a unit");
                    break;
                }
        }
        return clickableType;
    }

    /// <summary>
    /// Gives the concrete unit class used to match selected units by exact type. Only Villager,
    /// Catapult, Soldier and Knight are mapped; other values log and return null, and with a null
    /// type no selected unit matches, so the quote lookup returns null.
    /// </summary>
    private Type GetUnitType(ClickableTypes type)
    {
        Type clickableType = null;

        switch (type)
        {
            case ClickableTypes.Villager:
                {
                    clickableType = typeof(Villager);
                    break;
                }
            case ClickableTypes.Catapult:
                {
                    clickableType = typeof(Catapult);
                    break;
                }
            case ClickableTypes.Soldier:
                {
                    clickableType = typeof(Soldier);
                    break;
                }
            case ClickableTypes.Knight:
                {
                    clickableType = typeof(Knight);
                    break;
                }
            default:
                {
                    Debug.Log("Error looking for the clickable type, maybe it is not a unit");
                    break;
                }
        }
        return clickableType;
    }

    /// <summary>
    /// Takes a random clip from the first selected unit whose exact type matches; returns null when
    /// none match, or when the unit has no quotes.
    /// </summary>
    private AudioClip GetOnClickUnitQuote(Type unitType, List<Clickable> selectedUnits)
    {
        AudioClip res = null;
        for (int i = 0; i < selectedUnits.Count; i++)
        {
            if (unitType == selectedUnits[i].GetType())
            {
                BaseUnit baseUnit = selectedUnits[i] as BaseUnit;

                int rand = UnityEngine.Random.Range(0, baseUnit.onSelectedQuotes.Length);
                res = rand < baseUnit.onSelectedQuotes.Length ? baseUnit.onSelectedQuotes[rand] : null;
                // Pushing i past Count ends the loop, so only the first matching unit's quotes are
                // used.
                i = selectedUnits.Count + 1;
            }
        }
        return res;
    }

    /// <summary>
    /// Same lookup as GetOnClickUnitQuote but drawing from onOrderQuotes. Random.Range with int
    /// bounds excludes the upper bound, so an empty array gives 0 and the length check yields null.
    /// </summary>
    private AudioClip GetOnOrderUnitQuote(Type unitType, List<Clickable> selectedUnits)
    {
        AudioClip res = null;
        for (int i = 0; i < selectedUnits.Count; i++)
        {
            if (unitType == selectedUnits[i].GetType())
            {
                BaseUnit baseUnit = selectedUnits[i] as BaseUnit;

                int rand = UnityEngine.Random.Range(0, baseUnit.onOrderQuotes.Length);
                res = rand < baseUnit.onOrderQuotes.Length ? baseUnit.onOrderQuotes[rand] : null;
                i = selectedUnits.Count + 1;
            }
        }
        return res;
    }
    #endregion

    #region PUBLIC_FUNCTIONS
    public void PlayCurrShownClickableOnOrderClip(List<Clickable> selectedUnits)
    {
        if (currShownClickable == ClickableTypes.Invalid)
        {
            return;
        }

        Type unitType = GetUnitType(currShownClickable);
        AudioClip clip = GetOnOrderUnitQuote(unitType, selectedUnits);
        SoundFXManager soundManager = ObjRegistry.GetObj<SoundFXManager>();
        if (soundManager != null)
        {
            soundManager.PlayUnitQuoteClip(clip);
        }
    }

    public void ShowClickableUI(ClickableTypes clickableType, List<Clickable> selectedUnits)
    {
        Type type = GetClickableType(clickableType);

        // Invalid only hides the panel when one is showing; with nothing shown, Invalid falls
        // through and is stopped by the null type check below.
        if (clickableType == ClickableTypes.Invalid && currShownUI != null)
        {
            ClearLastSelectedImages();
            currShownUI.SetActive(false);
            currShownClickable = ClickableTypes.Invalid;
            currShownUI = null;
            return;
        }

        // An empty selection or an unmapped type returns early and leaves the current panel and
        // slots as they were.
        if (selectedUnits.Count == 0)
        {
            return;
        }

        if (type == null)
        {
            return;
        }

        if (currShownUI != null)
        {
            currShownUI.SetActive(false);
            currShownClickable = ClickableTypes.Invalid;
        }

        if (selectedUnits.Count > 0)
        {
            ShowSelectedUnitsImages(selectedUnits);
        }


        // The indexer throws KeyNotFoundException if no prefab with this panel type was registered
        // in Start.
        currShownUI = dictionaryInterface[type];

        currShownUI.SetActive(true);
        currShownClickable = clickableType;

        Type unitType = GetUnitType(clickableType);
        AudioClip clip = GetOnClickUnitQuote(unitType, selectedUnits);
        SoundFXManager soundManager = ObjRegistry.GetObj<SoundFXManager>();
        if (soundManager != null)
        {
            soundManager.PlayUnitQuoteClip(clip);
        }
    }
    #endregion

    private void ShowSelectedUnitsImages(List<Clickable> selectedUnits)
    {
        ClearLastSelectedImages();

        // Sized by the number of ClickableTypes values and indexed by each value cast to int, so
        // every counted value must lie in 0 to count - 1.
        int[] numImages = new int[Enum.GetValues(typeof(ClickableTypes)).Length];
        for (int i = 0; i < numImages.Length; i++)
        {
            numImages[i] = 0;
        }

        //Depending on the units to show we compute the number of images that have to aper
        for (int i = 0; i < selectedUnits.Count; i++)
        {
            // Selected clickables that are not BaseUnit are skipped and get no slot.
            BaseUnit br = selectedUnits[i] as BaseUnit;
            if (br == null)
            {
                continue;
            }

            switch (br.ClickableType)
            {
                case ClickableTypes.Villager:
                    {
                        numImages[(int)ClickableTypes.Villager]++;
                        break;
                    }
                case ClickableTypes.Pikeman:
                    {
                        numImages[(int)ClickableTypes.Pikeman]++;
                        break;
                    }
                case ClickableTypes.Archer:
                    {
                        numImages[(int)ClickableTypes.Archer]++;
                        break;
                    }
                case ClickableTypes.Catapult:
                    {
                        numImages[(int)ClickableTypes.Catapult]++;
                        break;
                    }
                case ClickableTypes.Soldier:
                    {
                        numImages[(int)ClickableTypes.Soldier]++;
                        break;
                    }
                case ClickableTypes.Knight:
                    {
                        numImages[(int)ClickableTypes.Knight]++;
                        break;
                    }
                default:
                    {
                        Debug.Log("Cant find the ClickableType you wanted to show! It is probably not a baseUnit or child of it");
                        break;
                    }
            }
        }

        //Then we update for each class type the number of images and the color and shape that they will have
        int gameObjectListIndex = 0;
        // Slots are filled consecutively in ascending enum value order, so units of one type form
        // a contiguous block. For example, two units of a lower-valued type and one of a higher
        // gives slots 0 and 1 the first colour and slot 2 the second. The number of counted units
        // must not exceed imagesList.Count, or the indexing throws.
        for (int i = 0; i < numImages.Length; i++)
        {
            if (numImages[i] == 0)
            {
                continue;
            }

            ClickableTypes clickableType = (ClickableTypes)i;
            Type type = GetClickableType(clickableType);

            RawImage rawImageSource = null;

            // Each slot's colour is copied from the RawImage on the panel's child named
            // ImageWhenSelected, so every panel prefab needs that child.
            rawImageSource = dictionaryInterface[type].transform.Find("ImageWhenSelected").GetComponent<RawImage>();


            //You have to consider the classType more images
            for (int j = 0; j < numImages[i]; j++)
            {
                GameObject instance = imagesList[gameObjectListIndex];
                instance.GetComponent<RawImage>().color = rawImageSource.color;

                //We make them active again to show them
                instance.SetActive(true);
                gameObjectListIndex++;
            }
        }
    }

    private void ClearLastSelectedImages()
    {
        for (int i = 0; i < imagesList.Count; i++)
        {
            // Slots are only deactivated, never destroyed, so the grid built in Start is reused
            // for every selection.
            imagesList[i].SetActive(false);
        }
    }


    /// <summary>
    /// Lays out copies of firstImage row by row in anchored coordinates, stepping right by
    /// xSeparation and down by ySeparation. rectFrame is used only for the first row check, and
    /// copies are parented to the imagesFrame field.
    /// </summary>
    private void SetUpImagesOrdering(RectTransform rectFrame, float xSeparation, float ySeparation)
    {
        imagesList.Clear();
        RectTransform rectFirstImage = firstImage.GetComponent<RectTransform>();

        // Hiding the template first makes every Instantiate copy start inactive, so slots appear
        // only when ShowSelectedUnitsImages activates them.
        firstImage.SetActive(false);

        bool shouldCreate = rectFirstImage.rect.height > -40;
        bool addRow = rectFirstImage.rect.width < rectFrame.rect.width * 2;

        Vector3 startingPos = rectFirstImage.anchoredPosition;
        Vector3 instancePos = startingPos;

        while (shouldCreate)
        {
            while (addRow)
            {
                GameObject instance = Instantiate(firstImage, imagesFrame.transform);
                instance.GetComponent<RectTransform>().anchoredPosition = instancePos;
                imagesList.Add(instance);
                maxSelectedUnits++;
                instancePos.x = instancePos.x + xSeparation;

                // A row continues while the next x plus one spacing stays under twice the template
                // width. With the template at x 0, width 100 and spacing 30, slots land at 0, 30,
                // 60, 90, 120 and 150, and the check 180 + 30 < 200 ends the row at six.
                addRow = instancePos.x + xSeparation < rectFirstImage.rect.width * 2;
            }

            //Reset x and increase y
            instancePos.x = startingPos.x;
            instancePos.y = instancePos.y - ySeparation;

            addRow = instancePos.x + xSeparation < rectFirstImage.rect.width * 2;
            // Rows continue while the next y minus one spacing stays above -40. Starting at y 50
            // with spacing 37, rows sit at 50 and 13; then -24 - 37 = -61 ends the loop with two
            // rows.
            shouldCreate = instancePos.y - ySeparation > -40;
        }
    }
}
