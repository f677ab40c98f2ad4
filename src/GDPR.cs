using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GDPR : MonoBehaviour
{
    /// <summary>
    /// Stores consent under "GDPRAgree" before closing the popup, so it persists between sessions.
    /// </summary>
    public void Agree(){
        GameManager.Instance.GDPRAgree = true;
        ObscuredPrefs.SetBool("GDPRAgree",GameManager.Instance.GDPRAgree);
        UIManager.Instance.GDPRPopUpClose();
    }
}
