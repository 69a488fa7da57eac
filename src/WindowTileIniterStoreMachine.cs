/*
 * Tile for one warehouse cell. It shows the stored machine's icon with sell and to-workshop
 * buttons, or hides all three for a blank cell. Init swaps itemDescription for the cell's current
 * item, so calling Init again after a sale or move redraws the cell from the updated state. Start
 * wires the two buttons once.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowTileIniterStoreMachine : WindowTileIniter
{
    public Button sellButton;
    public Button toWorkshopButton;
    public Image productIcon;
    public Text productDescriptionText;

    public const float TILE_SIZE_FACTOR = 1.5f;

    public override void Init()
    {
        base.Init();

        MachineStoreCellState machineStoreCellState = (MachineStoreCellState)sceneObjectState;

        // Replaces the base description with whatever the cell holds now, so text and icon follow
        // the cell and not the tile's original item.
        this.itemDescription = machineStoreCellState.GetItemDescription();

        // The description text is set even for a blank cell.
        productDescriptionText.text = itemDescription.TileTxt();

        productIcon.gameObject.SetActive(! machineStoreCellState.IsBlank());
        sellButton.gameObject.SetActive(!machineStoreCellState.IsBlank());
        toWorkshopButton.gameObject.SetActive(!machineStoreCellState.IsBlank());

        if (! machineStoreCellState.IsBlank())
        {
            SetSpriteImage(productIcon, itemDescription.FullIconFileName(), TILE_SIZE_FACTOR);
        }
    }

    protected override void Start()
    {
        base.Start();

        // This captured state only feeds the price shown in the dialog. The actions themselves
        // cast sceneObjectState again when they run.
        MachineStoreCellState storeCellState = (MachineStoreCellState)sceneObjectState;

        sellButton.onClick.AddListener(() =>
        {
            // The message is built from a translated format with the sell price and the RUB
            // currency name. The lambda passed last sells the machine and redraws the cell.
            InfoActionDialogController.Instance().ShowDialog(
                  string.Format(LangManager.Translate("LBLY0589"), storeCellState.machineState.CalcSellPrice(), Singleton.Currency.RUB.ToDescription()),
                  LangManager.Translate("LBLY0307"),
                  LangManager.Translate("LBLY0308"),
                  () =>
                  {
                      Singleton.Instance.machineManager.SellMachineFromStore(
                            (MachineStoreCellState)sceneObjectState
                          );
                      Init();
                  }
            );
        });

        toWorkshopButton.onClick.AddListener(() =>
        {
            // The parent window is closed before the machine is moved, and then the cell is
            // redrawn.
            CloseParentWindow();

            Singleton.Instance.machineManager.SetMachine2WorkshopFromStore(
                (MachineStoreCellState)sceneObjectState
               );
            Init();
        });
    }
}
