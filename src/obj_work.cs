using UnityEngine;
using UnityEngine.UI;

public class obj_work : MonoBehaviour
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
        // The job prompt shows only while shifts remain; leaving always hides it.
        if (other.name == "player" && mainMgr.instance.PartTimeNum > 0)
        {
            mainMgr.instance.nowSelectObj = this.gameObject;
            transform.Find("Canvas").gameObject.SetActive(true);
        }
    }
    
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.name == "player")
        {
            mainMgr.instance.nowSelectObj = null;
            transform.Find("Canvas").gameObject.SetActive(false);
        }
    }
}
