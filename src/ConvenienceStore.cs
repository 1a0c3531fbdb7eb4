using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConvenienceStore : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Points the shared E-key handler at this store while the player stands in range; the last
    /// trigger entered wins.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "player")
        {
            mainMgr.instance.player.delegate_Ekey = Ekey;
            mainMgr.instance.nowSelectObj = this.gameObject;
            mainMgr.instance.EkeyObj.transform.position = this.transform.position + new Vector3(0, 0.0f, 0);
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
            // Leaving range also hides the store UI and stops an opening still waiting, so it
            // cannot stay open after the player walks away.
            StopAllCoroutines();
            transform.Find("Canvas").gameObject.SetActive(false);
        }
    }
    
    public void Ekey()
    {
        StartCoroutine(IE_openStore());
    }

    /// <summary>
    /// Waits half a second before opening, then hides the E prompt so it doesn't overlap the store
    /// canvas.
    /// </summary>
    IEnumerator IE_openStore()
    {
        yield return new WaitForSeconds(0.5f);
        transform.Find("Canvas").gameObject.SetActive(true);
        mainMgr.instance.EkeyObj.SetActive(false);
    }
    
}
