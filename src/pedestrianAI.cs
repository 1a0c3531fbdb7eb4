/*
 * Moves a background pedestrian by one of two modes held in mode: "1" loops random walks and
 * idles, and "2" walks to a random point in dstPointList, then hides for 3 to 5 seconds.
 * Reappearing fires OnEnable, which restarts the chosen mode, so mode 2 repeats with a new
 * destination each cycle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class pedestrianAI : MonoBehaviour
{
    string state;
    public float moveSpd;
    Rigidbody2D rb;
    Animator animator;

    public string mode;
    bool isStart;
    
    public List<Transform> dstPointList = new List<Transform>();
    
    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();

        // Both factors are drawn between 0.5 and 1.5 per pedestrian, so a moveSpd of 2 becomes 1
        // to 3.
        moveSpd *= Random.Range(0.5f, 1.5f);
        
        animator.speed *= Random.Range(0.5f, 1.5f);
    }

    void OnEnable()
    {
        LaunchWorkMachine();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {
    }

    public void LaunchWorkMachine()
    {
        if (mode == "1")
        {
            StartCoroutine(IE_startMode1());
        }
        else if (mode == "2")
        {
            StartCoroutine(IE_startMode2());
        }
    }

    IEnumerator IE_startMode1()
    {
        isStart = true;
        while (state!="rest")
        {
            // Integer Random.Range excludes its upper bound, so this is 0 or 1, walks last 1 to 4
            // seconds and idles last 1 or 2.
            int randchoice = Random.Range(0, 2);
            float randSec;
            if (randchoice == 0)
            {
                randSec = Random.Range(1, 5);
                // Gives -1 or 0, and 0 becomes 1, so each direction is equally likely; x scale 1
                // faces left and -1 faces right.
                int dir = Random.Range(-1, 1);
                if (dir == 0) dir = 1;

                if (dir < 0)
                {
                    transform.localScale = Vector3.one;
                }else if (dir > 0)
                {
                    transform.localScale = new Vector3(-1f, 1f, 1f);
                }

                while (randSec > 0)
                {
                    randSec -= 1.0f / 60;
                    rb.velocity = new Vector2(moveSpd * dir, 0);
                    animator.Play("walk");

                    // Stops walking early when the speed drops to zero, in either direction.
                    if (Mathf.Abs(rb.velocity.x) > 0.001f) yield return new WaitForSeconds(1.0f / 60);
                    else break;
                }
                // The walk's speed ends with it, so an idle pedestrian stands still.
                rb.velocity = Vector2.zero;
            }
            else if (randchoice == 1)
            {
                randSec = Random.Range(1, 3);

                while (randSec > 0)
                {
                    randSec -=1.0f / 60;
                    animator.Play("idle");
                
                    yield return new WaitForSeconds(1.0f/60);
                }                
            }
        }
        isStart = false;
        yield return null;
    }

    IEnumerator IE_startMode2()
    {
        // Without destinations the pedestrian switches to mode 1 for good, which takes effect when
        // it reappears after its rest.
        if (dstPointList.Count == 0)
        {
            mode = "1";
            restSec();
            yield break;
        }

        int randchoice = Random.Range(0, dstPointList.Count);
        Transform dstT = dstPointList[randchoice];
        
        int dir;
        if (dstT.position.x - transform.position.x > 0)
        {
            dir=1;
            transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        else
        {
            dir = -1;
            transform.localScale = Vector3.one;
        }
        
        // Walks until within 0.05 of the destination or past it, as a step may be wider than that.
        while ((dstT.position.x - transform.position.x) * dir > 0.05f)
        {
            rb.velocity = new Vector2(moveSpd * dir, 0);
            animator.Play("walk");
            
            yield return new WaitForSeconds(1.0f / 60);
        }

        restSec();
        
        yield return null;
    }
    
    private async void startRestSec()
    {
        await restSec();
    }
    
    /// <summary>
    /// Task.Delay takes integer milliseconds, here 3000 to 4999; the object's coroutines stop when
    /// it is hidden.
    /// </summary>
    private async Task restSec()
    {
        gameObject.SetActive(false);
        await Task.Delay(Random.Range(3000, 5000));
        gameObject.SetActive(true);
    }
}
