/*
 * Pans the main camera by mouse drag. On press it records the world point under the cursor and the
 * camera position. While the button is held, it places the camera at its start position offset by
 * how far the cursor has moved in press-time world coordinates, so the grabbed point stays under
 * the cursor. No border check is applied.
 */
using UnityEngine;

public class CamControllerMouse : MonoBehaviour {

    public const float SLIDE_SPEED = 1.0f;

    public Vector3 mousePos;
    public Vector3 inmousePos;
    public Vector3 startPos;
    public Vector3 newPos;

    public float newX;
    public float newY;

	void Start () {
        newPos = Camera.main.transform.position;
	}
	
    void Update() {
        if (Singleton.Instance.camIsMoveble) {
            // Subtracting the camera's offset since the press turns the current cursor point into
            // press-time world coordinates, which keeps the drag from feeding back on itself.
            mousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition) - (Camera.main.transform.position - startPos);
            if (Input.GetMouseButtonDown (0)) {
                newX = 0;
                newY = 0;
                inmousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
                startPos = Camera.main.transform.position;
                mousePos = inmousePos;
            }
            if (Input.GetMouseButtonUp (0)) {
                inmousePos = new Vector3 (0, 0, 0);
                newX = 0;
                newY = 0;
                startPos = Camera.main.transform.position;
            }

            if (Input.GetMouseButton (0)) {
                newX = (inmousePos.x - mousePos.x) * SLIDE_SPEED;
                newY = (inmousePos.y - mousePos.y) * SLIDE_SPEED;
                newPos.x = startPos.x + newX;
                newPos.y = startPos.y + newY;
                Camera.main.transform.position = newPos;
            }
        }
    }
}
