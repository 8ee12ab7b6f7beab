using System;
using System.Collections;

using UnityEngine;
using AssemblyCSharp;

/// <summary>
/// Drives one animal through its states (slingshot, idle, fly, hit, delete, bomb); FixedUpdate runs
/// only the handler for currentAnimationType, and most handlers move the state on by assigning it.
/// </summary>
public class UnitController : MonoBehaviour {

	//Recebe o tipo da Unidade
	private const int FROG = 0;
	private const int MOSQUITO = 1;
	private const int SHRIMP = 2;
	private const int SNAKE = 3;
	private const int TURTLE = 4;
	//Variaveis variadas
	private const float CLOUD_UPDATE_TIME = 0.05F;
	/// <summary>
	/// Milliseconds between idle changes, plus a random part of up to the same.
	/// </summary>
	private const int IDLE_ANIMATION_TIME = 10000;
	/// <summary>
	/// Milliseconds after the latest collision before the unit switches from hit to delete.
	/// </summary>
	private const int COLLISION_TIME = 3000;
	private int type;
	//Recebe o tipo das Animacoes
	private AnimationType currentAnimationType;
	private enum AnimationType{
		eSlingshot, eHit, eFly, eIdleA, eIdleB, eIdleC, eIdleD, eIdleE, eDelete, eBomb
	}
	//Chama o objeto que contem as funcoes de Animacao
	public GameObject hitSprite;
	public GameObject flyAnimation;
	public GameObject idleAAnimation;
	public GameObject idleBAnimation;
	public GameObject idleCAnimation;
	public GameObject idleDAnimation;
	public GameObject idleEAnimation;
	public GameObject deleteAnimation;
	public GameObject bombAnimation;
	//Objetos da fumacia
	public GameObject Cloud0;
	public GameObject Cloud1;
	private int countCloud;
	//Variaveis do caminho da Fumaça 
	private GameObject path;
	private float lastUpdateCloud = -1;
	private long lastIdleAnimation;
	private float lastPositionY;
	private long lastCollision = -1;
	//Controla a animacao 
	private bool isCollision;
	//Varivavies  utilizadas na camera
	private GameObject gameCamera;
	private GameCameraController gameCameraController;
	//Som da animal voando
	public AudioClip flyAudioClip;
	//Som da animal morrendo
	public AudioClip dieAudioClip;
	//Som da bomba do tartaruga
	public AudioClip bombAudioClip;
	//Usado para instanciar/clonar a Mosquito
	public GameObject mosquitoPrefab;
	//Usado para instanciar/clonar da bomba
	public GameObject bombPrefab;
	//Definir o momento que usa o especial
	private bool isUseSpecialPower;

	//Define a primeira passagem da Animacao
	private bool firstPlay;

	void Start () {
		// Clones made by the mosquito power arrive with isUseSpecialPower already true, so they
		// skip the set-up below and keep isCollision true, which lets their first contact count as
		// a hit.
		isCollision = true;
		//Verifica se nao esta usando o especial no primeiro ciclo
		if(!isUseSpecialPower){
			//Inicia a camera
			gameCamera = GameObject.Find("GameCamera");
			gameCameraController = gameCamera.GetComponent<GameCameraController>();
			path = GameObject.Find ("Path");
			//Define a animacao de Idle A para a Primeira animacao
			currentAnimationType = AnimationType.eIdleA;
			DiactivateAnimation ();
			idleAAnimation.active = true;
			//Define o valor da ultima Colisao com um tempo que nao podera ser alcancado
			lastCollision = -1;
			//Define o tempo da ultima vez que foi executada a animacao Idle + um valor aleatorio entre ciclo, entre 0 e 25
			lastIdleAnimation = TimeUtil.CurrentTimeMilliseconds () + RandomUtils.Next (25);
			//Verifica se o objeto foi colocado no estilingue, tornando assim para posiciona-se em modo Slingshot
			if(tag.Equals("OnSlingShot")){
				currentAnimationType = AnimationType.eSlingshot;
			}
			//Define o quanto o objeto ira pular em uma superficie
			collider.material.bounciness = 0.5f;
			firstPlay = true;
			//Define que começara parado
			isCollision = false;
		}
	}
	//Metodo que pegar o int Type definindo assim o tipo da animal
	public void SetType(int unitType){
		type = unitType;
	}

