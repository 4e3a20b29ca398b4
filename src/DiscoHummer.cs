/*
 * Runs a timed disco event on a clickable object. Clicking opens the disco panel with the camera
 * on it, and StartDisco swaps the model and adds the UI layer. Three seconds later the active
 * phase starts music, animation and a once-per-second countdown that ends in StopDisco. Tuning
 * values come from game parameters at initialization. ChangeHummerModel toggles rather than sets,
 * so StartDisco and StopDisco must alternate.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class DiscoHummer : ClickableComponent {

	public enum State{
		IDLE,
		ACTIVE
	}

	private State _state;
	private int _duration;
	private int _minutesOfferValid;
	private float _productionBonus;
	private int _priceNextActivation;
	private int _price;
	private int _timeLeft;
	private GameObject _model;

	protected override void OnGameInitialized () {
		_duration = GameController.parameters.GetParam<int>("General", "DISCO_DURATION_TIME", Params.VALUE);
		_minutesOfferValid = GameController.parameters.GetParam<int>("General", "DISCO_MINUTES_OFFER_VALID", Params.VALUE);
		_priceNextActivation = GameController.parameters.GetParam<int>("General", "DISCO_PRICE_NEXT_ACTIVATION", Params.VALUE);
		_productionBonus = GameController.parameters.GetParam<float>("General", "DISCO_PRODUCTION_BONUS", Params.VALUE);
		_model = transform.Find("Model").gameObject;

		TimeSpan span = new TimeSpan(0, _minutesOfferValid, 0);
		// Stores the time the offer ends, now plus the valid minutes, as a local-time string.
		Utils.SaveDiscoHummerLeaveDate((DateTime.Now + span).ToString());
	}

	public override bool OnClick (PointerEventData eventData)
	{
		UIController.instance.ShowDiscoPanel(this, delegate (Panel p) {
			CameraController.instance.LockOnTarget(gameObject, p.GetScreenFreeSpace());
		});

		return true;
	}

	public void StartDisco() {
		UIController.instance.AddDiscoLayer();
		ChangeHummerModel();
		Invoke("StartOthers", 3);
	}
	
	private void StartOthers(){
		_state = State.ACTIVE;
		_timeLeft = _duration;
		// _price starts at 0 and grows by one step per activation.
		_price += _priceNextActivation;
		GetComponent<Animator>().Play("DiscoHummer");
		
		Events.Trigger(GameEvent.Type.DISCO_START, null);
		
		GetComponent<AudioSource>().Play();
		
		// A delay of 0 runs the first step at once, so with a duration of 3 the countdown reaches
		// 0 and stops on the third call, about 2 seconds in.
		InvokeRepeating( "DiscoStep", 0, 1 );
	}
	
	public void StopDisco() {
		ChangeHummerModel();
		
		_state = State.IDLE;
		GetComponent<Animator>().Play("IdleState");
		
		Events.Trigger(GameEvent.Type.DISCO_END, null);
		
		CancelInvoke("DiscoStep");
		
		UIController.instance.RemoveDiscoLayer();
		
		GetComponent<AudioSource>().Stop();
	}
	
	private void DiscoStep(){
		_timeLeft--;
		
		if(timeLeft <= 0){
			StopDisco();
			return;
		}
		
		AnimateNote();
	}
	
	private void AnimateNote(){
	}
	
	public bool DiscoStarted(){
		return _state == State.ACTIVE;
	}

	public int duration {
		get {
			return _duration;
		}
	}

	public int minutesOfferValid {
		get {
			return _minutesOfferValid;
		}
	}

	public float productionBonus {
		get {
			return _productionBonus;
		}
	}

	public int priceNextActivation {
		get {
			return _priceNextActivation;
		}
	}

	public int price {
		get {
			return _price;
		}
	}

	public int timeLeft {
		get {
			return _timeLeft;
		}
	}

	private void ChangeHummerModel(){
		_model.SetActive(!_model.activeSelf);
	}
}
