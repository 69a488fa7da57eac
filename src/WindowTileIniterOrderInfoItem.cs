/*
 * Fills one requirement tile in an order's info view with an item or employee icon, a count label
 * and, for orders not yet taken, a red or green outline that shows whether enough is available.
 * Init runs the base setup and then CalcQty, which stores needed and available counts in the four
 * protected fields. GetCountText and the colouring step only read those stored counts, so CalcQty
 * must run first. For engineers a second pair of counts comes from the same calls with the boolean
 * flag flipped, and the label shows that second total.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WindowTileIniterOrderInfoItem : WindowTileIniter
{
    /// <summary>
    /// Hex colour strings parsed by Singleton.ParseHexStringColor in Init: VALID_COLOR and
    /// INVALID_COLOR_OUTLINE go to the Outline, while TEXT_VALID_COLOR and INVALID_COLOR go to the
    /// count text.
    /// </summary>
    public const string VALID_COLOR = "00740fFF";
    public const string INVALID_COLOR = "FF2F2FFF";
    public const string INVALID_COLOR_OUTLINE = "FF0000FF";

    public const string TEXT_VALID_COLOR = "008401FF";

    public Image productIcon;
    public Text itemCountText;

    public OrderDescription orderDescription;

    /// <summary>
    /// Set by CalcQty. availableQty is clamped to neededQty, so an "x/y" label never shows more
    /// than is required.
    /// </summary>
    protected int neededQty;
    protected int availableQty;

    /// <summary>
    /// Filled and read only when the item is an engineer.
    /// </summary>
    protected int neededQtyEngineerByMachineService;
    protected int availableQtyEngineerByMachineService;

    protected bool IsActiveOrder()
    {
        return orderDescription.IsActive();
    }

    protected void CalcQty()
    {
        if (ItemDescriptionIsEngineer())
        {
            // The needed count uses flag false while the matching available count uses flag true,
            // so each pair mixes mirrored flag values.
            neededQty = orderDescription.GetNeededEmpls(ManState.ManType.Engineer, false);
            neededQtyEngineerByMachineService = orderDescription.GetNeededEmpls(ManState.ManType.Engineer, true);

            availableQty = orderDescription.CountManAvailable((ManDescription)itemDescription, true);
            availableQtyEngineerByMachineService = orderDescription.CountManAvailable((ManDescription)itemDescription, false);

            if (availableQty > neededQty)
            {
                availableQty = neededQty;
            }

            if (availableQtyEngineerByMachineService > neededQtyEngineerByMachineService)
            {
                availableQtyEngineerByMachineService = neededQtyEngineerByMachineService;
            }
        }
        else
        {
            neededQty = orderDescription.GetNeededQtyItem(
                itemDescription, false
            );

            // For an active order availableQty is not recomputed. It is not read in that case,
            // because GetCountText shows only the needed count and Init skips the colouring.
            if (!IsActiveOrder())
            {
                availableQty = orderDescription.CountItemAvailable(
                    itemDescription, false
                );

                if (availableQty > neededQty)
                {
                    availableQty = neededQty;
                }
            }
        }
    }

    protected bool ItemDescriptionIsEngineer()
    {
        bool res = false;

        // Exact type comparison, so an instance of a class derived from ManDescription is not
        // treated as an engineer.
        if (itemDescription.GetType() == typeof(ManDescription))
        {
            ManDescription manDescription = (ManDescription)(itemDescription);
            res = manDescription.ManType == ManState.ManType.Engineer;
        }

        return res;
    }

    protected string GetCountText()
    {
        string countText = String.Empty;

        if (IsActiveOrder())
        {
            if (ItemDescriptionIsEngineer())
            {
                countText = Singleton.Int2Str(neededQtyEngineerByMachineService);
            }
            else
            {
                countText = Singleton.Int2Str(neededQty);
            }
        }
        else
        {
            if (ItemDescriptionIsEngineer())
            {
                // Three missing engineers count as one missing machine-service unit, rounded up.
                // Example: needed 7 and available 2 leave a shortfall of 5, and ceil(5/3) = 2;
                // with 4 needed by machine service the label reads "2/4".
                int notAvailableCount = neededQty - availableQty;
                int availableCount = 0;
                if (notAvailableCount <= 0)
                {
                    availableCount = neededQtyEngineerByMachineService;
                }
                else
                {
                    int notAvailable = Mathf.CeilToInt(notAvailableCount / 3.0f);
                    availableCount = neededQtyEngineerByMachineService - notAvailable;
                }

                countText = string.Format(
                    "{0}/{1}",
                    Singleton.Int2Str(availableCount),
                    Singleton.Int2Str(neededQtyEngineerByMachineService)
                );
            }
            else
            {
                countText = string.Format(
                    "{0}/{1}",
                    Singleton.Int2Str(availableQty),
                    Singleton.Int2Str(neededQty)
                );
            }
        }

        return countText;
    }

    public override void Init()
    {
        base.Init();

        CalcQty();

        SetSpriteImage(
            productIcon,
            itemDescription.FullIconFileName()
        );

        itemCountText.text = GetCountText();

        // Active orders keep the prefab colours. The tile object needs an Outline component, or
        // GetComponent returns null and the assignment throws.
        if (!IsActiveOrder())
        {
            if (availableQty < neededQty)
            {
                base.gameObject.GetComponent<Outline>().effectColor = Singleton.ParseHexStringColor(INVALID_COLOR_OUTLINE);
                itemCountText.color = Singleton.ParseHexStringColor(INVALID_COLOR);
            }
            else
            {
                base.gameObject.GetComponent<Outline>().effectColor = Singleton.ParseHexStringColor(VALID_COLOR);
                itemCountText.color = Singleton.ParseHexStringColor(TEXT_VALID_COLOR);
            }
        }
    }

    public override void ShowMainEngineerMessage(bool _visibleBuyButtons = true)
    {
        // Items that are not special offers are always visible. A special offer is visible only
        // when the spec offer manager reports it as the current machine, and the cast throws if
        // that item is not a MachineDescription.
        bool visible = !itemDescription.isSpecOffer 
                    || itemDescription.isSpecOffer && Singleton.Instance.gameDataManager.specOfferManager.IsCurrentMachine((MachineDescription)itemDescription);
        base.ShowMainEngineerMessageFromOrderInfo(orderDescription, visible);
    }
}
