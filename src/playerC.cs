/*
 * Controls the player: Update drains hp at hpVec per second, handles running and the E key, and
 * when hp reaches 0 marks death and shows the game-over panel before loading the title scene.
 * FixedUpdate moves the player horizontally and picks the facing and animation. Other scripts
 * steer it through canContorl, hpVec, coin and delegate_Ekey, which interactable objects point at
 * their own handlers.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class playerC : MonoBehaviour
{
    public bool canContorl = true;
    public bool canUseItem=true;
    public string nowScene = "farm";

    public float useItemInterval = 0.5f;

    public float walkSpd;
    public float runSpd;
    float moveSpd;
    public bool isDeath;

    public float playerHungryValue{get;private set;}
    public float playerHpValue { get;private set; }
    public float hp = 100;
    Rigidbody2D rb;
    Animator anim;
    public Vector3 faceDir = Vector3.one;

    public delegate void Delegate_Ekey();
    public Delegate_Ekey delegate_Ekey;
    public int coin;

    public float hpVec;
    
    public Slider hpUI;
    public Slider dvUI;
    
    float horizontal;
    float vertical;

    Vector2 moveVelocity;

    public void OnDialogIsCloseEvent()
    {
        canContorl = true;
    }

    // Start is called before the first frame update
    void Start()
    {
        rb=GetComponent<Rigidbody2D>();
        anim=GetComponent<Animator>();
    }

    // Update is called once per frame
    async void Update()
    {
        if (!isDeath)
        {
            if (hp > 0)
            {
                // hp stays within 0 to 100; the bar shows it rounded to tenths, so hp 57 gives
                // 0.6.
                hp = Mathf.Clamp(hp - hpVec * Time.deltaTime, 0, 100);
                hpUI.value = Mathf.Round(hp / 100 * 10) / 10;
            }
            else
            {
                isDeath = true;
                // Disabling the component stops further Update calls while the game-over wait
                // runs.
                enabled = false;
                await T_gameover();
            }
            
            
            if (canContorl)
            {
                //衝刺操作
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    moveSpd = runSpd;
                    anim.speed = 2;
                }
                else
                {
                    moveSpd = walkSpd;
                    anim.speed = 1;
                }
                
                //互動操作
                if (mainMgr.instance.EkeyObj.activeSelf && Input.GetKeyDown(KeyCode.E))
                {
                    // Called only while the shared prompt is showing, which the interactable
                    // objects pair with setting this delegate.
                    delegate_Ekey();
                }
            }
        }
    }

    void FixedUpdate()
    {
        if (!isDeath)
        {
            // Each fixed step takes 100/10800 from hunger, or 100/43200 from the hp value once
            // hunger is empty.
            if (playerHungryValue > 0)  playerHungryValue -= 100.0f / 60 / 60 / 3; else playerHpValue -= 100.0f / 60 / 60 / 12;
            
            if (canContorl)
            {
                // The axes are read only while either smoothed axis is nonzero; between those
                // frames horizontal keeps its last value.
                if (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0)
                {
                    horizontal = Input.GetAxisRaw("Horizontal");
                    vertical = Input.GetAxisRaw("Vertical");
                }
                
                if (horizontal>0)
                {
                    // Moving right sets the x scale to -1 and moving left sets it to 1, mirroring
                    // the one move_right animation.
                    transform.localScale=new Vector3(-1, transform.localScale.y, transform.localScale.z);
                    anim.Play("move_right");
                }else if (horizontal < 0)
                {
                    transform.localScale = new Vector3(1, transform.localScale.y, transform.localScale.z);
                    anim.Play("move_right");
                }
                else
                {
                    anim.Play("idle");
                }
                
                // In FixedUpdate, Time.deltaTime returns the fixed step, so movement is moveSpd
                // units per second.
                transform.Translate(new Vector3(horizontal, 0) * moveSpd * Time.deltaTime);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        
    }
    
    void OnTriggerStay2D(Collider2D other)
    {
    }

    void OnTriggerExit2D(Collider2D other)
    {
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        
    }
    
    void OnCollisionStay2D(Collision2D other)
    {
    }

    void OnCollisionExit2D(Collision2D other)
    {
    }

    async Task T_gameover()
    {
        mainMgr.instance.GameOverObj.SetActive(true);
        await Task.Delay(3000);
        SceneManager.LoadScene("title");
    }
}
