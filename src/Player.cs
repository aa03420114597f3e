/*
 * Drives a player character from mouse or touch input. Pressing records the offset between the
 * pointer and the player, and dragging slides the player sideways at that same offset. A press
 * while grounded also launches a jump whose sideways speed grows with the offset. Sprite frame
 * sets are loaded per skin id from Resources and handed to the AnimaController. Ball collisions
 * push the ball back, count touches and show the count on a UI text placed by UIFollow; a fourth
 * touch before the ball reaches x < 0 ends control and reports a loss.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour {
	/// <summary>
	/// Static handle, set in Awake to the last instance to awaken.
	/// </summary>
	public static Player share;

	private AnimaController animator;
	private EasyJoystick myJoystick;

	public string id = "01";
	public Sprite[] anima_idle;
	public Sprite[] anima_forward;
	public Sprite[] anima_backward;
	public Sprite[] anima_jump;

	public float walkSpeed;	
	public float jumpSpeed;

	public bool isJump;
	public bool isGroud;

	public bool canControl;

	public bool isPress = false;

	public bool isLeftBtnPress;
	public bool isRightBtnPress;

	public bool isJumpBtnPress;

	public float curForces = 0;
	public int hitCount = 0;

	public Text _tips_pre;
	private Text _tips;

	private Vector3 mOffset = new Vector3 ();

	private Transform thisT;
	private Transform cameraT;

	void Awake() {
		share = this;
	}

	void Start () {
		SetSkin (id);

		thisT = transform;
		cameraT = Camera.main.transform;

		animator = GetComponent<AnimaController> ();
		_tips = Instantiate (_tips_pre);
		_tips.text = string.Empty;
		_tips.transform.SetParent (GameObject.Find ("Canvas/UI").transform);
		GetComponent<UIFollow> ().recTransform = _tips.rectTransform;
		GetComponent<UIFollow> ().target = transform.Find ("uiFollowPos");

		// Input is only enabled when the player spawns during PAUSE, the state before a match.
		if (GameManager.share.gameState == GameManager.GameState.PAUSE) {
			canControl = true;
		} else {
			canControl = false;
		}
	}

	void Update () {
		if (canControl == false) {
			animator.Play (anima_idle, 10);
			return;
		}

		OnJoystickController ();


		// The ball reaching x < 0 clears the touch count, so the loss limit applies only to
		// touches made before it next gets there.
		if (Ball.share.transform.position.x < 0) {
			hitCount = 0;
		}

		// Keeps x between world 1 and 4.8 units right of the camera and forces z to 0; with the
		// camera at x 3, anything past 7.8 snaps back to 7.8.
		if (thisT.position.x > cameraT.position.x + 4.8f) {
			thisT.localPosition = new Vector3(cameraT.position.x + 4.8f,thisT.position.y,0);
		}else if (thisT.position.x < 1f) {
			thisT.localPosition = new Vector3(1f,thisT.position.y,0);
		}
	}

	public void SetSkin(string id) {
		
		anima_forward = Resources.LoadAll<Sprite>("Human/0"+id+"/walk");
		anima_idle = Resources.LoadAll<Sprite>("Human/0"+id+"/idle");
		anima_jump = Resources.LoadAll<Sprite>("Human/0"+id+"/jump");

		// Backward frames are the walk frames in reverse order, so walk with 8 frames gives
		// backward[0] = walk[7] through backward[7] = walk[0]. The array is reallocated whenever
		// its length differs, so no stale frames stay from an earlier skin.
		if (anima_backward == null || anima_backward.Length != anima_forward.Length) {
			anima_backward = new Sprite[anima_forward.Length];
		}
		for (int i = 0; i < anima_forward.Length; i++) {
			anima_backward [i] = anima_forward [anima_forward.Length - 1 - i];
		}
	}

	/// <summary>
	/// Loads frames the same way as SetSkin but takes the id from the team info, then copies its
	/// walk and jump speeds.
	/// </summary>
	public void SetInfo(TeamInfo info) {
		string id = info.teamid;

		anima_forward = Resources.LoadAll<Sprite>("Human/0"+id+"/walk");
		anima_idle = Resources.LoadAll<Sprite>("Human/0"+id+"/idle");
		anima_jump = Resources.LoadAll<Sprite>("Human/0"+id+"/jump");

		if (anima_backward == null || anima_backward.Length != anima_forward.Length) {
			anima_backward = new Sprite[anima_forward.Length];
		}
		for (int i = 0; i < anima_forward.Length; i++) {
			anima_backward [i] = anima_forward [anima_forward.Length - 1 - i];
		}

		walkSpeed = info.WalkSpeed;
		jumpSpeed = info.jumpSpeed;
	}


	private void OnJoystickController() {
		if(Input.GetMouseButtonDown(0))
		{
			isPress = true;
			Vector3 targetPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Stored once per press; while dragging, the player is placed at pointer minus this
			// offset, so it keeps its distance from the pointer instead of snapping under it.
			mOffset = targetPos - thisT.position;

		}
		if(Input.GetMouseButtonUp(0))
		{
			isPress = false;
		}
		if (isPress && Input.GetMouseButton(0))  
		{
			float s = Input.GetAxis ("Mouse X");
			Vector3 targetPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector3 p = targetPos - mOffset;

			thisT.position = new Vector3(p.x,thisT.position.y,0);

			// The sign of this frame's mouse X movement picks the frames: rightward plays the
			// reversed walk, leftward the walk, none idle.
			if (s > 0) {
				animator.Play (anima_backward, 10);
			}else if (s < 0) {
				animator.Play (anima_forward, 10);
			}else {
				animator.Play (anima_idle, 10);
			}

		}else {
			animator.Play (anima_idle, 10);
		}
			
		if (isGroud) {
			// A jump starts only on the press frame while grounded, and its sideways speed follows
			// the stored offset: offset 2 gives 3, offset -2 gives -3, and offset 0 gives -2.
			if (Input.GetMouseButtonDown (0)) {
				
					Vector3 velocity = GetComponent<Rigidbody> ().velocity;
					float xVal = 0;
					
					if (mOffset.x > 0) {
						xVal = (mOffset.x * 0.5f + 2f);
					} else {
						xVal = (mOffset.x * 0.5f - 2f);
					}
					GetComponent<Rigidbody> ().velocity = new Vector3 (xVal, jumpSpeed, velocity.z);
			}
		} else {
			animator.Play (anima_jump, 10);
		}
	}

	/// <summary>
	/// 左移
	/// </summary>
	public void LeftBtnPressClick() {
		isLeftBtnPress = true;
	}

	/// <summary>
	/// 右移
	/// </summary>
	public void RightBtnPressClick() {
		isRightBtnPress = true;
	}

	/// <summary>
	/// 跳
	/// </summary>
	public void JumpBtnPressClick() {
		// Sets the sideways speed to walkSpeed rather than deriving it from the offset, and acts
		// only if the mouse went down this same frame.
		if (isGroud && Input.GetMouseButtonDown(0)) {
			Vector3 velocity = GetComponent<Rigidbody>().velocity;
			GetComponent<Rigidbody> ().velocity = new Vector3 (walkSpeed, jumpSpeed, velocity.z);
		}
	}


	void OnCollisionEnter(Collision col) {
		if (col.collider.tag == Tags.Ground) {
			isGroud = true;
		}
		else if (col.collider.tag == Tags.Ball) {
			// The horizontal gap sets the push: a gap of 1.5 gives 150, while any gap up to 1
			// gives a random 100 to 200; the sign is flipped before Fly.
			float force = Mathf.Abs(col.transform.position.x - transform.position.x);
			if (force <= 1f) {
				curForces = Random.Range(1f,2f) * 100;
			} else {
				curForces = force * 100;
			}


			Ball.share.Fly (-curForces);

			hitCount++;
			ShowTips (hitCount);
			// On the fourth touch, input stops, the ball stops colliding with humans and the game
			// is marked lost.
			if (hitCount > 3) {
				canControl = false;
				Ball.share.SetIgnoreLayerCollisionWithHuman (true);
				GameManager.share.SetGameLose ();
			}
		}
	}

	void OnCollisionExit(Collision col) {
		if (col.collider.tag == Tags.Ground) {
			isGroud = false;
		}
	}

	public void Reset() {
		// Restores input and clears the touch count; the tip text is left as it is.
		canControl = true;
		hitCount = 0;
	}

	void ShowTips(int i) {
		_tips.text = i + string.Empty;
		_tips.fontSize = 60;
		// Counts 1, 2 and 3 show in white, yellow and red at size 60; any other count shows "Full"
		// at size 30.
		if (i == 1) {
			_tips.color = Color.white;
		} else if (i == 2) {
			_tips.color = Color.yellow;
		} else if (i == 3) {
			_tips.color = Color.red;
		} else {
			_tips.text = "Full";
			_tips.fontSize = 30;
		}

		// Each touch cancels the hide still pending and schedules its own after 0.5 seconds.
		this.CancelInvoke ("HideTips");
		this.Invoke ("HideTips",0.5f);
	}

	void HideTips() {
		_tips.text = string.Empty;
	}
}
