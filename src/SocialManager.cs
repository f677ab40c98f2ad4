/*
 * A singleton that outlives scene loads; it connects to the game service on Awake and wraps
 * showing the leaderboard and submitting scores to it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
public class SocialManager : MonoBehaviour {
	public static SocialManager Instance;
	void Awake()
	{
		Instance = this;
		SocialLogIn();
		// Keeps this object alive across scene loads, so the connection is made only once.
		DontDestroyOnLoad(gameObject);
	}
	void OnEnable () {
	}
	void OnDisable() {
	}
	void Start () {
	}
	void SocialLogIn() {
		SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.Connect();
		Debug.Log("Try 2 Social Log In");
	}
	public void OnShowLeaderBoard() {
		SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardsUI();
	}
	public void OnLeaderboardScoreUpload(int score) {
		// Only submits while connected; at any other time the score is dropped without a retry.
		if(SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
			SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.SubmitScore("leaderboard_goflychicken", score, 0L);
		}
	}
}