	void FixedUpdate () {
		//Switch que vai definir qual animacao vai ser usada no update
		switch (currentAnimationType) {
		case AnimationType.eSlingshot:
			UpdateSlingshot ();
			break;
		case AnimationType.eIdleA	:
			UpdateIdleA ();
			break;
		case AnimationType.eIdleB	:
			UpdateIdleB ();
			break;
		case AnimationType.eIdleC	:
			UpdateIdleC ();
			break;
		case AnimationType.eIdleD	:
			UpdateIdleD ();
			break;
		case AnimationType.eIdleE	:
			UpdateIdleE ();
			break;
		case AnimationType.eFly		:
			UpdateFly ();
			break;
		case AnimationType.eHit		:
			UpdateHit ();
			break;
		case AnimationType.eDelete	:
			UpdateDelete ();
			break;
		case AnimationType.eBomb	:
			UpdateBomb ();
			break;
		}

		// Runs in every state; the camera follows only while the tag is "Shot".
		UpdateCameraPosition ();
	}
	//Funcao chamada quando o Objeto tem sua Tag alterada para Shot, liberando seu voo
	private void UpdateSlingshot(){
		//Verifica o Tag
		if(tag.Equals("Shot")){
			// Hands the current zoom and start position to the camera before it begins following
			// the flight.
			gameCameraController.SetCurrentScale(gameCamera.GetComponent<Camera>().orthographicSize);
			gameCameraController.SetBeginPosition ();
			currentAnimationType = AnimationType.eFly;
			DiactivateAnimation ();
			flyAnimation.active = true;
			ClearPath ();
			// Zero makes the first cloud wait one CLOUD_UPDATE_TIME interval.
			lastUpdateCloud = 0;
			//Som do Aniaml voando
			gameObject.GetComponent<AudioSource>().clip = flyAudioClip;
			gameObject.GetComponent<AudioSource>().Play();
			// Baseline for the falling check in UpdateFly.
			lastPositionY = gameObject.transform.localPosition.y;
		}
	}
	//Animacao Idle A, Funcao primaria do objeto e de dados aleatorios entre faixas de tempo e eventos aleatorios entre Idles B, C, D e E
	private void UpdateIdleA(){
		//Verifica se esta no estado eMoveToSlingshot e retorna para calar
		if (GameController.currentState == GameController.GameState.eMoveToSlingshot) {
			return;
		}
		//Esse metodo reproduz a Idle dependendo da faixa de tempo
		if (firstPlay) {
			firstPlay = false;
			idleAAnimation.GetComponent<tk2dAnimatedSprite>().PlayRandom();
			// Adds up to 10000 ms, so the next idle change comes 10 to 20 s from now.
			lastIdleAnimation = TimeUtil.CurrentTimeMilliseconds () + RandomUtils.Next (IDLE_ANIMATION_TIME);
			Debug.Log ("Play");
			return;
		}
		// Idle B to E play once; each update below switches back to idle A when its sprite stops
		// playing.
		if (lastIdleAnimation+IDLE_ANIMATION_TIME <= TimeUtil.CurrentTimeMilliseconds()) {
			//Inicia a variavel escolhe com um valor aletario entre 0 e 3
			int escolhe = new System.Random().Next(4);
			//Inicia parada do prefab IdleA
			DiactivateAnimation();
			//Switch que vai definir qual animacao entre as proximas 4 Idle será ativada com base na vairavel escolhe
			switch (escolhe) {
			case 0:
				idleBAnimation.active = true;
				tk2dAnimatedSprite anim = idleBAnimation.GetComponent<tk2dAnimatedSprite>();
				anim.Play();
				currentAnimationType = AnimationType.eIdleB;
				break;
				
			case 1:
				idleCAnimation.active = true;
				anim = idleCAnimation.GetComponent<tk2dAnimatedSprite>();
				anim.Play();
				currentAnimationType = AnimationType.eIdleC;
				break;
				
			case 2:
				idleDAnimation.active = true;
				anim = idleDAnimation.GetComponent<tk2dAnimatedSprite>();
				anim.Play();
				currentAnimationType = AnimationType.eIdleD;
				break;
				
			case 3:
				idleEAnimation.active = true;
				anim = idleEAnimation.GetComponent<tk2dAnimatedSprite>();
				anim.Play();
				currentAnimationType = AnimationType.eIdleE;
				break;
			}
			//Armazena o tempo da ultima animacao + um valor aleatorio entre 0 e 10000
			lastIdleAnimation = TimeUtil.CurrentTimeMilliseconds () + RandomUtils.Next (IDLE_ANIMATION_TIME);
		}
	}

