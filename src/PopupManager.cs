/*
 * Keeps at most one popup shown: Show hides the current one and then activates the named child of
 * the scene object Popups, leaving none shown if that child is missing.
 */
using UnityEngine;

public class PopupManager
{
    GameObject current;

    public string CurrentPopupName
    {
        get { return current != null ? current.name : string.Empty; }
    }

    // hides the current popup and shows the named child of "Popups"
    public void Show(string popupName)
    {
        Hide();
        Transform popup = GameObject.Find("Popups").transform.Find(popupName);
        if (popup != null)
        {
            current = popup.gameObject;
            current.SetActive(true);
        }
    }

    public void Hide()
    {
        if (current != null)
        {
            current.SetActive(false);
        }
        current = null;
    }
}
