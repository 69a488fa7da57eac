/*
 * Declares data for placing HUD elements on notched screens: RectTransform references to the
 * money, button and info panels, pixel offsets of 50 left, 53 right and 30 on the home side, and
 * fields for device orientation, offset side and an iPhone X flag. The class declares no methods.
 */
using UnityEngine;

public class IPhoneXController : MonoBehaviour
{
    public const float LEFT_OFFSET = 50;
    public const float RIGHT_OFFSET = 53;
    public const float HOME_SIDE_OFFSET = 30;

    public RectTransform maneyPanelRT;
    public RectTransform settingButtonRT;
    public RectTransform giftButtonRT;
    public RectTransform specOfferButtonRT;
    public RectTransform expInfoPanelRT;
    public RectTransform workshopInfoPanelRT;
    public RectTransform machinesInfoPanelRT;
    public RectTransform emplsInfoPanelRT;
    public RectTransform playersTargetsButtonRT;
    public RectTransform storeButtonRT;
    public RectTransform researchButtonRT;
    public RectTransform emplsButtonRT;
    public RectTransform shopButtonRT;
    public RectTransform orderListButtonRT;

    protected DeviceOrientation currentOrientation;

    public enum Offset {
        None,
        Right,
        Left
    }

    /// <summary>
    /// Which side the offset applies to; starts as None, the enum's first member.
    /// </summary>
    protected Offset currentOffset;

    protected bool isIPhoneX = false;
}
