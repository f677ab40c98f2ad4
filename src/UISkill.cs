/*
 * Switches every skill button object off and on again, so each re-runs its OnEnable setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISkill : MonoBehaviour {
	public GameObject[] btnSkillGroup;
	void ButtonRefresh() {
		for(int i=0;i< btnSkillGroup.Length;i++) {
			btnSkillGroup[i].SetActive(false);
			btnSkillGroup[i].SetActive(true);
		}
	}
}
