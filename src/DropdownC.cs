using UnityEngine;
using Lean.Localization;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Maps the dropdown's selected index to a language code; index order must match the dropdown's
/// option order.
/// </summary>
public class DropdownC : MonoBehaviour
{
    public LeanLocalization localizationMgr;
    public Dropdown dropdon;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void changeLanguage()
    {
        // Indexes other than 0 and 1 fall through and leave the current language unchanged.
        switch (dropdon.value)
        {
            case 0:
                localizationMgr.SetCurrentLanguage("JP");
                break;
            case 1:
                localizationMgr.SetCurrentLanguage("EN");
                break;
        }
    }
}