	//Função das Animacoes Idle, mudando para a Animacao Idle A quando esta termina
	private void UpdateIdleB(){
		if(!idleBAnimation.GetComponent<tk2dAnimatedSprite>().isPlaying()){
			DiactivateAnimation();
			idleAAnimation.active = true;
			currentAnimationType = AnimationType.eIdleA;
		}
	}
	//Função das Animacoes Idle, mudando para a Animacao Idle A quando esta termina
	private void UpdateIdleC(){
		if(!idleCAnimation.GetComponent<tk2dAnimatedSprite>().isPlaying()){
			DiactivateAnimation();
			idleAAnimation.active = true;
			currentAnimationType = AnimationType.eIdleA;
		}
	}
	//Função das Animacoes Idle, mudando para a Animacao Idle A quando esta termina
	private void UpdateIdleD(){
		if(!idleDAnimation.GetComponent<tk2dAnimatedSprite>().isPlaying()){
			DiactivateAnimation();
			idleAAnimation.active = true;
			currentAnimationType = AnimationType.eIdleA;
		}
	}
	//Função das Animacoes Idle, mudando para a Animacao Idle A quando esta termina
	private void UpdateIdleE(){
		if(!idleEAnimation.GetComponent<tk2dAnimatedSprite>().isPlaying()){
			DiactivateAnimation();
			idleAAnimation.active = true;
			currentAnimationType = AnimationType.eIdleA;
		}
	}
	//Função do voo do objeto
	private void UpdateFly(){
		//Atualiza o caminho da fumaça que o personagem faz
		UpdatePath();
		//Atualiza se o especial do objeto
		UpdateSuperPower();
		//Verifica se o objeto encostou na plataforma e desativa,
		if(isCollision == false){
			// A drop in y between physics steps means the unit has passed the top of its arc.
			if(lastPositionY > gameObject.transform.localPosition.y){
				isCollision = true;
			}
		}
		//Atribui a ultima posicionamento do objeto a variavel lastPositionY
		lastPositionY = gameObject.transform.localPosition.y;
	}

	//Verificar quando o jogador clica ou pressiona a tela para ativar o especial
	private void UpdateSuperPower(){
		// Any touch, or a mouse click in the editor only, triggers the power; isUseSpecialPower
		// lets it happen once per flight.
		if (Input.touchCount >= 1 || (Application.isEditor && Input.GetMouseButtonDown(0))) {
			//Verifica se o especial nao esta ativo
			if(!isUseSpecialPower){
				Debug.Log("Special power");
				isUseSpecialPower = true;
				//Switch para definir qual especial sera usado
				switch (type) {
				case FROG:
					UsesFrogSpecialPower();
					break;
				case MOSQUITO:
					UsesMosquitoSpecialPower();
					break;
				case SNAKE:
					UsesSnakeSpecialPower();
					break;
				case TURTLE:
					UsesTurtleSpecialPower();
					break;
				}
			}
		}
	}

