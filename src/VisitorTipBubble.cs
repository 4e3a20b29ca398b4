/*
 * Speech bubble anchored above a farm visitor. Clicking it opens the visitor's quest, and it can
 * dismiss itself once a chosen game event fires. SetText and SetDismissEvent return the bubble so
 * calls can be chained after it is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisitorTipBubble : FloatingBubble {

	private FarmVisitor _visitor;
	private Text _text;
	private GameEvent.Type _dismissEvent;

	public GameEvent.Type dismissEvent { get { return _dismissEvent; } }

	public VisitorTipBubble() {}

	protected override void Awake() {
		base.Awake();
		_text = transform.Find("Bubble/Text").GetComponent<Text>();
		Utils.SetListener(GetComponentInChildren<Button>().onClick, OnClick);
		// The bubble ignores outside taps and global bubble behaviour, so only its button or the
		// dismiss event closes it.
		dismissOutside = false;
		ignoreGlobalBehaviour = true;
	}

	protected override void ApplyObject(object obj) {
		base.ApplyObject(obj);
		_visitor = (obj as FarmVisitor);
	}

	protected override Transform GetAnchor(object contextObj) {
		// contextObj must be a FarmVisitor, because the anchor is its model's transform.
		return (contextObj as FarmVisitor).visitorModel.transform;
	}

	public VisitorTipBubble SetText(string text) {
		_text.text = text;
		return this;
	}
	
	public VisitorTipBubble SetDismissEvent(GameEvent.Type ev) {
		_dismissEvent = ev;
		// Each call registers one more listener. Only the latest event type is remembered for
		// unregistering.
		Events.Register(OnDismissEvent, ev);
		return this;
	}
	
	private void OnClick() {
		if(_visitor != null && _visitor.farmEvent != null) {
			// When farmEvent is not a Quest, the cast gives null and null is passed to the panel.
			var quest = _visitor.farmEvent as Quest;
			UIController.instance.ShowQuestPanel(quest);
		}
	}
	
	private void OnDismissEvent(GameEvent ev) {
		// The listener is removed before Dismiss, so the bubble reacts only to the first matching
		// event.
		Events.Unregister(OnDismissEvent, _dismissEvent);
		Dismiss();
	}
}
