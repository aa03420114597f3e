/*
 * Drives the opponent that plays on the x <= 0 side of the net. Each frame Update plays the sprite
 * clip for the current state. During play, and only while the ball is on that side, it then walks
 * toward the ball or jumps at it. Collision callbacks clear the jump flag on landing and, on ball
 * contact, count touches and launch the ball through Ball.share.Fly. Speeds come either from the
 * levels table via SetLevle or from SetAIInfo, scaled by game mode and GameManager.winCount.
 */
using UnityEngine;
using UnityEngine.UI;

public class AI : MonoBehaviour {

    /// <summary>
    /// Set in Awake so other scripts can reach the AI; the last instance to wake replaces any
    /// earlier one.
    /// </summary>
    public static AI share;

    #region Fly

    public string id = "02";

    public float waklSpeed;
    public float jumpSpeed;

    /// <summary>
    /// Recomputed in Update only while grounded; LookAtBallWalk reads offsetPosX to pick its
    /// direction.
    /// </summary>
    private float offsetPosX;
    private float offsetPosY;

    #endregion

    #region Animation

    public Sprite[] anima_idle;
    public Sprite[] anima_forward;
    public Sprite[] anima_backWard;
    public Sprite[] anima_jump;

    private AnimaController animator;
    #endregion

    public enum AIState
    {
        IDLE=0,
        WALK,
        BACK,
        JUMP
    }

    private Transform thisT;
    private Transform cameraT;
    private Transform ballT;

    public bool isJump;
    private bool isGround;

    /// <summary>
    /// Ball touches since the ball was last at positive x, where Update resets it to 0; at 3 the AI
    /// stops launching the ball.
    /// </summary>
    public int hitCount;

    public AIState state;

    #region Members

    public int level = 1;
    /// <summary>
    /// Horizontal gap inside which the AI stops walking and considers jumping; SetAIInfo overwrites
    /// it per game mode.
    /// </summary>
    public float dis_ball_min = 0.5f;

    /// <summary>
    /// Indexed by level - 1 in SetLevle; each entry is walk speed then jump speed.
    /// </summary>
    private AILevel[] levels = new AILevel[]{
        new AILevel(3.0f,5f),
        new AILevel(3.2f,5f),
        new AILevel(3.5f,6f),
        new AILevel(3.7f,6f),
        new AILevel(3.9f,6f),
        new AILevel(4.1f,6f),
        new AILevel(4.3f,6f),
        new AILevel(4.4f,6f),
        new AILevel(4.6f,6f),
        new AILevel(4.8f,6f),
        new AILevel(5f,6f),
        new AILevel(5.2f,6f),
        new AILevel(5.5f,6f),
    };

    private Text _tips;
    public Text _tips_pre;

    #endregion

    private void Awake() {
        share = this;
    }

    /// <summary>
    /// Relies on Ball.share already being set, which Ball.Awake does before any Start runs. The
    /// touch-count label is cloned from _tips_pre, parented under Canvas/UI and handed to UIFollow,
    /// which tracks the uiFollowPos child.
    /// </summary>
    void Start() {

        thisT = transform;
        cameraT = Camera.main.transform;
        ballT = Ball.share.transform;

        _rigidbody = GetComponent<Rigidbody>();

        SetSkin(id);
        animator = GetComponent<AnimaController>();

        // 移动界面上的hit
        _tips = Instantiate(_tips_pre);
        _tips.text = string.Empty;
        _tips.transform.SetParent(GameObject.Find("Canvas/UI").transform);
        GetComponent<UIFollow>().recTransform = _tips.rectTransform;
        GetComponent<UIFollow>().target = transform.Find("uiFollowPos");

    }
	
