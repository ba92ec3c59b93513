using UnityEngine;

/// <summary>
/// Unity serializes these public fields, so each min/max pair is set per object in the inspector.
/// </summary>
public class CityArea : MonoBehaviour {
  public int min_picklock;
  public int max_picklock;
  public int min_window;
  public int max_window;
  public int min_fireescape;
  public int max_fireescape;
  public int min_roof;
  public int max_roof;
  public int min_bribe;
  public int max_bribe;
  public int min_shootlock;
  public int max_shootlock;
  public string landlord;
  
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
