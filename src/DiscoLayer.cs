/*
 * Tints a Light found in the scene toward random colours while the disco layer exists, and resets
 * it on Destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiscoLayer : MonoBehaviour {

	private Light _light;
	private Image _discoBall;
	private Color _targetColor;
	private float _speed;

	// Use this for initialization
	void Start () {
		_targetColor = new Color(0.5f, 0.2f, 0.5f, 0.5f);
		_light = GameObject.FindObjectOfType<Light>();
		_discoBall = transform.Find("DiscoBall").GetComponent<Image>();
		Invoke( "ChangeColor", 3 );
	}

	void ChangeColor() {
		// Picks a new target and speed, then reschedules itself every 0.5 to 2 seconds until the
		// object is destroyed.
		_speed = Random.Range(2f, 5f);
		
		_targetColor.a = Random.Range(0.2f, 0.6f);
		_targetColor.r = Random.Range(0f, 1f);
		_targetColor.g = Random.Range(0f, 1f);
		_targetColor.b = Random.Range(0f, 1f);
		
		Invoke("ChangeColor", Random.Range(0.5f, 2f));
	}

	// Update is called once per frame
	void Update () {
		// Speed stays 0 until the first ChangeColor, 3 seconds in. After that, each frame moves
		// the colour by a fraction of deltaTime times speed toward the target: 8% at speed 4 and
		// 0.02 s.
		if(_speed > 0){
			float a = Mathf.Lerp (_light.color.a, _targetColor.a, Time.deltaTime * _speed);
			float r = Mathf.Lerp (_light.color.r, _targetColor.r, Time.deltaTime * _speed);
			float g = Mathf.Lerp (_light.color.g, _targetColor.g, Time.deltaTime * _speed);
			float b = Mathf.Lerp (_light.color.b, _targetColor.b, Time.deltaTime * _speed);
			
			_light.color = new Color(r, g, b, a);
		}
	}

	public void Destroy(){
		_discoBall.GetComponent<Animator>().Play("DiscoBallLeave");
		Destroy (gameObject);
		
		_light.color = new Color(1f, 1f, 1f, 0f);
		
		Destroy(_discoBall.gameObject, 3);
	}
}
