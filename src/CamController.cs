/*
 * Drives an orthographic camera from touch input: a one-finger drag pans it and a two-finger pinch
 * zooms it, and both keep the visible area inside the border rectangle. Start derives the camera
 * size, zoom limits, drag threshold and pan speed from screen width, resolution and DPI, so Update
 * depends on Start having run. Update keeps moveDelta and isCamMoving from frame to frame to hold
 * back panning until the finger has travelled far enough. The static helpers compute screen
 * ratios, the diagonal size in inches and the phone check, and these also drive the canvas match
 * for the main buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class CamController : MonoBehaviour {
    public Camera mainCam;

    /// <summary>
    /// Pixels-to-world multiplier applied before slideSpeed, screen factor and zoom factor in
    /// MoveCamDelta.
    /// </summary>
    public const float MOVE_SENSITIVITY_X = 10.0f;
    public const float MOVE_SENSITIVITY_Y = 10.0f;

    public const float ZOOM_SPEED_IOS = 0.004f;

    public float slideSpeed = 0.06f;

    public const float SLIDE_SPEED = 0.06f;
    public const float MIN_SLIDE_SPEED = 0.04f;
    public const float MAX_SLIDE_SPEED = 0.08f;

    /// <summary>
    /// At 265 DPI this gives 265 × 0.00023 ≈ 0.061, which Start then clamps into the
    /// MIN/MAX_SLIDE_SPEED range.
    /// </summary>
    public const float SLIDE_SPEED_DPI_FACTOR = 0.00023f;   // Формула для экрана с DPI =265, слайд = 0.06

    public const float CAM_MOV_SENSITIVE_FACTORE = 10.0f;

    /// <summary>
    /// Above HIGH_DPI_FOR_CAM the divisor drops from 10 to 9; at 480 DPI the drag threshold is 53.3
    /// px instead of 48.
    /// </summary>
    public const float CAM_MOV_SENSITIVE_FACTORE_HIGH_DPI = 9.0f;
    public const float HIGH_DPI_FOR_CAM = 470.0f;

    /// <summary>
    /// Finger travel added up since the current single touch began; cleared whenever the touch
    /// count is not exactly one.
    /// </summary>
    public Vector2 moveDelta = Vector2.zero;
    public bool isCamMoving = false;

    public float camMoveSensitive = 0.0f;

    public const float MAX_CAM_SIZE = 3.0f;

    public UnityEngine.UI.CanvasScaler canvasScalerMainButtons;

    public const float MIN_SCREEN_FACTOR_MATCH = 1.779f;
    public const float MAX_SCREEN_FACTOR_MATCH = 2.165f;

    public const float LONG_SCREEN_FACTOR = 1.9f;

    public const float PAD_SCREED_SIZE = 6.0f;

    /// <summary>
    /// World-space limits for the visible area: x from -10 to 12 and y from -5.5 to 6.5; only x and
    /// y are compared.
    /// </summary>
    public Vector3 leftTopBorder = new Vector3(-10.0f, 6.5f, -10.0f);
    public Vector3 leftBotBorder = new Vector3(-10.0f, -5.5f, -10.0f);
    public Vector3 rightTopBorder = new Vector3(12.0f, 6.5f, -10.0f);
    public Vector3 rightBotBorder = new Vector3(12.0f, -5.5f, -10.0f);

    /// <summary>
    /// Change in orthographic size per pixel of change in pinch distance.
    /// </summary>
    protected float orthoZoomSpeed = 0.004f;
    public float minSizeCam = 1.0f;
    /// <summary>
    /// Replaced in Start by 1.2 times the starting orthographic size; CalcZoomFactor divides by it.
    /// </summary>
    protected float maxCamSize = 2.0f;

    public const float MAX_CAM_SIZE_PHONE = 3.0f;

    /// <summary>
    /// Three-state cache for IsLongScreen, where None means the ratio has not been computed yet.
    /// </summary>
    protected static NoYesNone isLongScreen = NoYesNone.None;
    public enum NoYesNone
    {
        None,
        No,
        Yes
    };

    public void DestroyObject(GameObject _gameObject) {
        Destroy (_gameObject);
    }

    /// <summary>
    /// Equals 1 at full zoom-out and falls as the camera zooms in, so panning covers less world
    /// distance when zoomed in.
    /// </summary>
    protected float CalcZoomFactor() {
        float result = mainCam.orthographicSize / maxCamSize;
        return result;
    }

    /// <summary>
    /// Moves against the finger so the scene follows it. Example: a 20 px x delta at deltaTime
    /// 0.016 gives dX = -20 × 10 × 0.016 = -3.2; with slideSpeed 0.06 and both factors at 1 the
    /// camera moves -0.192 world units. If any screen corner then falls outside the borders, the
    /// whole step is undone, with no partial slide.
    /// </summary>
    public void MoveCamDelta(Vector2 _delta) {
        float dX = _delta.x * MOVE_SENSITIVITY_X * Time.deltaTime * -1.0f;
        float dY = _delta.y * MOVE_SENSITIVITY_Y * Time.deltaTime * -1.0f;
        Vector3 lastPos = mainCam.transform.position;
        mainCam.transform.position += new Vector3 (dX, dY, 0.0f) * slideSpeed * CamController.CalcScreenFactor() * CalcZoomFactor ();
        
        Vector3 nbLT = Camera.main.ScreenToWorldPoint (new Vector3 (0, 0, 0));
        Vector3 nbLB = Camera.main.ScreenToWorldPoint (new Vector3 (0, Camera.main.pixelHeight, 0));
        Vector3 nbRT = Camera.main.ScreenToWorldPoint (new Vector3 (Camera.main.pixelWidth, Camera.main.pixelHeight, 0));
        Vector3 nbRB = Camera.main.ScreenToWorldPoint (new Vector3 (Camera.main.pixelWidth, 0, 0));

        if ((nbLT.x < leftBotBorder.x) || (nbLT.y < leftBotBorder.y)
            || (nbLB.x < leftTopBorder.x) || (nbLB.y > leftTopBorder.y) 
            || (nbRT.x > rightTopBorder.x) || (nbRT.y > rightTopBorder.y) 
            || (nbRB.x > rightBotBorder.x) || (nbRB.y < rightBotBorder.y)) {
            mainCam.transform.position = lastPos;
        }

    }

    /// <summary>
    /// The wide-screen size adjustment must run before the zoom limits are taken, because both
    /// limits are scaled from the adjusted size.
    /// </summary>
    void Start() {
        camMoveSensitive = CamMoveSensitive ();

        mainCam = Camera.main;
        Singleton.Instance.Init ();
        // Singleton.Init runs before the reference is stored, and mainCam is assigned first
        // because GetComponent is called on it.
        Singleton.Instance.camController = mainCam.GetComponent<CamController> ();

        float cf = CamController.CalcScreenFactor ();
        // A screen wider than UIManager.DEFAULT_WIDTH gives cf < 1 and enlarges the view. Example:
        // cf 0.5 and size 2 give 2 + 2 × 0.5 × 1.2 = 3.2, which is then capped at 3.
        if (cf < 1.0f) {
            mainCam.orthographicSize = mainCam.orthographicSize + mainCam.orthographicSize * (1.0f - cf) * 1.2f;
            float maxCamSize = MAX_CAM_SIZE;
            if (CamController.IsPhone || CamController.IsIphoneX) {
                maxCamSize = MAX_CAM_SIZE_PHONE;
            }

            if (mainCam.orthographicSize > maxCamSize) {
                mainCam.orthographicSize = maxCamSize;
            }
        }

        // Pinch zoom is limited to between 0.7 and 1.2 times the starting size.
        this.maxCamSize = mainCam.orthographicSize * 1.2f;
        minSizeCam = mainCam.orthographicSize * 0.7f;
        
        ScaleMainButtons ();

        // When Unity reports DPI as 0, slideSpeed becomes 0 and is clamped up to MIN_SLIDE_SPEED.
        slideSpeed = Screen.dpi * SLIDE_SPEED_DPI_FACTOR;
        if (slideSpeed > MAX_SLIDE_SPEED) {
            slideSpeed = MAX_SLIDE_SPEED;
        } else if (slideSpeed < MIN_SLIDE_SPEED) {
            slideSpeed = MIN_SLIDE_SPEED;
        }
    }

    /// <summary>
    /// Returns the drag threshold in pixels, proportional to DPI; at 300 DPI it is 30.
    /// </summary>
    public static float CamMoveSensitive() {
        float result = 1.0f;
        if (Screen.dpi > HIGH_DPI_FOR_CAM) {
            result = Screen.dpi / CAM_MOV_SENSITIVE_FACTORE_HIGH_DPI;
        }
        else {
            result = Screen.dpi / CAM_MOV_SENSITIVE_FACTORE;
        }
        return result;
    }

    void Update() {
        if (Singleton.Instance.camIsMoveble) {
            Touch[] touches = Input.touches;
            // Until the summed travel passes the threshold on either axis, no movement is applied.
            // After that, isCamMoving lets every Moved frame pan by that frame's delta only, so
            // the travel spent reaching the threshold is never applied.
            if (touches.Length == 1) {
                Touch curTouch = touches [0];
                if (curTouch.phase == TouchPhase.Moved) {
                    Vector2 deltaPos = curTouch.deltaPosition;
                    moveDelta += deltaPos;
                    if ((isCamMoving) || (moveDelta.x < -camMoveSensitive) || (moveDelta.x > camMoveSensitive) ||
                        (moveDelta.y < -camMoveSensitive) || (moveDelta.y > camMoveSensitive)) {
                        MoveCamDelta (deltaPos);
                        isCamMoving = true;
                    }
                }
            } else {
                moveDelta = Vector2.zero;
                isCamMoving = false;
            }
        }
        // Runs every frame, even when camIsMoveble is false, so pinch zoom is never blocked by
        // that flag.
        ZoomCam ();
    }

    protected void ZoomCam() {

        if (Input.touchCount == 2) {
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);
            
            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
            
            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
                       
            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
            
            mainCam.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
            
            // Keep the orthographic size between the minimum and maximum sizes.
            mainCam.orthographicSize = Mathf.Max(mainCam.orthographicSize, minSizeCam);
            
            mainCam.orthographicSize = Mathf.Min(mainCam.orthographicSize, maxCamSize);


            // After the size change, each axis is pushed back by its overshoot: screen point (0,0)
            // is checked against the left/bottom limits and (width,height) against the right/top
            // limits. Unlike MoveCamDelta, this shifts the camera instead of undoing the change.
            Vector3 nbLT = Camera.main.ScreenToWorldPoint (new Vector3 (0, 0, 0));            
            Vector3 nbRB = Camera.main.ScreenToWorldPoint (new Vector3 (Camera.main.pixelWidth, Camera.main.pixelHeight, 0));

            if (nbLT.x < leftBotBorder.x) {
                float dx = leftBotBorder.x - nbLT.x;
                Vector3 vf = mainCam.transform.position;
                vf.x = vf.x + dx;
                mainCam.transform.position = vf;
            }
            if (nbRB.x > rightTopBorder.x) {
                float dx = rightTopBorder.x - nbRB.x;
                Vector3 vf = mainCam.transform.position;
                vf.x = vf.x + dx;
                mainCam.transform.position = vf;
            }
            if (nbLT.y < leftBotBorder.y) {
                float dx = leftBotBorder.y - nbLT.y;
                Vector3 vf = mainCam.transform.position;
                vf.y = vf.y + dx;
                mainCam.transform.position = vf;
            }
            if (nbRB.y > rightTopBorder.y) {
                float dx = rightTopBorder.y - nbRB.y;
                Vector3 vf = mainCam.transform.position;
                vf.y = vf.y + dx;
                mainCam.transform.position = vf;
            }

        }
    }

    /// <summary>
    /// Ratio of UIManager.DEFAULT_WIDTH to the actual pixel width; screens wider than the default
    /// give values below 1, and a zero width gives 1.
    /// </summary>
    public static float CalcScreenFactor() {
        float result = 1.0f;
        if (Screen.width != 0) {
            result = (float)UIManager.DEFAULT_WIDTH/Screen.width;
        }
        return result;
    }

    /// <summary>
    /// Computed on first read and then cached in the static field for the rest of the run; a
    /// 2436×1125 screen gives 2.165 &gt; 1.9, so Yes.
    /// </summary>
    public static bool IsLongScreen {
        get { 
            if (isLongScreen == NoYesNone.None) {
                isLongScreen = CamController.CalcHeightWidthFactor() > LONG_SCREEN_FACTOR ? NoYesNone.Yes : NoYesNone.No;
            }

            return isLongScreen == NoYesNone.Yes;
        }
    }

    /// <summary>
    /// Returns width divided by height; a zero width gives 1.
    /// </summary>
    public static float CalcHeightWidthFactor() {
        float result = 1.0f;
        if (Screen.width != 0) {
            result = (float)Screen.width / (float)Screen.height;
        }
        return result;
    }

    /// <summary>
    /// Diagonal size in inches from pixel size and DPI. Example: 1920×1080 at 440 DPI gives about
    /// 4.36 and 2.45 inches, so a diagonal of about 5.0. Returns -1 when DPI is unknown.
    /// </summary>
    public static float ScreenSizeInch() {
        float result = -1.0f;

        if (Screen.dpi > 0.0f)
        {
            try
            {
                float dpi = Screen.dpi;
                if (dpi != 0.0f)
                {
                    float wInch = Screen.width / dpi;
                    float hInch = Screen.height / dpi;

                    float screenInches = Mathf.Sqrt(wInch * wInch + hInch * hInch);
                    result = screenInches;
                }
            } catch
            {}
        }
        return result;
    }

    /// <summary>
    /// When DPI is unknown, ScreenSizeInch returns -1, which is below 6, so the device counts as a
    /// phone.
    /// </summary>
    public static bool IsPhone
    {
        get
        {
            return CamController.ScreenSizeInch() < PAD_SCREED_SIZE;
        }
    }

    /// <summary>
    /// Leaves the inspector's matchWidthOrHeight unchanged when GetCanvasMatch returns -1.
    /// </summary>
    public void ScaleMainButtons() {
        if (canvasScalerMainButtons) {
            float newMatch = GetCanvasMatch();
            if (newMatch >= 0.0f) {
                canvasScalerMainButtons.matchWidthOrHeight = newMatch;
            }
        }
    }

    /// <summary>
    /// 16:9 is 1.7778, just under 1.779, so only screens longer than 16:9 get 1 (match height);
    /// others get -1, which means no change.
    /// </summary>
    public static float GetCanvasMatch() {
        float result = -1.0f;
        float hwFactor = CamController.CalcHeightWidthFactor ();
        if (hwFactor > CamController.MIN_SCREEN_FACTOR_MATCH) {
            result = 1.0f;
        }
        return result;
    }

    /// <summary>
    /// Always returns false, so only IsPhone can select MAX_CAM_SIZE_PHONE in Start.
    /// </summary>
    public static bool IsIphoneX
    {
        get
        {
            return false;
        }
    }
}
