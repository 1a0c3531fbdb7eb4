/*
 * Holds the scene-wide state and references that other scripts reach through the static instance:
 * the day, remaining part-time shifts, trial flag, player, prompts and panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class mainMgr : MonoBehaviour
{
    public static mainMgr instance;
    public GameObject blackPanel;
    public GameObject vcam;
    public GameObject nowSelectObj;
    public GameObject EkeyObj;
    public playerC player;
    public GameObject GameOverObj;
    public GameObject GameEndPanel;
    public Text useText;
    public Text coinText;
    public Transform bagG;
    public Transform storeG;
    public Text DayText;
    
    public int Day=1;
    
    public int PartTimeNum = 3;

    public bool isTrial;

    public delegate void D_FlushUI();
    public event D_FlushUI E_FlushUI; 
    
    public void FlushUI()
    {
        E_FlushUI();
        coinText.text = player.coin.ToString();
    }
    
    void Awake()
    {
        // A second copy destroys only its own component, leaving the first as instance.
        if (instance == null) instance = this;
        else Destroy(this);
        
        coinText.text = player.coin.ToString();
    }

    void FixedUpdate()
    {
        // Refreshing each fixed step shows coin changes made anywhere, even without FlushUI.
        coinText.text = player.coin.ToString();
    }
}
