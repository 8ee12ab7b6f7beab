/*
 * Zooms the game camera by pinch distance. Scale clamps the value between 0.8 and 2 and writes it
 * as the orthographic size, and the camera's height follows the scale.
 */
using UnityEngine;

public class SceneScale : MonoBehaviour
{
	const float MIN_SCALE = 0.8f;
	const float MAX_SCALE = 2f;
	const float scalePerPixel = 0.0001f;
	
	float currentScale;

	GameObject gameCameraObject;
	Camera gameCamera;
	
	Vector2 pressedFirstPoint;
	Vector2 pressedSecondPoint;
	
	void Start()
	{
		gameCameraObject = GameObject.Find("GameCamera");
		gameCamera = gameCameraObject.GetComponent<Camera>();
		currentScale = 1.0f;
	}
	
	public float getCurrentScale()
	{
		return currentScale;
	}
	
	public void SetScale(float scale)
	{
		currentScale = scale;
		gameCamera.orthographicSize = currentScale;
		UpdateHorizontalPosition();
	}
	
	public void InitScale(Vector2 firstPoint, Vector2 secondPoint)
	{
		pressedFirstPoint = firstPoint;
		pressedSecondPoint = secondPoint;
	}
	
	public void Scale(Vector2 firstPoint, Vector2 secondPoint)
	{
		// Distance is measured from the InitScale pair, not from the previous call, so a held
		// pinch keeps changing the scale on every call. Example: fingers at 200 pixels after
		// starting 300 apart add 0.01 per call, which zooms out.
		float lastDistance = DistanceBetweenPoints(pressedFirstPoint, pressedSecondPoint);
		float distance = DistanceBetweenPoints(firstPoint, secondPoint);
		
		if (lastDistance > distance)
		{
			currentScale += (lastDistance - distance) * scalePerPixel;
			if (currentScale > MAX_SCALE)
				currentScale = MAX_SCALE;
			gameCamera.orthographicSize = currentScale;
		}
		else
		{
			currentScale -= (distance - lastDistance) * scalePerPixel;
			if (currentScale < MIN_SCALE)
				currentScale = MIN_SCALE;
			gameCamera.orthographicSize = currentScale;
		}
		
		UpdateHorizontalPosition();
	}
	
	public void EndScale()
	{
	}
	
	void UpdateHorizontalPosition()
	{
		var pos = gameCameraObject.transform.position;
		// y is -3 at scale 1 and rises one unit per unit of scale, so scale 2 gives -2.
		gameCameraObject.transform.position = new Vector3(pos.x, -3 + (currentScale - 1.0f), pos.z);
	}
	
	float DistanceBetweenPoints(Vector2 first, Vector2 second)
	{																					
		return Mathf.Sqrt(Mathf.Pow((first.x - second.x), 2) + Mathf.Pow((first.y - second.y), 2));
	}
	
	public void Clear()
	{
		UpdateHorizontalPosition();
	}
}
