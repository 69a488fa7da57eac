/*
 * Base MonoBehaviour for tiles in window lists: a subclass's Init reads the assigned
 * itemDescription, and for some tiles sceneObjectState, and fills the tile's controls. Start and
 * Init both log an error when itemDescription is missing but carry on. Shared helpers set and read
 * button captions through a child named Text, load and size icons, cache shop icon sprites per
 * tile, tint the tile, and test whether its screen rectangle overlaps the screen.
 * SetWindowController supplies the owning window, which CloseParentWindow closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WindowTileIniter : MonoBehaviour {
    public const string EMPTY_COLOR = "FFFFFF00";
    public const string DEFAULT_COLOR = "FFFFFF33";
    public const string TEXT_UINAME = "Text";
    /// <summary>
    /// Serves both as the price format and as the caption that marks a price button as locked: a
    /// price of 0 formatted with it gives "0", which IsLockButtonTxt treats as locked.
    /// </summary>
    public const string DEFAULT_PRICE_STR_FORMAT = "0";

    protected WindowController windowController;

    public ItemDescription itemDescription;
    public SceneObjectState sceneObjectState;

    protected RectTransform rectTransform;

    /// <summary>
    /// Icon size from before the first rescale in SetSpriteImage; zero means nothing has been saved
    /// yet.
    /// </summary>
    protected Vector3 sizeDeltaSaved = Vector3.zero;

    Dictionary <string, Sprite> itemIconSpriteList;

    public WindowController ParentWindowController {
        get { return this.windowController; }
    }

    protected RectTransform RectTransformGO {
        // Looked up on first use and cached for later calls.
        get {
            if (!this.rectTransform) {
                rectTransform = this.gameObject.GetComponent<RectTransform>();
            }
            return this.rectTransform;
        }
    }

    public virtual void Reset() {
    }

    /// <summary>
    /// Does nothing until SetWindowController has supplied a controller.
    /// </summary>
    public void CloseParentWindow() {
        if (windowController) {
            windowController.CloseWindow ();
        }
    }

    public void SetWindowController(WindowController _windowController) {
        windowController = _windowController;
    }

    /// <summary>
    /// On a miss the sprite is loaded through itemDescription.LoadShopIconSprite and stored even
    /// when null, so each file name loads at most once per tile; itemDescription must be set before
    /// any miss.
    /// </summary>
    public Sprite GetItemIconFromList(string _spriteFileName) {
        if (itemIconSpriteList == null) {
            itemIconSpriteList = new Dictionary<string, Sprite>();
        }
        Sprite _currSprite;
        if (itemIconSpriteList.ContainsKey(_spriteFileName)) {
            _currSprite = itemIconSpriteList[_spriteFileName];
        } else {
            _currSprite = itemDescription.LoadShopIconSprite(_spriteFileName);
            itemIconSpriteList[_spriteFileName] = _currSprite;
        }

        return _currSprite;
    }

    public virtual void SetTextButton(Button _button, string _txt) {
        // The button needs a direct child named Text, because transform.Find with a plain name
        // searches only direct children.
        Text text = _button.transform.Find(TEXT_UINAME).GetComponent<Text>();
        if (text) {
            text.text = _txt;
        }
    }

    public static void SetTextButtonStc(Button _button, string _txt) {
        Text text = _button.transform.Find(TEXT_UINAME).GetComponent<Text>();
        if (text) {
            text.text = _txt;
        }
    }

    /// <summary>
    /// Returns an empty string when the Text child has no Text component.
    /// </summary>
    public static string GetTextButton(Button _button) {
        string resTxt = string.Empty;
        Text text = _button.transform.Find(TEXT_UINAME).GetComponent<Text>();
        if (text) {
            resTxt = text.text;
        }
        return resTxt;
    }

    public virtual void SetSpriteImage(Image _image, string _fullIconFileName, float _sizeFactor = 1f) {
        Sprite _sprite = ResourceManager.Instance.GetSprite(_fullIconFileName);
        SetSpriteImage(_image, _sprite, _sizeFactor);
    }

    /// <summary>
    /// When the item allows scaling, the image takes the sprite's pixel size times _sizeFactor; for
    /// example, a 64x48 sprite with factor 1.5 becomes 96x72. The first scaled call saves the
    /// previous size so that a later non-scaling item can restore it. With no itemDescription,
    /// scaling stays on.
    /// </summary>
    public virtual void SetSpriteImage(Image _image, Sprite _sprite, float _sizeFactor = 1f) {
        _image.sprite = _sprite;
        bool _needScaleIcon = true;
        if (itemDescription != null) {
            _needScaleIcon = itemDescription.ScaleIcon ();
        }
        RectTransform _rectTransform = (RectTransform)_image.transform;
        if (_needScaleIcon) {
            if (sizeDeltaSaved == Vector3.zero) {
                sizeDeltaSaved = _rectTransform.sizeDelta;
            }
            if (_sprite != null) {
                _rectTransform.sizeDelta = new Vector2(_sprite.rect.width * _sizeFactor, _sprite.rect.height * _sizeFactor);
            }
        } else {
            if (sizeDeltaSaved != Vector3.zero) {
                _rectTransform.sizeDelta = sizeDeltaSaved;
            }
        }
    }

    public void CheckItemDescription() {
        if (itemDescription == null) {
            Debug.LogError("itemDescription для ShopTileIniter не инициализирован");
        }
    }

    public virtual void Init() {
        CheckItemDescription();
    }

    public static bool IsLockButtonTxt(string _txt) {
        return _txt == DEFAULT_PRICE_STR_FORMAT;
    }

    public void SetTileColor(string _color = DEFAULT_COLOR) {
        gameObject.GetComponent<Image>().color = Singleton.ParseHexStringColor(_color);
    }

    protected virtual void Start() {
        CheckItemDescription();
    }

    protected virtual void Update() {
    }

    public virtual void ShowMainEngineerMessage(bool _visibleBuyButtons = true) {
        if (itemDescription != null) {
            itemDescription.ShowMainEngineerMessage(_visibleBuyButtons, true);
        }
    }

    public virtual void ShowMainEngineerMessageFromOrderInfo(OrderDescription _orderDescription, bool _visibleBuyButtons = true) {
        if (itemDescription != null) {
            itemDescription.ShowMainEngineerMessageFromOrderInfo(_orderDescription, _visibleBuyButtons);
        }
    }

    /// <summary>
    /// Converts the bottom-left (corner 0) and top-right (corner 2) world corners with a null
    /// camera, and returns false only when the tile lies wholly above or wholly below the screen.
    /// With a 1080-pixel-high screen, a tile whose bottom is at 1100 is off screen, while one
    /// straddling the edge counts as on screen.
    /// </summary>
    public bool InScreenV() {
        bool _res = true;
        Vector3[] corners = new Vector3[4];
        RectTransformGO.GetWorldCorners(corners);
        Vector3 minV3 = corners[0];
        Vector3 maxV3 = corners[2];
        float minYLine = RectTransformUtility.WorldToScreenPoint(null, minV3).y;
        float maxYLine = RectTransformUtility.WorldToScreenPoint(null, maxV3).y;
        if (minYLine > Screen.height || maxYLine < 0) {
            _res = false;
        }
        return _res;
    }

    /// <summary>
    /// Same test as InScreenV, but along x against Screen.width.
    /// </summary>
    public bool InScreenH() {
        bool _res = true;
        Vector3[] corners = new Vector3[4];
        RectTransformGO.GetWorldCorners(corners);
        Vector3 minV3 = corners[0];
        Vector3 maxV3 = corners[2];
        float minXLine = RectTransformUtility.WorldToScreenPoint(null, minV3).x;
        float maxXLine = RectTransformUtility.WorldToScreenPoint(null, maxV3).x;
        if (minXLine > Screen.width || maxXLine < 0) {
            _res = false;
        }
        return _res;
    }
}
