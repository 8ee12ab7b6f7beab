/*
 * Sets the pause background's x 0.01 left of the pause camera's world point at screen position
 * (rect.width, 0), keeping y and z.
 */
using UnityEngine;

public class PauseLocation : MonoBehaviour {

    public GameObject pauseBackground;
    public Camera pauseCamera;

	// Use this for initialization
	void Start () {
        Vector3 leftTop = pauseCamera.ScreenToWorldPoint(new Vector3(pauseCamera.rect.width, 0.0f, 0.0f));
        pauseBackground.transform.position = new Vector3(leftTop.x - 0.01f, pauseBackground.transform.position.y, pauseBackground.transform.position.z);
	}
}
