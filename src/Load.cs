/*
 * Fades the logo in from transparent over 0.4 s on enable, then loads the scene named "main" one
 * second later through Invoke.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Load : MonoBehaviour
{
    [SerializeField] public Image imgLogo;
    void OnEnable()
    {
        SettingGo();
    }

    private void SettingGo()
    {
        this.imgLogo.gameObject.SetActive(false);
        this.imgLogo.color = new Color(1,1,1,0);
        this.imgLogo.gameObject.SetActive(true);

        this.imgLogo.DOFade(1, 0.4f);

        Invoke("SceneReload", 1f);
    }

    public void SceneReload()
    {
        SceneManager.LoadScene("main");
    }
}