	void Update() {

        // Uses the state left by the previous frame; a state chosen further down shows on the next
        // call.
        switch (state)
        {
            case AIState.IDLE:
                animator.Play(anima_idle, 10);
                break;
            case AIState.WALK:
                animator.Play(anima_forward, 10);
                break;
            case AIState.BACK:
                animator.Play(anima_backWard, 10);
                break;
            case AIState.JUMP:
                animator.Play(anima_jump, 10);
                break;
            default:
                break;
        }

        if (GameManager.share.gameState == GameManager.GameState.GAME)
        {
            // The net sits at x = 0. Once the ball is on the other side the AI idles and its touch
            // count is cleared.
            if (ballT.transform.position.x <= 0)
            {
                if (isGround)
                {
                    // offsetPosX is positive when the AI is right of the ball; offsetPosY is the
                    // ball's height above the AI plus 1.
                    offsetPosX = thisT.position.x - ballT.position.x;
                    offsetPosY = ballT.position.y - thisT.position.y + 1;

                    float x = Mathf.Abs(offsetPosX);
                    if (x > dis_ball_min)
                    {
                        LookAtBallWalk();
                    }
                    else
                    {
                        // Jumps only when the height is above 2 and at most jumpSpeed - 3, e.g.
                        // (2, 3] when jumpSpeed is 6, and the AI is at or left of the ball.
                        // Outside that window nothing changes this frame.
                        if (offsetPosY > 2 && offsetPosY <= jumpSpeed - 3)
                        {
                            if (offsetPosX <= 0)
                                JumpAndHitBall();
                            else
                            {
                               LookAtBallWalk();
                            }
                        }
                    }
                }
                else
                {
                    // Airborne, so only the jump clip plays and no steering happens.
                    state = AIState.JUMP;
                }
            }
            else
            {
                hitCount = 0;
                state=AIState.IDLE;
            }
        }
        else
        {
            state = AIState.IDLE;
        }

        // Keeps the AI between 4.8 units left of the camera and the net at x = 0.
        if(thisT.position.x<cameraT.position.x-4.8f)
        {
            thisT.localPosition = new Vector3(cameraT.position.x - 4.8f,thisT.position.y,0);
        }
        if (thisT.position.x >0)
        {
            thisT.localPosition = new Vector3(0, thisT.position.y, 0);
        }
    }

    /// <summary>
    /// 皮肤
    /// </summary>
    /// <param name="id"></param>
    public void SetSkin(string id)
    {
        // Loads the skin's folders from Resources; with id "02" the idle folder is Human/002/idle.
        anima_idle = Resources.LoadAll<Sprite>("Human/0"+id+"/idle");
        anima_forward = Resources.LoadAll<Sprite>("Human/0" + id + "/walk");
        anima_jump = Resources.LoadAll<Sprite>("Human/0" + id + "/jump");

        // The backward clip is the walk clip reversed. It is filled in place, so anima_backWard
        // is first sized to as many slots as anima_forward.
        if (anima_backWard == null || anima_backWard.Length != anima_forward.Length)
        {
            anima_backWard = new Sprite[anima_forward.Length];
        }
        for (int i = 0; i < anima_forward.Length; i++)
        {
            anima_backWard[i] = anima_forward[anima_forward.Length - 1 - i];
        }
    }

    #region Fly

    /// <summary>
    /// Moves at 60% of waklSpeed toward the ball and keeps the vertical and depth velocity, so
    /// gravity and jumps are untouched. A negative offsetPosX means the ball is to the right, so
    /// the AI moves +x in the BACK state, which plays the reversed walk clip.
    /// </summary>
    private void LookAtBallWalk()
    {
        Vector3 velo=_rigidbody.velocity;

        if(offsetPosX<0)
        {
            _rigidbody.velocity = new Vector3(waklSpeed*0.6f,velo.y,velo.z);
            state = AIState.BACK;
        }
        else
        {
            _rigidbody.velocity = new Vector3(-waklSpeed * 0.6f, velo.y, velo.z);
            state = AIState.WALK;
        }
    }

    private Rigidbody _rigidbody;
    private Vector3 mOffset;

    /// <summary>
    /// isJump blocks a second launch until a ground collision clears it. Horizontal speed scales
    /// with the gap to the ball: a ball 0.4 to the right with waklSpeed 3 gives 0.4 * 3 * 0.7 =
    /// 0.84. With three touches already taken, it calls SetGameWin instead of jumping.
    /// </summary>
    private void JumpAndHitBall()
    {
        if (!isJump)
        {
            state = AIState.JUMP;
            mOffset = ballT.position - thisT.position;

            if (hitCount < 3)
            {
                _rigidbody.velocity = new Vector3(mOffset.x * waklSpeed *0.7f,jumpSpeed,0);
                isJump = true;
            }
            else
            {
                GameManager.share.SetGameWin();
            }
        }
    }

    #endregion

    #region Setting level

    /// <summary>
    /// level is 1-based: level 1 reads levels[0], and any level above 13 uses the last entry.
    /// </summary>
    public void SetLevle(int level)
    {
        this.level = level;
        if (level <= levels.Length)
        {
            waklSpeed = levels[level - 1].walkSpeed;
            jumpSpeed = levels[level - 1].jumpSpeed;
        }
        else
        {
            waklSpeed = levels[levels.Length - 1].walkSpeed;
            jumpSpeed = levels[levels.Length - 1].jumpSpeed;
        }
    }

