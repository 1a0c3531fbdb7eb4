/*
 * Runs an interaction that only works outside trial mode. Walking up shows a pay button that
 * charges openPrice coins once to reveal a second canvas. Two button handlers start and stop an
 * animation that hides the player, freezes control and multiplies the player's hp drain by 5.
 */
using UnityEngine;
using UnityEngine.UI;

public class c2C : MonoBehaviour
{
    public Button giveCoinBtn;
    public Animator animt;
    public int openPrice = 20000;
    
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "player" && !mainMgr.instance.isTrial)
        {
            animt.Play("c2-idle");
            mainMgr.instance.nowSelectObj = this.gameObject;
            transform.Find("CanvasC").gameObject.SetActive(true);
            transform.Find("CanvasC").Find("giveCoinBtn").gameObject.SetActive(true);
            // Clears the listener of an earlier entry, so one click pays once.
            giveCoinBtn.onClick.RemoveAllListeners();
            // The charge needs coin of at least openPrice, so with 20000 and 25000 held the player
            // keeps 5000. The listener is then removed, so later clicks do nothing until the next
            // entry adds it again.
            giveCoinBtn.onClick.AddListener(() =>
            {
                if (mainMgr.instance.player.coin >= openPrice)
                {
                    transform.Find("CanvasW").gameObject.SetActive(true);
                    mainMgr.instance.player.coin -= openPrice;
                    giveCoinBtn.onClick.RemoveAllListeners();
                }
            });
        }
        
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.name == "player" && !mainMgr.instance.isTrial)
        {
            animt.Play("c2-idle2");
            mainMgr.instance.nowSelectObj=null;
            transform.Find("CanvasC").gameObject.SetActive(false);
            transform.Find("CanvasW").gameObject.SetActive(false);
        }
    }

    public void btn_playH1()
    {
        animt.Play("c2-s1");
        mainMgr.instance.player.GetComponent<SpriteRenderer>().enabled = false;
        mainMgr.instance.player.canContorl = false;
        // btn_cancel_w divides by the same 5, so one play followed by one cancel restores the
        // rate; for example, 2 becomes 10, then 2 again.
        mainMgr.instance.player.hpVec *= 5;
    }
    
    public void btn_cancel_w()
    {
        animt.Play("c2-idle");
        mainMgr.instance.player.GetComponent<SpriteRenderer>().enabled = true;
        mainMgr.instance.player.canContorl = true;
        mainMgr.instance.player.hpVec /= 5;
    }
}
