/*
 * Runs the mission-mode scene. Awake publishes this as the static instance, then starts and
 * initialises the player, input and camera singletons in that order. Update reads input and turns
 * the player while a rotation flag is set, and FixedUpdate moves and rotates the player. Public
 * methods set flags such as Touch_trig and shooting, or swap between two camera objects, for other
 * components to call.
 */
using UnityEngine;

public class MissionManager : GameManager {

	//PlayerMissionMode 클래스의 컴포넌트를 사용하기 위해서 player 변수 선언
	public PlayerMissionMode player;
    public static MissionManager instance;

	//입력을 받아오는 변수 선언
	private InputManagerMissionMode inputManager;
	//카메라 조작을 관리하는 변수 선언
	public CameraManagerMissionMode cameraManager;
	//충돌 확인용 LayerMask
	public LayerMask maskForPlayer;

	public bool dualCam;
	public bool shooting;
	public GameObject cameraJoystick;

	[HideInInspector] public EnemyMissionManager    enemyManager;

	public GameObject Cam_Top;
	public GameObject Cam_Down;

	public GameObject Cow;

	public bool Touch_trig;
	public bool LeftRot;
	public bool RightRot;
	public bool AutoAimTrig;

	//자동조준 위한 변수
	[SerializeField]
	private LayerMask cameraObstacles;
	[SerializeField]
	private LayerMask enemyObstacles;
	private int fixedUpdateCount;

	void Awake () {
        instance = this;
		Utility.instance.Init(cameraObstacles.value);

		player = PlayerMissionMode.instance;
		player.Start ();
		player.Init ();

		inputManager = InputManagerMissionMode.instance;
		inputManager.Init ();

		cameraManager = CameraManagerMissionMode.instance;
		cameraManager.Start ();
		cameraManager.Init ();

		Touch_trig = false;

		// Inverts whatever value the Inspector gave.
		dualCam=!dualCam;
		shooting = false;

		AutoAimTrig = false;
	}

	/// <summary>
	/// Whichever camera object is active now is hidden and the other shown, so one of the two stays
	/// active.
	/// </summary>
	public void ChangeCam(){
		if (Cam_Top.activeInHierarchy) {
			Cam_Down.SetActive (true);
			Cam_Top.SetActive (false);
		} 

		else {
			Cam_Top.SetActive (true);
			Cam_Down.SetActive (false);
		}
	}

	public void Touch_Start(){

		PrineRiaLog.Log ("On");
		Touch_trig = true;
	}

	public void Touch_End(){

		PrineRiaLog.Log ("Off");
		Touch_trig = false;

		// Releasing touch sets the constraints to frozen rotation alone, replacing any other
		// constraint flags.
		player.rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
	}

	void Start()
	{
		enemyManager = EnemyMissionManager.instance;
	}

	void Update()
	{
		if(!PlayerMissionMode.instance.die)
		{
			//키 입력을 받아옴.
			inputManager.GetInput();
			// LeftRot wins when both flags are set; each frame adds a 1.2 degree yaw, so the turn
			// speed follows the frame rate.
			if(LeftRot)
			{
				player.rigidbody.MoveRotation(player.rigidbody.rotation * Quaternion.Euler(new Vector3(player.transform.rotation.x ,-1.2f ,player.transform.rotation.z)));
			}
			else if(RightRot)
			{
				player.rigidbody.MoveRotation(player.rigidbody.rotation * Quaternion.Euler(new Vector3(player.transform.rotation.x ,1.2f ,player.transform.rotation.z)));
			}
		}
	}

	void FixedUpdate () {
		//player 케릭터의 이동과 회전 처리.
		player.Move();
		//player의 회전은 PlayerMissionMode클래스의 Rotate()가 담당한다.
		player.Rotate();
	
		// Player movement still runs after death; only the camera stops following.
		if(!PlayerMissionMode.instance.die)
			cameraManager.Move();

		fixedUpdateCount++;
	}

	public void ShootOn()
	{
		shooting = true;
	}

	public void ShootOff()
	{
		shooting = false;
	}

	public void DestroyObj(GameObject obj)
	{
		Destroy (obj);
	}
}
