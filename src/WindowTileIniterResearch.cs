/*
 * Research shop tile with RUB and gold buy buttons, a large gold-only button, and a small and a
 * large progress bar. InitViewByState picks which buttons and bars show from
 * ResearchState.CurrentStatus. A button whose text counts as locked (IsLockButtonTxt) is made
 * non-interactive, and in the None status the two small buttons then give way to the big gold one.
 * Start wires the purchase listeners and a view refresh after each click. Update advances
 * whichever progress bar is visible, refreshes the gold price during non-temporary research, and
 * re-applies the lock without touching the lock icon.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class WindowTileIniterResearch : WindowTileIniter
{
    public Button buyRUBButton;
    public Button buyGoldButton;
    public Button buyGoldButtonBig;
    public Image lockIcon;
    public Text productDescriptionText;
    public Image productIcon;
    public Text doneTxt;
    public Image progressBackGround;
    public Image progressFull;
    public Text progressText;

    public Image progressBigBackGround;
    public Image progressBigFull;
    public Text progressBigText;

    /// <summary>
    /// Stored in Init from the button texts. LockTile reads them, so a button with locked text
    /// stays disabled even while the research is available.
    /// </summary>
    protected bool buttonRubIsLockedTxt;
    protected bool buttonGoldIsLockedTxt;

    public const float TILE_SIZE_FACTOR = 1.5f;


    public ResearchState ResearchState
    {
        get
        {
            return (ResearchState)sceneObjectState;
        }
    }

    public ResearchDescription ResearchDescription
    {
        get
        {
            return (ResearchDescription)itemDescription;
        }
    }

    /// <summary>
    /// Every text change also updates the button's interactable state from the new text.
    /// </summary>
    public override void SetTextButton(Button _button, string _txt)
    {
        base.SetTextButton(_button, _txt);

        UIManager.SetButtonInteractable(_button, !IsLockButtonTxt(_txt));
    }

    protected void SetActiveButtons(bool _value)
    {
        // Only the RUB button's text decides the layout: locked text shows just the big gold
        // button, otherwise the two small buttons show.
        bool txtIsLocked = IsLockButtonTxt(GetTextButton(buyRUBButton));

        buyRUBButton.gameObject.SetActive(! txtIsLocked && _value);
        buyGoldButton.gameObject.SetActive(!txtIsLocked && _value);
        buyGoldButtonBig.gameObject.SetActive(txtIsLocked && _value);
    }

    public void InitViewByState()
    {
        switch (ResearchState.CurrentStatus)
        {
            case global::ResearchState.Status.None:

                SetActiveButtons(true);

                doneTxt.gameObject.SetActive(false);
                progressBackGround.gameObject.SetActive(false);
                progressBigBackGround.gameObject.SetActive(false);

                break;
            // While a research is running, only the small gold button is shown. Temporary research
            // uses the big progress bar and the rest use the small one.
            case global::ResearchState.Status.Started:

                buyRUBButton.gameObject.SetActive(false);
                buyGoldButton.gameObject.SetActive(true);
                buyGoldButtonBig.gameObject.SetActive(false);

                doneTxt.gameObject.SetActive(false);

                if (ResearchDescription.isTmp)
                {
                    progressBigBackGround.gameObject.SetActive(true);
                    progressBackGround.gameObject.SetActive(false);
                }
                else
                {
                    progressBigBackGround.gameObject.SetActive(false);
                    progressBackGround.gameObject.SetActive(true);
                }

                break;
            case global::ResearchState.Status.Finished:

                SetActiveButtons(false);

                doneTxt.gameObject.SetActive(true);
                progressBackGround.gameObject.SetActive(false);
                progressBigBackGround.gameObject.SetActive(false);

                // Finishing can change what the next research in the chain shows, so tiles for
                // that research are redrawn.
                UpdateViewNextTile();

                break;
        }
   
        // Runs after the switch so the buttons just shown get the right interactable state and
        // lock icon.
        LockTile(! itemDescription.IsAvailable());
    }

    protected void UpdateViewNextTile()
    {
        ResearchDescription nextResearchDesc = ResearchDescription.GetNextResearch();
        // The FindObjectOfType check only skips the search when no research tiles are loaded.
        if(nextResearchDesc != null && FindObjectOfType<WindowTileIniterResearch>())
        {
            List<WindowTileIniterResearch> initers = FindObjectsOfType<WindowTileIniterResearch>().ToList();

            List<WindowTileIniterResearch> findedIniters = initers.FindAll((x) => x.ResearchDescription == nextResearchDesc);
            foreach (WindowTileIniterResearch locIniter in findedIniters)
            {
                locIniter.InitViewByState();
            }
        }
    }

    public override void Init()
    {
        base.Init();

        // Each button reads its own price source: priceRUB, the PriceGold() method, and the
        // priceGold field. The "0" format rounds to a whole number.
        SetTextButton(buyRUBButton, itemDescription.priceRUB.ToString("0"));
        SetTextButton(buyGoldButton, itemDescription.PriceGold().ToString("0"));
        SetTextButton(buyGoldButtonBig, Singleton.Float2StrInt(itemDescription.priceGold));

        productDescriptionText.text = itemDescription.TileTxt();

        SetSpriteImage(productIcon, itemDescription.FullIconFileName(), TILE_SIZE_FACTOR);

        buttonRubIsLockedTxt = IsLockButtonTxt(GetTextButton(buyRUBButton));
        buttonGoldIsLockedTxt = IsLockButtonTxt(GetTextButton(buyGoldButton));

        // Must follow the two cached lock flags, because InitViewByState ends in LockTile, which
        // reads them.
        InitViewByState();
    }

    public void LockTile(bool _lock, bool _updateLocIconState = true)
    {
        UIManager.SetButtonInteractable(buyRUBButton, ! _lock && ! buttonRubIsLockedTxt);
        UIManager.SetButtonInteractable(buyGoldButton, ! _lock && ! buttonGoldIsLockedTxt);
        // The big gold button shares the small gold button's lock flag rather than one taken from
        // its own text.
        UIManager.SetButtonInteractable(buyGoldButtonBig, ! _lock && ! buttonGoldIsLockedTxt);

        if (_updateLocIconState)
        {
            lockIcon.gameObject.SetActive(_lock);
        }
    }

    public void ShowReserchInfo()
    {
        itemDescription.ShowInfo();
    }

    protected override void Start()
    {
        base.Start();

        itemDescription.AddShopTileButtonListeners(buyRUBButton, this, Singleton.Currency.RUB);
        // Registered after the shop listeners, so each click also redraws the tile from the
        // research state.
        buyRUBButton.onClick.AddListener(() =>
        {
            InitViewByState();
        });

        itemDescription.AddShopTileButtonListeners(buyGoldButton, this, Singleton.Currency.Gold);
        buyGoldButton.onClick.AddListener(() =>
        {
            InitViewByState();
        });

        itemDescription.AddShopTileButtonListeners(buyGoldButtonBig, this, Singleton.Currency.Gold);
        buyGoldButtonBig.onClick.AddListener(() =>
        {
            InitViewByState();
        });
    }

    protected override void Update()
    {
        base.Update();

        if (progressBackGround.gameObject.activeSelf)
        {
            // Fill is the done fraction; for example 30 of 120 time units gives 0.25.
            progressFull.fillAmount = ResearchState.ProcessedTime / ResearchState.TotalTime;
            progressText.text = UIManager.Int2TimeStrWithNoDays( ResearchState.GetProcessedTime4WindowTile() );
        }


        if (progressBigBackGround.gameObject.activeSelf)
        {
            progressBigFull.fillAmount = ResearchState.ProcessedTime / ResearchState.TotalTime;
            progressBigText.text = UIManager.Int2TimeStrWithNoDays(ResearchState.GetProcessedTime4WindowTile());
        }

        // The price is re-read every frame here, and the SetTextButton override re-applies
        // interactability from the new text.
        if (! ResearchDescription.isTmp && this.ResearchState.CurrentStatus == global::ResearchState.Status.Started)
        {
            SetTextButton(buyGoldButton, Singleton.Int2Str(itemDescription.PriceGold()));
        }

        // false keeps the lock icon as InitViewByState left it and updates only the buttons.
        LockTile(!itemDescription.IsAvailable(), false);
    }
}
