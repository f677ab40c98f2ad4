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

        if (GameDataManager.Instance!=null&&GameDataManager.Instance.isPackageSoldOut)
        {
            thisButton.interactable = false;
        }
    }
}