    /// <summary>
    /// Clears the touch count and puts the AI back at its starting spot on the left.
    /// </summary>
    public void Reset()
    {
        hitCount = 0;
        transform.localPosition = new Vector3(-2.8f, -3f, 0);
    }

    #endregion

    private void OnCollisionEnter(Collision col)
    {
        if (col.collider.tag == Tags.Ground)
        {
            isJump = false;
            isGround = true;
            state = AIState.IDLE;
        }
        else if (col.collider.tag == Tags.Ball)
        {
            // Below three touches, each ball contact is counted, shown and used to launch the
            // ball. After that the Human and Ball layers stop colliding, so the ball falls
            // through.
            if (hitCount < 3)
            {
                float x = _rigidbody.velocity.y* -30;
                hitCount++;
                ShowTips(hitCount);

                float f = Mathf.Abs(col.transform.position.x - transform.position.x);
                // A contact within 1 unit horizontally gives a random push of 100 to 200. A
                // farther contact pushes with 30 times the AI's vertical speed, e.g. rising at 2
                // gives 60, while falling gives a push toward -x.
                if (f <= 1)
                {
                     x = UnityEngine.Random.Range(1f, 2f) * 100;
                }
                else
                {
                    x = _rigidbody.velocity.y * 30;
                }

                Ball.share.Fly(x);
            }
            else
            {
                Ball.share.SetIgnoreLayerCollisionWithHuman(true);
            }
        }
    }

    /// <summary>
    /// Without ground contact, Update switches to the jump state and stops steering.
    /// </summary>
    private void OnCollisionExit(Collision col)
    {
        if (col.gameObject.tag == Tags.Ground)
        {
            isGround = false;
        }
    }

    /// <summary>
    /// 球打了人头顶出来的tips
    /// </summary>
    /// <param name="i"></param>
    private void ShowTips(int i)
    {
        // Shows counts 1 to 3 in white, yellow and red. Any other value shows Full in a smaller
        // font and keeps the previous colour.
        _tips.text = i + string.Empty;
        _tips.fontSize = 60;

        if(i==1)
            _tips.color = Color.white;
        else if(i==2)
            _tips.color = Color.yellow;
        else if(i==3)
            _tips.color = Color.red;
        else
        {
            _tips.text = "Full";
            _tips.fontSize = 30;
        }

        // Each call cancels the hide still pending and schedules its own.
        CancelInvoke("HideTips");
        Invoke("HideTips", 0.5f);
    }

    /// <summary>
    /// Called by name through Invoke, so it must keep this exact name.
    /// </summary>
    private void HideTips()
    {
        _tips.text = string.Empty;
    }

    /// <summary>
    /// Picks a speed multiplier and reach distance per game mode; a mode not listed leaves both
    /// unchanged.
    /// </summary>
    public void SetAIInfo(float speed, float jump)
    {

        switch (GameManager.share.gameMode)
        {
            case GameManager.GameMode.EASY:
                SetInfoByMode(1,speed, jump);
                dis_ball_min = 0.7f;
                break;
            case GameManager.GameMode.MID:
                SetInfoByMode(1.1f, speed, jump);
                dis_ball_min = 0.5f;
                break;
            case GameManager.GameMode.HARD:
                SetInfoByMode(1.15f, speed, jump);
                dis_ball_min = 0.3f;
                break;
        }
    }

    /// <summary>
    /// Before two wins, speed gets the multiplier plus 1 and jump only the multiplier. From two
    /// wins on, both are scaled up instead. E.g. MID with speed 3 and jump 5 gives 4.3 and 5.5
    /// before two wins, and 3.96 and 5.775 after. Jump speed is capped at 6.
    /// </summary>
    private void SetInfoByMode(float multiple = 1, float speed1 = 0, float jump1 = 0)
    {
        if (GameManager.share.winCount >= 2)
        {
            waklSpeed = speed1 * 1.2f * multiple;
            jumpSpeed = jump1 * 1.05f  * multiple;
        }
        else
        {
            waklSpeed = speed1 * multiple + 1;
            jumpSpeed = jump1 * multiple;
        }

        if (jumpSpeed > 6)
        {
            jumpSpeed = 6;
        }
    }

}

/// <summary>
/// Walk and jump speed pair for one AI difficulty level.
/// </summary>
public class AILevel
{
    public float walkSpeed;
    public float jumpSpeed;

    public AILevel(float _walkSpeed,float _jumpSpeed)
    {
        walkSpeed = _walkSpeed;
        jumpSpeed = _jumpSpeed;
    }
}
