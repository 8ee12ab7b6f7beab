using UnityEngine;
using AssemblyCSharp;

public class EnemyUnitController : MonoBehaviour {
	// Перечисление со всеми состояниями вражеского юнита
	private enum State {
		eHit = 0,
		eIdleA = 1,
		eIdleB = 2,
		eDelete = 3
	};
	
	private EnemyUnitController.State currentState;		// Текущее состояние
	
	public GameObject hit;					// Спрайты для управления разными анимациями
	public GameObject idleA;				// idleA - тип 1 бездействия юнита
	public GameObject idleB;				// idleB - тип 2 бездействия юнита - более живой
	public GameObject delete;				// delete - смерть юнита
	
	private const int IDLE_TIME = 10000;	// Время бездействия - спустя какое время юнит сменит анимацию бездействия
	private long lastIdle = -1;				// Последний раз, когда был сменён тип анимации бездействия
	
	// Тип юнита (с доспехами или нет)
	public int armor;
	// Спрайт шлема
	public GameObject helmet;
	// Спрайт повреждённого шлема
	public GameObject helmetDamage;
	
	// Здоровье юнита
	public float health;
	// Максимальное здоровье юнита - необходимо для эффективного изменения анимации
	private float maxHealth;
	// Текст, который будет появлять после убийства юнита
	public GameObject hitText;
	
	private ScoreController scoreController;		// Хранит информацию о сцене - позволяет прибавлять заработанные очки
	
	public AudioClip dieAudioClip;					// Звук смерти юнита
	
	private float nextShowHitText;							// Описывает частоту отображения текста при убийстве юнита
	
	void Start () {
		scoreController = GameObject.Find ("GameController").GetComponent<ScoreController>();
		
		if(armor == 1) {
			helmet.active = true;
			helmetDamage.active = false;
			// Armored units get double the inspector health, and maxHealth is read after this so
			// the thresholds scale with it.
			health *= 2;
		} else {
			helmet.active = false;
			helmetDamage.active = false;
		}
		
		maxHealth = health;
		currentState = EnemyUnitController.State.eIdleA;
		// A random offset of up to IDLE_TIME staggers the idle switch so enemies don't animate in
		// sync.
		lastIdle = TimeUtil.CurrentTimeMilliseconds() + RandomUtils.Next(IDLE_TIME);
		
		hit.active = false;
		idleB.active = false;
		delete.active = false;
		
		nextShowHitText = 1.0f;
	}
	
	// Update is called once per frame
	void Update () {
		// Проверяем время бездействия, когда оно превысило отведённое, меняем анимацию
		if(currentState == EnemyUnitController.State.eIdleA && 
		   	(lastIdle + IDLE_TIME) <= TimeUtil.CurrentTimeMilliseconds()) {

			idleA.active = false;
			idleB.active = true;
			hit.active = false;
			delete.active = false;
			
			tk2dAnimatedSprite idle = idleB.GetComponent<tk2dAnimatedSprite>();
			idle.Play();
			
			currentState = EnemyUnitController.State.eIdleB;
		} else if(currentState == EnemyUnitController.State.eIdleB) {
			tk2dAnimatedSprite idle = idleB.GetComponent<tk2dAnimatedSprite>();
			if(false == idle.isPlaying()) {
				idleA.active = true;
				idleB.active = false;
				hit.active = false;
				delete.active = false;

				currentState = EnemyUnitController.State.eIdleA;
				lastIdle = TimeUtil.CurrentTimeMilliseconds() + RandomUtils.Next(IDLE_TIME);
			}
		} else if(currentState == EnemyUnitController.State.eDelete) {
			tk2dAnimatedSprite delAnim = delete.GetComponent<tk2dAnimatedSprite>();
			
			if(false == delAnim.isPlaying()) {
				GameObject slingshot = GameObject.Find ("Slingshot");
				slingshot.GetComponent<SlingshotController>().DeleteEnemyUnits(gameObject);
				Destroy(gameObject);
			}
		}
		
		// Если юнит слетает с поля
		if(currentState != EnemyUnitController.State.eDelete &&
		   (gameObject.transform.position.x > 8 || gameObject.transform.position.x < -1)) {
			// Only once: the death animation then plays to its end and the unit is removed.
			ActivateDeleteState();
		}
		
		// Увеличение таймера показа текста при убийстве юнита
		nextShowHitText += Time.deltaTime;
	}
	
	private void OnCollisionEnter(Collision collision) {
		// Если юнит умер, то пусть он уже не обрабатывает соударения
		if(currentState == EnemyUnitController.State.eDelete) {
			return;
		}

		// Impacts before the first shot, such as units settling at level start, cause no damage.
		if(PlayerPrefs.GetString("firstShot").Equals("false")) {
			return;
		}
		
		// Вычисляем урон
		health -= collision.relativeVelocity.magnitude;

		// Необходимо изменить анимацию юнита в зависимости от его состояния
		if(armor == 0) {
			if(health <= maxHealth / 2) {
				DiactivateAnimation();
				currentState = EnemyUnitController.State.eHit;
				hit.active = true;
			}
		}
		else if(armor == 1) {
			// Смотрим, не разбит ли был шлем
			if(health <= maxHealth * 0.25f) {
				helmet.active = false;
				DiactivateAnimation();
				currentState = EnemyUnitController.State.eHit;
				hit.active = true;
			}
			// Шлем повреждён?
			else if(health <= maxHealth * 0.5f) {
				helmet.active = false;
				helmetDamage.active = true;
			}
		}
		
		// Проверяем на смерть
		if(health <= 0) {
			// Отображение текста на экране при убийстве
			GameObject textObject = Instantiate (hitText, 
			                                     new Vector3(gameObject.transform.position.x,
			                                                 gameObject.transform.position.y,
			                                                 gameObject.transform.position.z - 2),
			                                     Quaternion.identity) as GameObject;
			
			// Вычисляем кол-во полученных очков
			float currentScore = 250 * (armor + 1) * (3 - 1/gameObject.transform.localScale.x);
			
			// Устанавливаем текст, с кол-вом полученных очков
			textObject.GetComponent<HitEnemyTextController>().SetText((int)currentScore);
			scoreController.ChangeScore((int)currentScore);
			
			// Делаем переход в состояние смерти
			ActivateDeleteState();
		}
	}

	// Метод активирует состояние смерти юнита
	private void ActivateDeleteState() {
		// Управляем анимацией
		helmet.active = false;
		helmetDamage.active = false;
		currentState = EnemyUnitController.State.eDelete;
		hit.active = false;
		idleA.active = false;
		idleB.active = false;
		delete.active = true;
		tk2dAnimatedSprite delAnim = delete.GetComponent<tk2dAnimatedSprite>();
		delAnim.Play();
		
		// Воспроизводим звук
		gameObject.GetComponent<AudioSource>().clip = dieAudioClip;
		gameObject.GetComponent<AudioSource>().Play();
	}

	// Метод устанавливает видимость всех анимаций в false
	private void DiactivateAnimation() {
		hit.active = false;
		idleA.active = false;
		idleB.active = false;
		delete.active = false;
	}
}
