using UnityEngine;
using AssemblyCSharp;

// Класс для произведения взрыва
public class BombController : MonoBehaviour {

	// Сколько будет длиться взрыв
	private const float TIMER = 0.5f;					
	
	// На сколько взрыв будет разрастаться
	private const float MAX_SCALE = 9.0f;				
	
	// Когда было последнее обновление анимации
	private float lastUpdate;					
	private GameObject gameCamera;
	
	// Последнее обновление с вращением камеры
	private float lastCameraRotation;
	
	void Start () {
		gameCamera = GameObject.Find ("GameCamera");
		lastUpdate = 0.0f;
		lastCameraRotation = 0.05f;
	}
	
	void Update () {
		
		// Once half a second has passed the camera tilt is reset before the object is destroyed,
		// so the shake never stays on.
		if(lastUpdate > TIMER) {
			// Устанавливаем позицию камеры
			gameCamera.transform.localRotation = Quaternion.Euler(new Vector3(0, 
		                                                                 0, 
		                                                                 0));			
			Destroy(gameObject);
		} else {
			// Устанавливаем позицию камеры
			gameCamera.transform.localRotation = Quaternion.Euler(new Vector3(0, 
		                                                                 0, 
		                                                                 RandomUtils.Next(60) - 30));
			// Заново инициализируем последний поворот
			lastCameraRotation = 0;
			
			// Обновляем переменные
			lastCameraRotation += Time.deltaTime;
			lastUpdate += Time.deltaTime;
			
			// Устанавливаем текущий размер взрыва
			float currentMaxScale = MAX_SCALE * 2 * lastUpdate;
			gameObject.transform.localScale = new Vector3 (currentMaxScale, 
			                                               currentMaxScale, 
			                                               currentMaxScale);
		}
	}
}
