/*
 * Drives one item slot that lives either in the bag or in the store, chosen by its parent's name
 * at Start. Store slots buy into the bag slot with the same GameObject name, and bag slots are
 * used with a right click while the use hint is shown. Each slot redraws its price and count when
 * mainMgr raises E_FlushUI.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class itemC : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public string nowIn;
    public int price;
    public int num;
    public string type;
    public int addHP;

    Text priceText;
    Text numText;
    
    void Start()
    {
        priceText = transform.Find("store").Find("price").GetComponent<Text>();
        numText = transform.Find("bag").Find("num").GetComponent<Text>();
        
        priceText.text = price.ToString();
        numText.text = num.ToString();

        if (transform.parent.name == "bagG")
        {
            nowIn = "bag";
            transform.Find("store").gameObject.SetActive(false);
            transform.Find("bag").gameObject.SetActive(true);
        }
        
        if (transform.parent.name == "storeG")
        {
            nowIn = "store";
            transform.Find("store").gameObject.SetActive(true);
            transform.Find("bag").gameObject.SetActive(false);
        }

        // Subscribed here and removed in OnDestroy, so destroyed slots are not redrawn.
        mainMgr.instance.E_FlushUI += flushShowUI;
    }

    private void OnEnable()
    {
        
    }

    private void OnDisable()
    {
    }

    void OnDestroy()
    {
        mainMgr.instance.E_FlushUI -= flushShowUI;
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnMouseEnter()
    {
    }

    private void OnMouseExit()
    {
    }

    private void OnMouseOver()
    {
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (nowIn == "bag")
        {
            mainMgr.instance.useText.transform.position = transform.position;
            mainMgr.instance.useText.gameObject.SetActive(true);
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        mainMgr.instance.useText.gameObject.SetActive(false);
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // The click must be a right-button release over UI, and the hint must be showing, which
        // OnPointerEnter does only for bag slots.
        if (Input.GetMouseButtonUp(1) && EventSystem.current.IsPointerOverGameObject())
        {
            if (mainMgr.instance.useText.gameObject.activeSelf && nowIn == "bag") useItem();
        }
    }

    void flushShowUI()
    {
        priceText.text = price.ToString();
        numText.text = num.ToString();
    }

    /// <summary>
    /// Food adds addHP to the player's hp, which playerC clamps to 0 to 100 in its next Update; at
    /// count 0 the slot hides along with the use hint.
    /// </summary>
    void useItem()
    {
        if (num > 0)
        {
            num--;
            print("used:" + this.name);
            if (type == "food") mainMgr.instance.player.hp += addHP;
        }
        
        if (num <= 0)
        {
            gameObject.SetActive(false);
            mainMgr.instance.useText.gameObject.SetActive(false);
        }

        flushShowUI();
    }

    /// <summary>
    /// With 4 or more active bag slots, only an active slot can take the purchase; with fewer,
    /// hidden slots are searched too, so buying can re-show an emptied slot. A match needs the same
    /// name, a count under 3 and enough coin: at price 30 with 50 coins, a slot at 2 rises to 3 and
    /// 20 coins remain.
    /// </summary>
    public void buyThisItem()
    {
        List<Transform> existItem_in_Bag = new List<Transform>();
        foreach (Transform i in mainMgr.instance.bagG)
        {
            if (i.gameObject.activeSelf) existItem_in_Bag.Add(i);
        }

        if (existItem_in_Bag.Count >= 4)
        {
            foreach (Transform i in existItem_in_Bag)
            {
                itemC ci = i.GetComponent<itemC>();
                if (ci.gameObject.name == this.name && ci.num < 3 && mainMgr.instance.player.coin >= this.price)
                {
                    ci.num++;
                    mainMgr.instance.player.coin -= price;
                    mainMgr.instance.FlushUI();
                    ci.gameObject.SetActive(true);
                    return;
                }
            }

            // Reached when no slot qualifies, and no coin is taken.
            Debug.Log("购买失败");
        }
        else
        {
            foreach (Transform i in mainMgr.instance.bagG)
            {
                itemC ci = i.GetComponent<itemC>();
                if (ci.gameObject.name == this.name && ci.num < 3 && mainMgr.instance.player.coin >= this.price)
                {
                    ci.num++;
                    mainMgr.instance.player.coin -= price;
                    mainMgr.instance.FlushUI();
                    ci.gameObject.SetActive(true);
                    return;
                }
            }

            Debug.Log("购买失败");
        }
    }
}
