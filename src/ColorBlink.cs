/*
 * Makes an Image or SpriteRenderer pulse by moving chosen RGBA channels, on a 0 to 255 scale,
 * between their min and max values. The channels move in lockstep phases: a channel steps only
 * while its direction equals commonDirection. When every blinking channel has bounced off a limit,
 * the phase flips and an optional pause starts. Each frame the four values become an RRGGBBAA hex
 * string, which Singleton.ParseHexStringColor turns into the applied colour. Setting Enable resets
 * the values and colour, so each blink starts from full white.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorBlink : MonoBehaviour {

    public const int COLOR_MAX_VALUE = 255;
    public const int COLOR_MIN_VALUE = 0;

    protected bool enable = false;
    /// <summary>
    /// Reset happens before the flag changes, so both switching on and switching off leave the
    /// object white with the channels at 255 and falling.
    /// </summary>
    public bool Enable {
        get {
            return enable;
        }
        set {
            ResetCurValues ();
            ResetGameObjectColor ();
            enable = value;
        }
    }

    public bool redIsBlink = false;
    public bool greenIsBlink = false;
    public bool blueIsBlink = false;
    public bool alphaIsBlink = false;

    public int redMaxValue = COLOR_MAX_VALUE;
    public int greenMaxValue = COLOR_MAX_VALUE;
    public int blueMaxValue = COLOR_MAX_VALUE;
    public int alphaMaxValue = COLOR_MAX_VALUE;

    public int redMinValue = 0;
    public int greenMinValue = 0;
    public int blueMinValue = 0;
    public int alphaMinValue = 0;

    /// <summary>
    /// Channel units per second; 250 is about 4 units per frame at 60 fps.
    /// </summary>
    public float blinkSpeed = 250.0f;

    /// <summary>
    /// timeOutMax is the pause set when a falling phase ends (channels at min); timeOutMin is the
    /// pause set when a rising phase ends (channels at max).
    /// </summary>
    public float timeOutMin = 0.0f;
    public float timeOutMax = 0.0f;
    protected float timeOutCur = 0.0f;

    public bool updateChildren = false;

    protected int redCurValue = COLOR_MAX_VALUE;
    protected int greenCurValue = COLOR_MAX_VALUE;
    protected int blueCurValue = COLOR_MAX_VALUE;
    protected int alphaCurValue = COLOR_MAX_VALUE;

    protected int redDirection = -1;
    protected int greenDirection = -1;
    protected int blueDirection = -1;
    protected int alphaDirection = -1;

    protected int commonDirection = -1;

    /// <summary>
    /// Carries the fractional part of each frame's step, so slow speeds still advance; at 0.3 units
    /// per frame a whole step happens about every third or fourth frame.
    /// </summary>
    protected float stepRemainder = 0.0f;
    protected int curStep = 0;

    protected Image image = null;
    protected SpriteRenderer spriteRender = null;

    /// <summary>
    /// The SpriteRenderer is looked up only when there is no Image; with neither, only children can
    /// be coloured.
    /// </summary>
    protected void InitColorComponent() {
        image = gameObject.GetComponent<Image> ();
        if (!image) {
            spriteRender = gameObject.GetComponent<SpriteRenderer> ();
        }
    }

    /// <summary>
    /// With _onlyActiveted, GetComponentsInChildren covers this object and all active descendants;
    /// otherwise only direct children are set, including inactive ones.
    /// </summary>
    protected void SetGameObjectColor(Color _color, bool _onlyActiveted = true) {
        if (image) {
            image.color = _color;
        } else if (spriteRender) {
            spriteRender.color = _color;
        }

        if (updateChildren) {
            if (_onlyActiveted) {
                foreach (SpriteRenderer spr in gameObject.GetComponentsInChildren<SpriteRenderer>()) {
                    spr.color = _color;
                }
            } else {
                if (gameObject.transform.childCount > 0) {
                    for (int i = 0; i < gameObject.transform.childCount; i++) {
                        SpriteRenderer sr = gameObject.transform.GetChild (i).gameObject.GetComponent<SpriteRenderer>();
                        if (sr) {
                            sr.color = _color;
                        }
                    }
                }
            }
        }
    }

    public void ResetGameObjectColor() {
        SetGameObjectColor(Color.white, false);
    }

    protected void ResetCurValues() {
        redCurValue = COLOR_MAX_VALUE;
        greenCurValue = COLOR_MAX_VALUE;
        blueCurValue = COLOR_MAX_VALUE;
        alphaCurValue = COLOR_MAX_VALUE;

        redDirection = -1;
        greenDirection = -1;
        blueDirection = -1;
        alphaDirection = -1;

        commonDirection = -1;
    }

    /// <summary>
    /// Clamps into 0..255 and is used for both the min and max values; it does not check that min ≤
    /// max.
    /// </summary>
    protected int GetCorrectMaxColorValue(int _value) {
        int result = _value;
        if (result > COLOR_MAX_VALUE) {
            result = COLOR_MAX_VALUE;
        } else if (result < 0) {
            result = 0;
        }
        return result;
    }

    protected virtual void Start () {
        InitColorComponent ();
        ResetCurValues ();
        redMaxValue = GetCorrectMaxColorValue (redMaxValue);
        greenMaxValue = GetCorrectMaxColorValue (greenMaxValue);
        blueMaxValue = GetCorrectMaxColorValue (blueMaxValue);
        alphaMaxValue = GetCorrectMaxColorValue (alphaMaxValue);

        redMinValue = GetCorrectMaxColorValue (redMinValue);
        greenMinValue = GetCorrectMaxColorValue (greenMinValue);
        blueMinValue = GetCorrectMaxColorValue (blueMinValue);
        alphaMinValue = GetCorrectMaxColorValue (alphaMinValue);
    }

    protected int CalcNewColorValue(int _oldColorValue, int _direction) {
        int result = _oldColorValue;
        result = result + curStep * _direction;
        return result;
    }

    /// <summary>
    /// Pads to two hex digits: 10 becomes "a" and then "0a".
    /// </summary>
    protected string BuildPartColor(int _part) {
        string result = System.Convert.ToString (_part, 16);
        if (result.Length < 2) {
            result = string.Format ("0{0}", result);
        }
        return result;
    }

    /// <summary>
    /// Example: 255, 70, 70, 255 gives "ff4646ff".
    /// </summary>
    protected string BuildColor(int _red, int _green, int _blue, int _alpha) {
        return BuildPartColor (_red) + BuildPartColor (_green) + BuildPartColor (_blue) + BuildPartColor (_alpha);
    }

    /// <summary>
    /// Runs before commonDirection flips, so its sign still names the phase that just ended.
    /// </summary>
    protected void InitTimeOut() {
        if ((timeOutMax > 0) && (commonDirection < 0)) {
            timeOutCur = timeOutMax;
        }
        if ((timeOutMin > 0) && (commonDirection > 0)) {
            timeOutCur = timeOutMin;
        }
    }

    /// <summary>
    /// A channel that reaches its limit first reverses and then waits, because its direction no
    /// longer matches commonDirection. For example, InitAsAlarm takes green and blue from 255 down
    /// to 70 at 150 per second, which is about 1.2 s. Both then reverse, the phase flips to +1, and
    /// they rise together.
    /// </summary>
    protected virtual void Update () {
        if (enable) {
            stepRemainder += Time.deltaTime * blinkSpeed;
            curStep = (int)stepRemainder;
            stepRemainder -= curStep;
            if ((redIsBlink) && (redDirection == commonDirection) && (timeOutCur <= 0.0f)) {
                redCurValue = CalcNewColorValue (redCurValue, redDirection);
                if (redCurValue >= redMaxValue) {
                    redCurValue = redMaxValue;
                    redDirection = redDirection * -1;
                } else if (redCurValue <= redMinValue) {
                    redCurValue = redMinValue;
                    redDirection = redDirection * -1;
                }
            }
            if ((greenIsBlink) && (greenDirection == commonDirection) && (timeOutCur <= 0.0f)) {
                greenCurValue = CalcNewColorValue (greenCurValue, greenDirection);
                if (greenCurValue >= greenMaxValue) {
                    greenCurValue = greenMaxValue;
                    greenDirection = greenDirection * -1;
                } else if (greenCurValue <= greenMinValue) {
                    greenCurValue = greenMinValue;
                    greenDirection = greenDirection * -1;
                }
            }
            if ((blueIsBlink) && (blueDirection == commonDirection) && (timeOutCur <= 0.0f)) {
                blueCurValue = CalcNewColorValue (blueCurValue, blueDirection);
                if (blueCurValue >= blueMaxValue) {
                    blueCurValue = blueMaxValue;
                    blueDirection = blueDirection * -1;
                } else if (blueCurValue <= blueMinValue) {
                    blueCurValue = blueMinValue;
                    blueDirection = blueDirection * -1;
                }
            }
            if ((alphaIsBlink) && (alphaDirection == commonDirection) && (timeOutCur <= 0.0f)) {
                alphaCurValue = CalcNewColorValue (alphaCurValue, alphaDirection);
                if (alphaCurValue >= alphaMaxValue) {
                    alphaCurValue = alphaMaxValue;
                    alphaDirection = alphaDirection * -1;
                } else if (alphaCurValue <= alphaMinValue) {
                    alphaCurValue = alphaMinValue;
                    alphaDirection = alphaDirection * -1;
                }
            }

            // True once no blinking channel still moves in the current phase direction; this flips
            // the phase.
            if ((!redIsBlink || (redDirection != commonDirection))
                && (!greenIsBlink || (greenDirection != commonDirection))
                && (!blueIsBlink || (blueDirection != commonDirection))
                && (!alphaIsBlink || (alphaDirection != commonDirection))) {
                InitTimeOut ();
                commonDirection = commonDirection * -1;
            }

            // While this is positive, every channel is frozen because each channel check requires
            // timeOutCur ≤ 0.
            if (timeOutCur > 0.0f) {
                timeOutCur -= Time.deltaTime;
            }

            // The colour is rebuilt and applied every frame, even during a pause.
            SetGameObjectColor (Singleton.ParseHexStringColor (BuildColor (redCurValue, greenCurValue, blueCurValue, alphaCurValue)));
        }
    }

    /// <summary>
    /// Keeps red at full strength and pulses green and blue down to 70, which tints toward red. It
    /// sets fields only and does not enable blinking or clear flags set earlier.
    /// </summary>
    public void InitAsAlarm() {
        greenMinValue = 70;
        blueMinValue = 70;
        blinkSpeed = 150.0f;
        greenIsBlink = true;
        blueIsBlink = true;
    }

    /// <summary>
    /// Pulses red and green down to 70, which tints toward blue.
    /// </summary>
    public void InitAsBlue() {
        greenMinValue = 70;
        redMinValue = 70;
        blinkSpeed = 150.0f;
        greenIsBlink = true;
        redIsBlink = true;
    }

    /// <summary>
    /// Pulses red and blue down to their min values (0 unless changed), which tints toward green.
    /// </summary>
    public void InitAsGreen(float _blinkSpeed = 200.0f) {
        blinkSpeed = _blinkSpeed;
        redIsBlink = true;
        blueIsBlink = true;
    }

    /// <summary>
    /// Also toggles the MonoBehaviour itself, so Update stops running when deactivated.
    /// </summary>
    public void Activate(bool _value) {
        Enable = _value;
        this.enabled = _value;
    }

    /// <summary>
    /// Uses the object's own ColorBlink first; only when it has none and _inChild is set does it
    /// use the first one found in its children. If none is found, nothing happens.
    /// </summary>
    public static void Activate4Object(GameObject _go, bool _value, bool _inChild = true) {
        ColorBlink cb = _go.GetComponent<ColorBlink> ();
        if (cb != null) {
            cb.Activate (_value);
        } else if (_inChild) {
            cb = _go.GetComponentInChildren<ColorBlink> ();
            if (cb != null) {
                cb.Activate (_value);
            }
        }
    }


}
