/*
 * A treasure casket that stays kinematic until Drop hands it to physics. After that, its first
 * collision with anything outside the Animals layer opens it, spawns pooled dust, plays a sound,
 * raises BIRD_TREASURE_COLLECTED, logs analytics and collects the reward. It then returns to the
 * pool after short delays. OnEnable resets every flag and visual so a pooled casket can drop
 * again.
 */
using UnityEngine;

/// <summary>
/// Bounces when dropped and plays sound
/// </summary>
public class WildAnimalTreasure : MonoBehaviour {
	private GameObject _casketClosed;
	private GameObject _casketOpened;
	private Reward _reward;
	private bool _collected;

	private Rigidbody _rigidbody;
	private Collider _itemCollider;
	private int _animalLayer;

	private void Awake() {
		_casketClosed = transform.Find("CasketClosed").gameObject;
		_casketOpened = transform.Find("CasketOpened").gameObject;
		_animalLayer = LayerMask.NameToLayer("Animals");
		_itemCollider = GetComponent<Collider>();
		_rigidbody = GetComponent<Rigidbody>();
	}

	private void OnEnable() {
		_collected = false;
		_itemCollider.enabled = true;
		// Kinematic until Drop, so the collision check ignores hits while the casket is carried.
		_rigidbody.isKinematic = true;
		_rigidbody.interpolation = RigidbodyInterpolation.None;
		_casketClosed.SetActive(true);
		_casketOpened.SetActive(false);
	}

	private void OnCollisionEnter(Collision collision) {
		// Fires once per drop because _collected is set first.
		if (collision.collider.gameObject.layer != _animalLayer && !_collected && !_rigidbody.isKinematic) {
			_collected = true;
			// Disables the collider after 0.5 s and returns the casket to the pool 1 s after that.
			Invoke("DestroyItem", .5f);
			ObjectPool.GetObjectAsync<GameObject>(Prefabs.DROP_DUST, (go) => {
				var ps = go.GetComponent<ParticleSystem>();
				ps.transform.position = transform.position;
				ps.Play();
				// The dust returns to the pool after 3 s.
				ObjectPool.Dispose(go, 3.0f);
			});
			new RegularImpactSound(3f).Trigger(gameObject);
			_casketClosed.SetActive(false);
			_casketOpened.SetActive(true);
			Events.Trigger(GameEvent.Type.BIRD_TREASURE_COLLECTED, this);
			if (_reward != null && _reward.items.Count > 0) {
				MyGameAnalytics.LogResourceGet(_reward.items[0], MyGameAnalytics.RESOURCE_FLOW_WAY.BirdTreasure);
			}
			_reward.Collect(transform.position, true, "claimReward");
		}
	}

	private void DestroyItem() {
		_itemCollider.enabled = false;
		ObjectPool.Dispose(gameObject, 1f);
	}

	public void Drop() {
		_rigidbody.isKinematic = false;
		_rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		// Detaches while keeping its world position so it falls from where it was carried.
		transform.SetParent(null, true);
	}

	public void SetReward(Reward reward) {
		this._reward = reward;
	}

	public Reward reward {
		get { return _reward; }
	}
}
