using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Two icon and label pairs exposed as public fields.
/// </summary>
public class IconButton : MonoBehaviour {

  public RawImage Icon;
  public Text Text;
  public RawImage Icon1;
  public Text Text1;
  
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
