using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GDPR : MonoBehaviour
{
    /// <summary>
    /// Consent is stored by InGameUIManager.GDPRAgree (GameDataManager.isGDPRAgreed, saved) before
    /// it closes the popup, so it persists between sessions.
    /// </summary>
    public void Agree(){
        InGameUIManager.Instance.GDPRAgree();
    }
}
