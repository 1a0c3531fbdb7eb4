using UnityEngine;

public class officeDoorC : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void FixedUpdate()
    {
        
    }
    
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Enables sceneDoor only on day 7, and exiting never disables it again.
        if (other.name == "player" && mainMgr.instance.Day == 7)
        {
            GetComponent<sceneDoor>().enabled = true;
        }
    }
    
    private void OnTriggerExit2D(Collider2D other)
    {
        
    }
}
