/*
 * Runs the timed cooking job: each enable spends one of the day's shifts, then a round counts
 * down, shows random orders, scores each submission against its order and pays coins to the
 * player. IE_roundStart drives the round, calling IE_genIndent per order while IE_Countdown runs
 * alongside, and the isCountDowning flag ends the order loop. indentT holds every possible order
 * item, shown or hidden, and finishIndentT holds the placed ingredients; both are compared in
 * sibling order. The round ends by re-showing SceneObj and disabling this object, so a later
 * enable can start another round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class foodmakingMgr : MonoBehaviour
{
    public static foodmakingMgr instance;
    
    public GameObject SceneObj;
    public Transform finishIndentT;
    public int complete=0;
    public int fail=0;

    public int scoring=0;
    public int coin;
    
    public Text completeText;
    public Text failText;
    public Text coinText;
    public Text rateText;
    public GameObject balance;
    public Button overBtn;
    

    public Transform indentT;
    public Button finishIndentBtn;

    public Text before_CountDownText;
    public Text runtime_CountdownText;
    
    bool isCountDowning;
    public int CountdownTimeSec;
    
    bool isStart;

    [HideInInspector]
    public int m, s, f;
    
    // Start is called before the first frame update
    void Start()
    {
        if(instance==null) instance= this;
    }

    void OnEnable()
    {
        if (mainMgr.instance.PartTimeNum > 0)
        {
            mainMgr.instance.PartTimeNum--;
            StartCoroutine(IE_roundStart());
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
    

    /// <summary>
    /// Resets the tallies and clears both containers before a round; placed items are destroyed,
    /// while order items are only hidden because they are reused.
    /// </summary>
    void Init()
    {
        SceneObj.SetActive(false);
        complete = 0;
        fail = 0;
        scoring = 0;
        coin = 0;

        foreach (Transform i in indentT)
        {
            i.gameObject.SetActive(false);
        }
        foreach (Transform i in finishIndentT)
        {
            Destroy(i.gameObject);
        }
        overBtn.gameObject.SetActive(false);
    }
    
    IEnumerator IE_roundStart()
    {
        isStart = true;
        Init();
        yield return new WaitForSeconds(0.5f);
        before_CountDownText.gameObject.SetActive(true);
        for (int i = 3; i > 0; i--)
        {
            before_CountDownText.text = i.ToString();
            yield return new WaitForSeconds(1);
        }
        before_CountDownText.text = "GO!";
        yield return new WaitForSeconds(1);
        before_CountDownText.gameObject.SetActive(false);
        
        StartCoroutine(IE_Countdown());

        // The flag is checked only here, so when time runs out the current order still waits for
        // its submission before the results appear.
        while (isCountDowning)
        {
            StartCoroutine(IE_genIndent());

            bool isPressedFinishIndentBtn = false;
            // Each order adds a listener that sets its own local flag, and the inner loop polls
            // that flag every 0.2 seconds.
            finishIndentBtn.onClick.AddListener(() =>
            {
                isPressedFinishIndentBtn = true;
                finishIndentBtn.onClick.RemoveAllListeners(); 
            });

            while (!isPressedFinishIndentBtn)
            {
                yield return new WaitForSeconds(0.2f);
            }
            finishIndentBtn.gameObject.SetActive(false);
            
            
            int indentNum =0, finishNum =0;
            List<Transform> order = new List<Transform>();
            foreach (Transform i in indentT)
            {
                if (i.gameObject.activeSelf)
                {
                    indentNum++;
                    order.Add(i);
                }
            }
            foreach (Transform i in finishIndentT)
            {
                if (i.gameObject.activeSelf) finishNum++;
            }

            // A different item count always counts as a fail; otherwise the items must match the
            // order's shown items in name and in order.
            if (indentNum != finishNum) fail++;
            else
            {
                // Example: order items bread, sausage, X placed as bread, sausage, X give rightnum
                // 3 and a complete; placed as sausage, bread, X they give 1 and a fail.
                int rightnum = 0;
                for (int j = 0; j < indentNum; j++)
                {
                    if (order[j].name == finishIndentT.GetChild(j).name)
                        rightnum++;
                }

                if (rightnum == indentNum)
                {
                    complete++;
                }
                else
                {
                    fail++;
                }

                indentT.gameObject.SetActive(false);
                yield return new WaitForSeconds(0.2f);
            }
        }
        
        yield return new WaitForSeconds(1);

        completeText.text = complete.ToString();
        failText.text = fail.ToString();

        // 15 or more completed orders is A, 8 to 14 is B, fewer is C.
        if (complete >= 15) rateText.text = "A";
        else
        {
            if (complete >= 8 && complete < 15) rateText.text = "B";
            else rateText.text = "C";
        }

        // Turns each completed order into 200 points, leaving complete at 0 after its text is
        // shown; 10 completes give 2000.
        while (complete > 0)
        {
            complete--;
            scoring += 200;
        }
        balance.SetActive(true);
        // Counts the points into coins 10 at a time so the total climbs on screen; 2000 points
        // take 200 steps and pay 2000 coins.
        while (scoring>0)
        {
            scoring -= 10;
            coin += 10;
            coinText.text = coin.ToString();
            yield return new WaitForSeconds(0.001f);
        }
        coinText.text = coin.ToString();
        mainMgr.instance.player.coin += coin;

        overBtn.gameObject.SetActive(true);

        bool isPressedOverBtn = false;
        overBtn.onClick.AddListener(() =>
        {
            isPressedOverBtn = true;
            overBtn.onClick.RemoveAllListeners();
        });
        
        while (!isPressedOverBtn)
        {
            yield return new WaitForSeconds(0.5f);
        }
        overBtn.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        balance.SetActive(false);
        this.SceneObj.SetActive(true);
        runtime_CountdownText.gameObject.SetActive(false);
        // Disabling this object stops its coroutines, and the next OnEnable can start a new round.
        gameObject.SetActive(false);
        isStart = false;
        yield return null;
    }
    

    IEnumerator IE_genIndent()
    {
        foreach (Transform i in indentT)
        {
            i.gameObject.SetActive(false);
        }
        foreach (Transform i in finishIndentT)
        {
            Destroy(i.gameObject);
        }
        
        indentT.gameObject.SetActive(true);

        // The upper bound is exclusive, so with 6 children randCount is 0 to 3. Each pick may
        // repeat a child or choose the bread or sausage, so fewer distinct items can show.
        int randCount = UnityEngine.Random.Range(0,indentT.childCount-2);
        for (int i = 0; i <randCount ; i++)
        {
            Transform tmpT = indentT.GetChild(UnityEngine.Random.Range(0, indentT.childCount));
            tmpT.SetAsFirstSibling();
            tmpT.gameObject.SetActive(true);
        }
        
        indentT.Find("o_sausage").gameObject.SetActive(true);
        // Moving sausage and then bread to the front keeps bread first in every order; with
        // randCount 0 the range is empty and Random.Range returns 0.
        indentT.Find("o_sausage").SetSiblingIndex(UnityEngine.Random.Range(0,randCount));
        indentT.Find("o_bread").gameObject.SetActive(true);
        indentT.Find("o_bread").SetAsFirstSibling();
        
        yield return null;
    }
    
    
    /// <summary>
    /// Ticks m:s:f down, where each second is 60 waits of 1/60 second and f counts those sixtieths;
    /// when s reaches 0 with minutes left, a minute becomes 60 seconds. With CountdownTimeSec 0 the
    /// flag clears before the first yield, so IE_roundStart runs no orders.
    /// </summary>
    IEnumerator IE_Countdown()
    {
        isCountDowning = true;
        runtime_CountdownText.gameObject.SetActive(true);
        // Example: 90 seconds gives m=1, s=30; the 30 seconds run first, then each minute as 60.
        m = CountdownTimeSec / 60;
        s = CountdownTimeSec % 60;
        f = 0;

        runtime_CountdownText.text = m + ":" + s + ":" + f;

        while (m > 0 || s > 0)
        {
            if (s == 0)
            {
                m--;
                s = 60;
            }
            while (s > 0)
            {
                s--;
                f = 60;
                while (f > 0)
                {
                    f--;
                    runtime_CountdownText.text =string.Format("{0:D2}:{1:D2}:{2:D2}",m,s,f);
                    yield return new WaitForSeconds(1.0f / 60);
                }
            }
        }
        
        isCountDowning = false;
    }
}
