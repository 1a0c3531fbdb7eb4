/*
 * Scrolls the Image material's texture offset by spdV2 every fixed step; Start overwrites img with
 * this object's Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class texLoop : MonoBehaviour
{
    public Image img;

    public Vector2 spdV2;

    void Start()
    {
        img = GetComponent<Image>();
    }

    void Update()
    {
       
    }

    void FixedUpdate()
    {
        if (img.material != null)
        {
            img.material.mainTextureOffset += spdV2;
        }
    }
}
