using UnityEngine;

public class RecordAnimation : MonoBehaviour {
	
	public GameObject Point;
	public float Speed;
	
	private float _nextUpdate = 0.0f;
	
	// Use this for initialization
	void Start () {
		// _nextUpdate is zero here, so the first toggle is due at once.
		_nextUpdate = Time.time + _nextUpdate;
		Point.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
		if(_nextUpdate < Time.time){
			// Speed is the seconds between toggles of Point, so it blinks.
			_nextUpdate = Time.time + Speed;
			Point.SetActive(!Point.activeSelf);
		}
	}
}
