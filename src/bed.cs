/*
 * Lets the player use a bed. Entering its trigger points the player's E key at this bed and shows
 * the shared prompt above it, and E opens the bed's own Ekey child menu. sleep either advances the
 * day behind a black screen or, from day 7 on, ends the game and returns to the title scene.
 * Leaving the trigger clears the E binding and hides both the prompt and the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class bed : MonoBehaviour
{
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
        if (other.name == "player")
        {
            mainMgr.instance.player.delegate_Ekey = Ekey;
            mainMgr.instance.nowSelectObj = this.gameObject;
            mainMgr.instance.EkeyObj.transform.position = this.transform.position + new Vector3(0, 0.1f, 0);
            mainMgr.instance.EkeyObj.SetActive(true);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.name == "player")
        {
            mainMgr.instance.player.delegate_Ekey = null;
            mainMgr.instance.nowSelectObj = null;
            mainMgr.instance.EkeyObj.SetActive(false);
            transform.Find("Ekey").gameObject.SetActive(false);
        }
    }
    
    public void Ekey()
    {
        transform.Find("Ekey").gameObject.SetActive(true);
        mainMgr.instance.EkeyObj.SetActive(false);
    }

    public void sleep()
    {
        StartCoroutine(IE_sleep());
    }

    /// <summary>
    /// Below day 7, one sleep moves to the next day, restores three part-time shifts and sets hp to
    /// 20, with control off for the 3 seconds of fading. Example: sleeping on day 6 shows "Day 7",
    /// while sleeping on day 7 shows the end panel after 3 seconds and loads the title 10 seconds
    /// later.
    /// </summary>
    IEnumerator IE_sleep()
    {
        if (mainMgr.instance.Day < 7)
        {
            mainMgr.instance.blackPanel.SetActive(true);
            mainMgr.instance.player.canContorl = false;
            mainMgr.instance.Day++;
            mainMgr.instance.PartTimeNum = 3;
            mainMgr.instance.player.hp = 20;
            yield return new WaitForSeconds(1);
            mainMgr.instance.DayText.text = "Day " + mainMgr.instance.Day;
            mainMgr.instance.DayText.gameObject.SetActive(true);
            yield return new WaitForSeconds(2);
            mainMgr.instance.DayText.gameObject.SetActive(false);
            mainMgr.instance.blackPanel.SetActive(false);
            mainMgr.instance.player.canContorl = true;
        }
        else
        {
            mainMgr.instance.blackPanel.SetActive(true);
            yield return new WaitForSeconds(3);
            mainMgr.instance.GameEndPanel.SetActive(true);
            yield return new WaitForSeconds(10);
            SceneManager.LoadScene("title");
        }

    }
}
