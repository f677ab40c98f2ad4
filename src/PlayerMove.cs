/*
 * Moves the player vertically by hand in FixedUpdate, starts the run on the first tap and handles
 * both ways of dying. isLive is the switch that the scrollers, the obstacles, the spawner and the
 * score read, so setting it false freezes the scene. Each tap sets an upward velocity that gravity
 * wears down. Leaving the vertical bounds or hitting an Obstacle-tagged collider ends the run with
 * its own tween animation, and the ending UI follows after a delay.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerMove : MonoBehaviour
{
    public static PlayerMove Instance;

    public Camera myCam;

    public Rigidbody2D myRigidbody2D;
    public CircleCollider2D myCircleCollider2D;

    public GameObject goImgPlayerBody;
    public GameObject goImgPlayerWing;

    public bool isLive;
    public bool isIdleMotion;

    // Player의 중력 값은 다음과 같다.
    [SerializeField]
    float gravityAccelator;
    // Player에게 작용하는 중력의 크기
    public float gravityPower;
    // 점프했을 때 Player에게 작용하는 힘의 크기
    public float jumpPower;
    // Player의 위치
    float playerPos;

    void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        if (myRigidbody2D == null)
        {
            myRigidbody2D = GetComponent<Rigidbody2D>();
        }
        if (myCircleCollider2D == null)
        {
            myCircleCollider2D = GetComponent<CircleCollider2D>();
        }
        if (myCam == null)
        {
            myCam = Camera.main;
        }
        PlayerSettingOn();
    }

    void PlayerSettingOn()
    {
        isLive = true;
        isIdleMotion = true;

        // Starts the manual position integration from the current y.
        playerPos = this.transform.position.y;
    }

    public void OnClickToJump()
    {
        // The first tap of a run, while gameStart is false, starts spawning, resets the score and
        // hides the menu buttons.
        if(GameManager.Instance.gameStart == false && isLive){
            UIManager.Instance.TitleExitAnimation();
            if(isIdleMotion){
                isIdleMotion = false;
            }
            ObstacleManager.Instance.SpawnStart();
            GameManager.Instance.gameStart = true;
            UIManager.Instance.score = 0;
            UIManager.Instance.UIUpadate();
            UIManager.Instance.goBtnsetting.SetActive(false);
            UIManager.Instance.goBtnNoads.SetActive(false);
            UIManager.Instance.goBtnRestore.SetActive(false);
            AudioManager.Instance.PlayEffect("start");
        }
        if (isLive)
        {
            // A negative value means upward, because FixedUpdate subtracts it from y.
            gravityAccelator = -jumpPower;

        }

        // Random.Range with int bounds excludes the upper one, so jump0 to jump2 is picked.
        int rand = Random.Range(0,3);
        string effectName = "jump" + rand.ToString();
        AudioManager.Instance.PlayEffect("jump" + rand.ToString());
    }
    void FixedUpdate()
    {
        if (isLive)
        {
            // With jumpPower 0.1 and gravityPower 0.005, the player rises 0.095, then 0.09 and so
            // on, and stops rising after 20 steps.
            gravityAccelator += gravityPower;
            playerPos -= gravityAccelator;

            Vector2 newPos = new Vector2(transform.position.x, playerPos);
            transform.position = newPos;

            if (gravityAccelator > 0)
            {
                PlayerGOingDownImg();
            }
            else
            {
                PlayerGoingUpImg();
            }

            // Before the first tap the player hops by itself whenever it sinks below y -1.3.
            if (transform.position.y < -1.3f && isIdleMotion)
            {
                gravityAccelator = -jumpPower;
            }

            // Outside y -4.2 to 5.5 the run ends, and isLive turning false keeps this from firing
            // twice.
            if (transform.position.y > 5.5f || transform.position.y < -4.2f)
            {
                PlayerDeadbyPositionY();
            }

        }

    }
    void PlayerGoingUpImg(){
        goImgPlayerBody.transform.rotation = Quaternion.Euler(0,0,30);
        goImgPlayerWing.transform.rotation = Quaternion.Euler(0,0,46);
    }
    void PlayerGOingDownImg(){
        goImgPlayerBody.transform.rotation = Quaternion.Euler(0,0,-30);
        goImgPlayerWing.transform.rotation = Quaternion.Euler(0,0,-120);
    }
    void PlayerDeadbyPositionY(){
        Debug.Log("Player DEAD!!! because of Y value");
        isLive = false;
        
        AudioManager.Instance.PlayEffectMUST("dead");
        
        // Zooms in and moves the camera toward the player, clamped to x -1.6 to 1.6 and y -3.45 to
        // 2.85, so a player at y 5.6 puts the camera at y 2.85.
        myCam.DOOrthoSize(2.0f,0.25f).SetEase(Ease.OutBack);
        Vector3 MOVING = new Vector3(transform.position.x,transform.position.y,-10);
        float xRange = Mathf.Clamp(MOVING.x, -1.6f, 1.6f);
        float yRange = Mathf.Clamp(MOVING.y, -3.45f, 2.85f);
        myCam.transform.DOMove(new Vector3(xRange,yRange,-10),0.3f).SetEase(Ease.OutBack);

        float rangeX = Random.Range(-2f,0f);
        float rangeY = Random.Range(-1.6f,-0.5f);
        float yValue = 1;
        goImgPlayerBody.transform.DOMove(new Vector2(rangeX,yValue),1f).SetEase(Ease.OutBack).SetDelay(0.3f);
        goImgPlayerWing.transform.DOMove(new Vector2(rangeY,yValue),1f).SetEase(Ease.OutBack).SetDelay(0.35f);
        goImgPlayerBody.transform.DOScale(0.2f,1f).SetDelay(0.25f);
        goImgPlayerWing.transform.DOScale(0.3f,1f).SetDelay(0.3f);
        goImgPlayerBody.GetComponent<SpriteRenderer>().DOFade(0,1f).SetDelay(0.2f);
        goImgPlayerWing.GetComponent<SpriteRenderer>().DOFade(0,1f).SetDelay(0.2f);
        
        // Invoke finds the method by its name string, so renaming DeadUIAnimation breaks this
        // call.
        Invoke("DeadUIAnimation",0.5f);
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // The isLive check makes only the first obstacle contact count.
        if (coll.gameObject.tag == "Obstacle" && isLive)
        {
            PlayerDeadbyObstacle();
        }
    }

    void PlayerDeadbyObstacle()
    {
        isLive = false;
        // Clearing gameStart also halts Score, which checks it first.
        GameManager.Instance.gameStart = false;
        
        PlayerDeadObstacleAnimation();

        Invoke("DeadUIAnimation",1);
    }
    void PlayerDeadObstacleAnimation()
    {
        AudioManager.Instance.PlayEffectMUST("dead");
        // The player falls to y -6 over 2 s while being knocked to x -2.3 and spun, and the camera
        // swings with an elastic ease.
        transform.DOMoveY(-6, 2).SetEase(Ease.OutBack).SetDelay(0.1f);
        transform.DOMoveX(-2.3f, 0.5f).SetEase(Ease.OutBounce);

        Vector3 vector = new Vector3(0, 0, 220);
        transform.DORotate(vector, 0.3f, RotateMode.Fast);

        myCam.transform.DOMoveX(-0.6f,1.2f).SetEase(Ease.OutElastic);

    }

    void DeadUIAnimation()
    {
        UIManager.Instance.EndingAnimation();
    }
}
