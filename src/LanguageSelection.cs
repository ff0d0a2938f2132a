/*
 * Keeps a UIPopupList in step with Localization. Awake fills the list with the known languages and
 * selects the current one. Start hooks the list's change event so that picking an entry sets
 * Localization.language.
 */
using UnityEngine;

/// <summary>
/// This example script changes the language used by the Localization class to the one chosen
/// in the popup list class when it's selection changes. Attaching this script is an alternative
/// to assigning the EventDelegate to the UIPopupList yourself.
/// </summary>

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
    UIPopupList mList;

    void Awake () { mList = GetComponent<UIPopupList>(); Refresh(); }
    void Start () { EventDelegate.Add(mList.onChange, () => { Localization.language = UIPopupList.current.value; }); }

    /// <summary>
    /// Refresh the popup list's contents.
    /// </summary>

    public void Refresh ()
    {
        // This does nothing until both the popup list and the language table exist. Clearing first
        // keeps repeated refreshes from stacking duplicate entries.
        if (mList != null && Localization.knownLanguages != null)
        {
            mList.Clear();
            for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i) mList.items.Add(Localization.knownLanguages[i]);
            // Selecting the active language makes the list show it without the user choosing.
            mList.value = Localization.language;
        }
    }
}
