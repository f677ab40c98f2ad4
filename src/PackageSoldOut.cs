/*
 * On each enable, greys out this object's Button (found if unassigned) when AdsMode.Instance
 * exists and isNoadsMode is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackageSoldOut : MonoBehaviour
{
    public Button thisButton;

    void OnEnable()
    {
        if (thisButton == null)
        {
            thisButton = this.GetComponent<Button>();
        }

        if (AdsMode.Instance!=null&&AdsMode.Instance.isNoadsMode)
        {
            thisButton.interactable = false;
        }
    }
}
