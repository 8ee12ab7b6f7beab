using UnityEngine;

/// <summary>
/// Moves the game camera during and after a shot: it follows the flying unit, zooms out while the
/// unit is above the view, brings the camera back when the turn ends and decides what comes next.
/// </summary>
public class GameCameraController : MonoBehaviour
{
	// The scroll range and maximum size that SceneMove and SceneScale use.
	const float MIN_POSITION = -0.5f;
	const float MAX_POSITION = 6.5f;
	const float MAX_SCALE = 2f;
	// Seconds the camera takes to come back to where the shot started.
	const float BACK_TIME = 1.0f;

	Camera gameCamera;
	Vector3 startPosition;
	float startScale;

	Vector3 beginPosition;
	float currentScale;
	float backSpeed;

	void Start()
	{
		gameCamera = GetComponent<Camera>();
		startPosition = transform.position;
		startScale = gameCamera.orthographicSize;
	}

	public void SetCurrentScale(float scale)
	{
		currentScale = scale;
	}

	public void SetBeginPosition()
	{
		beginPosition = transform.position;
	}

	/// <summary>
	/// Called every physics step of a flight with the camera's x less the unit's x and the unit's
	/// local y.
	/// </summary>
	public void Move(float offsetX, float unitY)
	{
		var pos = transform.position;
		float x = Mathf.Clamp(pos.x - offsetX, MIN_POSITION, MAX_POSITION);
		// The view's top is y + size with y = -3 + (size - 1), so a unit above it needs a size of
		// (unitY + 4) / 2.
		if (unitY > pos.y + gameCamera.orthographicSize)
		{
			currentScale = Mathf.Min((unitY + 4.0f) / 2.0f, MAX_SCALE);
		}
		gameCamera.orthographicSize = currentScale;
		transform.position = new Vector3(x, -3 + (currentScale - 1.0f), pos.z);
	}

	void Update()
	{
		if (GameController.currentState != GameController.GameState.eCameraBack)
		{
			backSpeed = 0;
			return;
		}

		var pos = transform.position;
		if (backSpeed == 0)
		{
			backSpeed = Mathf.Max(Mathf.Abs(pos.x - beginPosition.x) / BACK_TIME, 0.01f);
		}
		transform.position = new Vector3(Mathf.MoveTowards(pos.x, beginPosition.x, backSpeed * Time.deltaTime), pos.y, pos.z);
		if (transform.position.x != beginPosition.x)
			return;

		// Back in place: the level is cleared once no enemy is left, else the next unit comes.
		if (GameObject.Find("Slingshot").GetComponent<SlingshotController>().IsEndLevel() == 1)
		{
			GameController.nextState = GameController.GameState.eClearLevel;
		}
		else
		{
			GameController.currentState = GameController.GameState.eMoveToSlingshot;
		}
	}

	/// <summary>
	/// Puts the camera back to its place and size at level start, and the scene's scale and the
	/// background's scroll with it.
	/// </summary>
	public void Clear()
	{
		transform.position = startPosition;
		gameCamera.orthographicSize = startScale;
		GameObject.Find("Game").GetComponent<SceneScale>().SetScale(startScale);
		var sceneMove = GameObject.FindGameObjectWithTag("Background").GetComponent<SceneMove>();
		sceneMove.SetCurrentScale(startScale);
		sceneMove.Clear();
	}
}
