/*
 * Trigger door between two scene groups: when the collider named "player" enters, this door
 * becomes the selected object, shows the shared E-key prompt on itself and registers Ekey as the
 * player's E-key callback, and leaving undoes all three. Ekey shows a black panel, swaps which
 * grandparent group is active, moves the player onto the target door, then hides the panel a
 * second later.
 */
using System.Threading.Tasks;
using UnityEngine;

public class sceneDoor : MonoBehaviour
{
    public GameObject toScene;
    bool playerEntering;

    void Start()
    {

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "player")
        {
            playerEntering = true;
            mainMgr.instance.nowSelectObj = gameObject;
            mainMgr.instance.EkeyObj.transform.position = transform.position + new Vector3(0f, 0f, 0f);
            mainMgr.instance.EkeyObj.SetActive(true);

            mainMgr.instance.player.delegate_Ekey = Ekey;

        }
    }
    private void OnTriggerStay2D(Collider2D other)
    {
        
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.name == "player")
        {
            playerEntering = false;
            mainMgr.instance.nowSelectObj = null;
            mainMgr.instance.EkeyObj.SetActive(false);
            mainMgr.instance.player.delegate_Ekey = null;
        }
    }
    async void Ekey()
    {
        await async_sceneTo(gameObject, toScene);
    } 

    async Task async_sceneTo(GameObject self, GameObject toscene)
    {
        mainMgr.instance.blackPanel.SetActive(true);

        // Assumes both doors sit two levels below the group they toggle.
        self.transform.parent.parent.gameObject.SetActive(false);
        toscene.transform.parent.parent.gameObject.SetActive(true);

        GameObject.Find("player").transform.position = toscene.transform.position;

        await Task.Delay(1000);
        mainMgr.instance.blackPanel.SetActive(false);
    }
}
