using UnityEngine;
using UnityEngine.UI;

public class QuestionScriptViewController : MonoBehaviour {

	/// <summary>
	/// Not used by this class's code.
	/// </summary>
	[SerializeField]
	private GameObject m_ContentRoot = null;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
