/*
 * Scrolls the game camera sideways and shifts parallax layers with it. The scroll position is kept
 * between limits that narrow when zoomed in and widen when zoomed out.
 */
using UnityEngine;

public class SceneMove : MonoBehaviour
{
	public GameObject groundLayer;
	public GameObject grassLayer;
	public GameObject treeLayer;
	public GameObject skyLayer;
	
	public float groundLayerSpeed;
	public float grassLayerSpeed;
	public float treeLayerSpeed;
	public float skyLayerSpeed;
	
	GameObject gameCamera;
	float pointInPixels;
	float cameraWidth;
	void Start () 
	{
		gameCamera = GameObject.Find("GameCamera");
		
		currentPosition = 0;
		
		// cameraWidth is twice the world x of the screen's right edge, and pointInPixels converts
		// one screen pixel into world units.
		cameraWidth = Mathf.Abs(Camera.mainCamera.ScreenToWorldPoint(new Vector3(Camera.mainCamera.pixelWidth, 0, 0)).x * 2);
		pointInPixels = cameraWidth / Camera.mainCamera.pixelWidth;
		currentScale = 1.0f;
	}
	
	float currentPosition;
	float currentScale;
	float MIN_POSITION = -0.5f;
	float MAX_POSITION = 6.5f;
	/// <summary>
	/// currentPosition holds the scroll in world units. If a step overshoots a limit, offset is cut
	/// by the excess so the camera stops exactly at it: a step from 6.4 toward 6.7 moves only 0.1
	/// when the limit is 6.5.
	/// </summary>
	public void Move(float offset)
	{
		currentPosition -= offset * pointInPixels;
		
		if (currentPosition <= MIN_POSITION)
		{
			offset += (currentPosition - MIN_POSITION) / pointInPixels;
			currentPosition = MIN_POSITION;
		}
		else if (currentPosition >= MAX_POSITION)
		{
			offset += (currentPosition - MAX_POSITION) / pointInPixels;
			currentPosition = MAX_POSITION;
		}
		
		
		
		var pos = gameCamera.transform.position;
		gameCamera.transform.position = new Vector3(pos.x - offset * pointInPixels, pos.y, pos.z);
		
		pos = grassLayer.transform.localPosition;
		// Each layer shifts by (1 - speed) of the camera's move, so speed 0 carries it with the
		// camera and speed 1 leaves it in place.
		grassLayer.transform.localPosition = new Vector3(pos.x - offset * pointInPixels * (1 - grassLayerSpeed), pos.y, pos.z);
		
		pos = treeLayer.transform.localPosition;
		treeLayer.transform.localPosition = new Vector3(pos.x - offset * pointInPixels * (1 - treeLayerSpeed), pos.y, pos.z);
		
		pos = skyLayer.transform.localPosition;
		skyLayer.transform.localPosition = new Vector3(pos.x - offset * pointInPixels * (1 - skyLayerSpeed), pos.y, pos.z);
	}
	
	public void SetCurrentScale(float scale)
	{
		currentScale = scale;
		if (currentScale >= 1.0f)
		{
			// Above scale 1 both limits move inward by a share of cameraWidth, and below 1 they
			// move outward. Move(0) then clamps the current position into the new range.
			MIN_POSITION = -0.5f + cameraWidth * (currentScale - 1.0f) / currentScale;
			MAX_POSITION = 6.5f - cameraWidth * (currentScale - 1.0f) / currentScale;
		}
		else if(currentScale < 1.0f)
		{
			MIN_POSITION = -0.5f - cameraWidth * (1 - currentScale);
			MAX_POSITION = 6.5f + cameraWidth * (1 - currentScale);
		}
		Move(0);
	}
	
	public void Clear()
	{
		// Layer x and position return to 0, but the camera keeps its x; Move(0) only re-applies
		// the limits.
		currentPosition = 0;
		grassLayer.transform.position = new Vector3(0,grassLayer.transform.position.y,grassLayer.transform.position.z);
		treeLayer.transform.position = new Vector3(0,treeLayer.transform.position.y,treeLayer.transform.position.z);
		skyLayer.transform.position = new Vector3(0,skyLayer.transform.position.y,skyLayer.transform.position.z);
		
		Move(0);
	}
}
