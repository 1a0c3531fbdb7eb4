// Stand-in for the Lean Localization package: not that package, only what src/ and host/ call.
using UnityEngine;

namespace Lean.Localization
{
    public class LeanLocalization : MonoBehaviour
    {
        public static string CurrentLanguage { get; private set; }

        public void SetCurrentLanguage(string newLanguage) => CurrentLanguage = newLanguage;
    }
}
