/*
 * Makes a food ingredient clickable in the cooking minigame: hovering lifts its image 0.1 units,
 * and a left click places a copy of putObj in the finishIndent container two levels up and shows
 * the finish button.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class foodMaterialC : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public GameObject putObj;
    Transform finishIndentT;
    
    // Start is called before the first frame update
    void Start()
    {
        finishIndentT = transform.parent.parent.Find("finishIndent");
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnMouseOver()
    {
    }

    private void OnMouseExit()
    {
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        transform.Find("image").position += new Vector3(0, 0.1f);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        transform.Find("image").position -= new Vector3(0, 0.1f);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Input.GetMouseButtonUp(0))
        {
            GameObject _g = Instantiate(putObj, finishIndentT);
            _g.transform.position = finishIndentT.position;
            // Copying the name drops the "(Clone)" suffix that Instantiate adds, since
            // foodmakingMgr compares placed items with order items by name.
            _g.name = putObj.name;
            foodmakingMgr.instance.finishIndentBtn.gameObject.SetActive(true);
        }
    }
}
