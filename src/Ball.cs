/*
 * Controls the game ball: it serves, bounces off the player, the AI and blocks, and settles the
 * rally when it lands. A ground hit reports a win if the ball is at x < 0 and a loss otherwise,
 * then stops Fly and lets the ball pass through people. A ball resting on a head for over 1.5 s
 * also ends the rally. Fly is the shared launch used by the serve, these bounces and the AI, and
 * Reset restores everything for a new serve.
 */
using UnityEngine;

public class Ball : MonoBehaviour {

    public static Ball share;

    /// <summary>
    /// Ground contacts since the last Reset; from the second one on, the ball and its shadow are
    /// hidden.
    /// </summary>
    public int hitGroundCount;

    #region 玩家球头顶

    /// <summary>
    /// isUp is true while the ball touches a player, the AI or a block; timer_up counts how long
    /// that contact lasts.
    /// </summary>
    public bool isUp;
    public float timer_up;

    #endregion

    public bool isGo;

    public float jumpSpeed = 5f;
    public bool canMove = true;

    private DG.Tweening.DOTweenAnimation tween;

    #region 闪烁

    private float timer_bug;
    public GameObject mShadow;
    #endregion

    private void Awake()
    {
        share = this;
    }

    void Start ()
    {
        tween = GetComponent<DG.Tweening.DOTweenAnimation>();

        _rigidbody = GetComponent<Rigidbody>();

        // Outside play the ball hangs without gravity and ignores Fly.
        if (GameManager.share.gameState == GameManager.GameState.GAME)
        {
            canMove = true;

            Reset(0);
            _rigidbody.useGravity = true;
        }
        else
        {
            canMove = false;
            _rigidbody.useGravity = false;
        }

    }
	
	/// <summary>
	/// Only Player and AI contacts are timed; a Block contact sets isUp but adds no time. Over 1.5
	/// s on the player loses the rally and turns off collisions with people; over 1.5 s on the AI
	/// wins it.
	/// </summary>
	void Update () {

        if (isUp)
        {
            if (target.tag == Tags.Player)
            {
                timer_up += Time.deltaTime;
                if (timer_up > 1.5f)
                {
                    print("玩家头顶了一个球了！！！！！");
                    GameManager.share.SetGameLose();
                    timer_up = 0;
                    isUp = false;

                    transform.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                    SetIgnoreLayerCollisionWithHuman(true);
                }
            }
            else if (target.tag == Tags.AI)
            {

                timer_up += Time.deltaTime;
                if (timer_up > 1.5f)
                {
                    print("AI头顶了一个球了！！！！！");
                    GameManager.share.SetGameWin();
                    timer_up = 0;
                    isUp = false;

                    transform.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                }
            }
        }
        else
        {
            timer_up = 0;
        }

       

    }

    private GameObject target;

    /// <summary>
    /// Does nothing while canMove is false. Otherwise it sets the vertical speed to jumpSpeed and
    /// applies flySpeed as a sideways force toward +x when positive. The old vertical and depth
    /// speeds are passed as the other force components.
    /// </summary>
    public void Fly(float flySpeed)
    {
        if (!canMove)
            return;

        Vector3 velo=GetComponent<Rigidbody>().velocity;

        GetComponent<Rigidbody>().velocity = new Vector3(velo.x, jumpSpeed, velo.z);
        GetComponent<Rigidbody>().AddForce(new Vector3(flySpeed,velo.y,velo.z));

        isGo = true;

    }

    private Rigidbody _rigidbody;

    /// <summary>
    /// pos 0 serves from x = -5 with a push of 80 toward +x; any other value serves from x = 5
    /// toward -x. canMove is set first because Fly ignores calls while it is false.
    /// </summary>
    public void Reset(int pos)
    {
        canMove = true;
        _rigidbody.useGravity = true;
        tween.DOPlay();
        // Physics.IgnoreLayerCollision is global to the Human and Ball layers, so this undoes the
        // pass-through set on landing or after a third AI touch for every object on them.
        SetIgnoreLayerCollisionWithHuman(false);

        hitGroundCount = 0;
        isUp = false;
        transform.GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
        mShadow.SetActive(true);

        if (pos == 0)
        { 
            transform.localPosition = new Vector3(-5f, 0.3f, 0);
            Fly(80);
        }
        else
        {
            transform.localPosition = new Vector3(5f, 0.3f, 0);
            Fly(-80);
        }
        
    }

    private void OnCollisionEnter(Collision col)
    {
        // Each ground contact reports the result, turns off collisions with people, stops Fly and
        // clears the player's touch count.
        if (col.collider.tag == Tags.Ground)
        {
            if (hitGroundCount > 0)
            {
                tween.DOPause();
                transform.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                mShadow.SetActive(false);
            }

            OnResult();

            SetIgnoreLayerCollisionWithHuman(true);
            canMove = false;
            hitGroundCount++;
            Player.share.hitCount = 0;
        }
        else if (col.collider.tag == Tags.Player|| col.collider.tag == Tags.AI|| col.collider.tag == Tags.Block)
        {
            // A random sideways push between -1 and 2 on top of the fixed upward speed. Setting
            // isUp and target starts the head timer in Update. The integer Range picks any index
            // of ball_sound.
            float flySpeed = Random.Range(-1f, 2f);
            Fly(flySpeed);
            isUp = true;
            target = col.gameObject;

            GameManager.PlaySound(GameManager.share.ball_sound[Random.Range(0,GameManager.share.ball_sound.Length)]);

        }
    }

    private void OnCollisionExit(Collision col)
    {
        if (col.collider.tag == Tags.Player || col.collider.tag == Tags.AI||col.collider.tag == Tags.Block)
        {
            target = col.gameObject;
            isUp = false;
        }
    }

    /// <summary>
    /// x &lt; 0 is the AI's half, so landing there is a win.
    /// </summary>
    private void OnResult()
    {
        if (transform.position.x < 0)
        {
            GameManager.share.SetGameWin();
        }
        else
        {
            GameManager.share.SetGameLose();
        }
    }

    /// <summary>
    /// 与人体忽略碰撞
    /// </summary>
    /// <param name="b"></param>
    public void SetIgnoreLayerCollisionWithHuman(bool b)
    {
        //需要确认sphere的collider上有layer为Ball，否则不起作用
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Human"),
                                             LayerMask.NameToLayer("Ball"),
                                             b);
    }
}