	//Função do Sapo (Peso) aumenta o peso, assim sendo mais forte e indo mais distante, em compensao tendo uma queda
	private void UsesFrogSpecialPower(){
		// Example: a mass of 1 becomes 8; the sprite is also scaled to double size.
		gameObject.rigidbody.mass = gameObject.rigidbody.mass * 8;
		gameObject.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
	}
	//Função do Mosquito (Pivotagem) cria no local da queda do mosquito 5 mosquitos caindo para aumentar culga de defesa do especial
	private void UsesMosquitoSpecialPower(){
		ArrayList mosquitos = new ArrayList ();
		// Each copy i gets i*0.2 added to the x and y velocity, e.g. copy 4 gets +0.8, so the five
		// spread out.
		for (int i = 0; i < 5; i++) {
			GameObject mosquito = Instantiate(mosquitoPrefab, gameObject.transform.position, Quaternion.identity) as GameObject;
			mosquito.rigidbody.useGravity = true;
			mosquito.rigidbody.mass = mosquito.rigidbody.mass / 2.0f;
			mosquito.rigidbody.velocity = new Vector3 (gameObject.rigidbody.velocity.x + (0.2f * i), gameObject.rigidbody.velocity.y + (0.2f * i), gameObject.rigidbody.velocity.z);
			mosquito.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
			mosquito.transform.parent = GameObject.Find("PhysicObjects").transform;
			mosquito.GetComponent<UnitController> ().DiactivateAnimation ();
			mosquito.GetComponent<UnitController> ().currentAnimationType = AnimationType.eFly;
			mosquito.GetComponent<UnitController> ().flyAnimation.active = true;
			// Set before the copy's Start runs, so it skips Start's set-up and cannot trigger a
			// power of its own.
			mosquito.GetComponent<UnitController> ().isUseSpecialPower = true;
			mosquito.GetComponent<UnitController> ().type = MOSQUITO;
			mosquito.GetComponent<UnitController> ().gameCamera = GameObject.Find("GameCamera");
			// Uses this unit's camera field, which Start has already filled in.
			mosquito.GetComponent<UnitController> ().gameCameraController = gameCamera.GetComponent<GameCameraController>();
			mosquito.GetComponent<UnitController> ().path = GameObject.Find ("Path");
			// Equal to the interval, so the copy's first fly update drops a cloud at once.
			mosquito.GetComponent<UnitController> ().lastUpdateCloud = CLOUD_UPDATE_TIME;
			// Only copy 2 keeps this unit's tag, so only one copy can end the level or drive the
			// camera.
			if(i != 2){
				mosquito.tag = "Untagged";
			}
			// Copies ignore collisions with earlier copies and with this unit, so they do not
			// knock each other apart when they spawn at the same spot.
			for (int j = 0; j < mosquitos.Count; j++) {
				Physics.IgnoreCollision(mosquito.GetComponent<Collider>(), ((GameObject)mosquitos[j]).GetComponent<Collider>());
			}
			Physics.IgnoreCollision(mosquito.GetComponent<Collider>(), gameObject.GetComponent<Collider>());
			mosquitos.Add(mosquito);
		}
		// The original is removed; the copies carry on in its place.
		Destroy (gameObject);
	}
	//Função da Cobra (Velocidade +) Para o objeto e aumenta a velocidade de queda
	private void UsesSnakeSpecialPower(){
		// Keeps the vertical velocity and sets only the horizontal speed to 4.3.
		gameObject.rigidbody.velocity = new Vector3 (4.3f, gameObject.rigidbody.velocity.y, gameObject.rigidbody.velocity.z);
	}
	//Função da Tarturga (Bomba) Para o objeto e cria uma bomba
	private void UsesTurtleSpecialPower(){
		Debug.Log ("Bomb");
		GameObject bomb = Instantiate(bombPrefab, gameObject.transform.position, Quaternion.identity) as GameObject;
		bomb.transform.parent = gameObject.transform.parent;
		Physics.IgnoreCollision(bomb.GetComponent<Collider>(), gameObject.GetComponent<Collider>());
		// Without gravity and with zero velocity the turtle stays where it is until UpdateBomb
		// destroys it once the bomb animation ends.
		gameObject.rigidbody.useGravity = false;
		gameObject.rigidbody.velocity = new Vector3 (0, 0, 0);
		DiactivateAnimation ();
		currentAnimationType = AnimationType.eBomb;
		bombAnimation.active = true;
		bombAnimation.GetComponent<tk2dAnimatedSprite> ().Play ();
		gameObject.audio.clip = bombAudioClip;
		gameObject.audio.Play ();
	}
	//Função de Colide, que faz o personagem mudar de posição depois de tres segundos
	private void UpdateHit(){
		// lastCollision == -1 means no contact since the last reset. After 3000 ms the unit moves
		// to delete; between 1500 and 3000 ms it only changes collision detection.
		if(lastCollision != -1 && lastCollision+COLLISION_TIME < TimeUtil.CurrentTimeMilliseconds()){
			lastCollision = -1;
			gameObject.rigidbody.velocity = new Vector3(0, 0, 0);
			currentAnimationType = AnimationType.eDelete;
			DiactivateAnimation();
			deleteAnimation.active = true;
			tk2dAnimatedSprite anim = deleteAnimation.GetComponent<tk2dAnimatedSprite>();
			anim.Play();
			//Som da animal morrendo
			gameObject.GetComponent<AudioSource>().clip = dieAudioClip;
			gameObject.GetComponent<AudioSource>().Play();
		}else if(lastCollision != -1 && lastCollision+1500 < TimeUtil.CurrentTimeMilliseconds()){
			gameObject.rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
		}
	}
	//Função do Personagem ao ser deletado apos a colisao, que se tiver uma tag de shot, termina o nivel
	private void UpdateDelete(){
		if(!deleteAnimation.GetComponent<tk2dAnimatedSprite>().isPlaying()){
			if(tag.Equals("Shot")){
				// IsEndLevel() returning 0 leads to eFaildLevel; any other value sends the camera
				// back.
				if(GameObject.Find ("Slingshot").GetComponent<SlingshotController>().IsEndLevel() == 0){
					GameController.nextState = GameController.GameState.eFaildLevel;
				}else{
					GameController.currentState = GameController.GameState.eCameraBack;
				}
			}
			// Runs before Destroy so the scene and background keep the camera size the flight
			// ended with.
			SaveScale ();
			Destroy(gameObject);
		}
	}
	//Função que grava a ultima escala da camera aberta
	private void SaveScale(){
		Camera gameCamera = GameObject.Find("GameCamera").GetComponent<Camera>();
		GameObject.Find ("Game").GetComponent<SceneScale> ().SetScale (gameCamera.orthographicSize);
		GameObject.FindGameObjectWithTag("Background").GetComponent<SceneMove>().SetCurrentScale(gameCamera.orthographicSize);
	}
	//Função que termina a função bomba, no caso da tartaruga, destroi o objeto
	private void UpdateBomb(){
		if(!bombAnimation.GetComponent<tk2dAnimatedSprite>().isPlaying()){
			if(tag.Equals("Shot")){
				if(GameObject.Find ("Slingshot").GetComponent<SlingshotController>().IsEndLevel() == 0){
					GameController.nextState = GameController.GameState.eFaildLevel;
				}else{
					GameController.currentState = GameController.GameState.eCameraBack;
				}
			}
			Destroy(gameObject);
		}
	}
	//Função que atualiza a posição da fumaça(trabalho em teste)
	private void UpdatePath(){
		if(lastUpdateCloud >= CLOUD_UPDATE_TIME){
			countCloud++;
			GameObject cloud = null;
			// Every fifth cloud (5, 10, ...) uses Cloud1 and the rest use Cloud0, placed at z
			// -0.5.
			if((countCloud%5)==0){
				cloud = Instantiate(Cloud1, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, -0.5f), Quaternion.identity) as GameObject;
				cloud.transform.parent = path.transform;
			}else{
				cloud = Instantiate(Cloud0, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, -0.5f), Quaternion.identity) as GameObject;
				cloud.transform.parent = path.transform;
			}
			lastUpdateCloud = 0;
		}
		lastUpdateCloud += Time.deltaTime;
	}
	//Função que atualiza a posição da camera sincronizada com o objeto
	private void UpdateCameraPosition(){
		if(tag.Equals("Shot")){
			// Gives the horizontal gap between camera and unit, and the unit's local y.
			gameCameraController.Move(gameCamera.transform.position.x - gameObject.transform.position.x, gameObject.transform.localPosition.y);
		}
	}
	//Função que limpa a fumaça gerada pelo objeto, apos o objeto colidir com o chao
	private void ClearPath(){
		// Destroy is deferred to the end of the frame, so looping over children while removing
		// them here does not change the list being looped over.
		foreach (Transform cloud in path.transform) {
			Destroy(cloud.gameObject);
		}
	}
	//Função para quando der load no mundo e colocar o personagem no estilingue, poder fazer a animacao do estilingue
	public void SetSlingshot(){
		currentAnimationType = AnimationType.eSlingshot;
		DiactivateAnimation ();
		idleAAnimation.active = true;
	}
	//Função que desativa as funções de animacoes
	private void DiactivateAnimation() {
		hitSprite.active = false;
		flyAnimation.active = false;
		idleAAnimation.active = false;
		idleBAnimation.active = false;
		idleCAnimation.active = false;
		idleDAnimation.active = false;
		idleEAnimation.active = false;
		deleteAnimation.active = false;
		// The only sprite checked for null; the other fields must be assigned on every prefab.
		if (bombAnimation != null) {
			bombAnimation.active = false;
		}
	}
	//Função que fica detectando a colisao
	void OnCollisionEnter(Collision collision) {
		// Only the first contact after the top of the arc counts as a hit; later contacts only
		// move the hit timer on.
		if(isCollision && currentAnimationType == AnimationType.eFly){
			DiactivateAnimation();
			hitSprite.active = true;
			currentAnimationType = AnimationType.eHit;
			gameObject.GetComponent<AudioSource>().Stop();
		}
		// Updated on every contact in every state, so repeated bouncing pushes back the delete.
		lastCollision = TimeUtil.CurrentTimeMilliseconds ();
	}
	public static void Clear() {

	}
}
