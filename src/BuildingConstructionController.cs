/*
 * Times a building's construction from a start timestamp and drives its visual progress:
 * scaffolding for single-model builds, swapped stage models for staged ones. On completion it
 * loads the level model and calls back into the Building. Building.StartConstruction calls
 * Construct. Saves hold only the start time, and ReadState replays Build, finishing instantly when
 * the build is already done. A start time of 0 means nothing is in progress, which GetProgress
 * reports as finished.
 */
using System;
using System.Collections;
using UnityEngine;

public class BuildingConstructionController : MonoBehaviour, SerializableObject {
	private Building _building;
	private Scaffolding _scaffolding;
	private float _constructionProgress;
	private double _constructionStartTime;
	private bool _serializedConstruction;
	private bool _stagedConstruction;
	/// <summary>
	/// Maps remaining seconds to a rush price; OverrideRushPriceProvider can replace it.
	/// </summary>
	private Func<int,int> _rushPriceProvider = Utils.GetRushPrice;

	private void Awake()
	{
		_building = gameObject.GetComponent<Building>();
		// Fixed at Awake from the building's stage count.
		_stagedConstruction = _building.GetConstructionStagesCount() > 0;
	}

	public void Construct( bool constructInstantly )
	{
		_constructionStartTime = Utils.CurrentTimeSeconds();
		Build( constructInstantly );
	}

	public void OverrideRushPriceProvider(Func<int,int> provider)
	{
		_rushPriceProvider = provider;
	}

	private void Build(bool constructInstantly)
	{
		// display already constructed building instantly (e.g. Test map)
		if ( constructInstantly || _building.GetConstructionTime() == 0)
		{
			ConstructInstantly();
		}
		else
		{
			// The start sound plays only for fresh, non-staged builds, not for ones restored from
			// a save.
			if ( !_serializedConstruction && !_stagedConstruction )
			{
				SoundManager.instance.Play( "constructionStarted", gameObject );
			}
			StartCoroutine(Construction());
		}
	}

	/// <summary>
	/// Clearing the start time makes GetProgress return 1, so the running coroutine's loop exits on
	/// its next check and finishes the build.
	/// </summary>
	public void RushConstruction( ProductCount price )
	{
		_constructionProgress = 1f;
		_constructionStartTime = 0;

		if ( price != null )
		{
			MyGameAnalytics.LogResourceSpend( price, MyGameAnalytics.RESOURCE_FLOW_WAY.ProductOrResource, _building.GetType().ToString() );
		}
		Events.Trigger(GameEvent.Type.BUILDING_CONSTRUCTION_RUSHED, _building);
	}

	private IEnumerator Construction()
	{
		float timer = 0.1f;
		int prevStage = 0;
		int constructionStagesCount = _building.GetConstructionStagesCount();

		if ( !_stagedConstruction )
		{
			ObjectPool.GetObjectAsync<GameObject>( Prefabs.SCAFFOLDING, obj => 
			{
				_scaffolding = obj.GetComponent<Scaffolding>();
				_scaffolding.Attach( _building );
			} );

			_building.ApplyModel( Prefabs.GetBuildingLevel( _building, 1 ) );
		}
		else
		{
			_building.ApplyModel( null ); // unload building level 1 part of the map
		}

		var wait = new WaitForSeconds(timer);
		// Polls every 0.1 seconds until progress reaches 1.
		while (_constructionProgress < 1f) {
			_constructionProgress = GetProgress();
			if ( _stagedConstruction )
			{
				// Stages are 1-based: with 4 stages, progress 0.6 gives stage 3; progress 1 would
				// give 5, which the bound check skips.
				int currentStage = (int)(_constructionProgress * constructionStagesCount) + 1;
				if ( currentStage != prevStage && currentStage <= constructionStagesCount)
				{
					prevStage = currentStage;
					_building.ApplyModel( Prefabs.GetConstructionStage( _building, prevStage ) );
				}
			}
			else
			{
				if ( _scaffolding != null )
				{
					_scaffolding.OnConstructionProgress(_constructionProgress);
				}
			}
			yield return wait;
		}
		OnConstructionFinished();
	}

	private void OnConstructionFinished()
	{
		_constructionStartTime = 0;
		_building.ApplyModel(Prefabs.GetBuildingLevel(_building, _building.currentLevel), () =>
		{
			_building.OnConstructionFinished();
		});
		if (_scaffolding != null)
		{
			_scaffolding.Finish();
		}
		if (_building.GetConstructionTime() == 0)
		{
			Events.Trigger(GameEvent.Type.BUILDING_FINISHED, _building);
		}
		else
		{
			Events.Trigger(GameEvent.Type.BUILDING_CONSTRUCTION_FINISHED, _building);
		}
	}

	public float GetProgress()
	{
		if (_constructionStartTime == 0)
		{
			return 1f;
		}
		else
		{
			// e.g. 30 seconds into a 120-second build gives 0.25; the result is clamped to 0..1.
			return Mathf.Clamp01((float)(Utils.CurrentTimeSeconds() - _constructionStartTime) / _building.GetConstructionTime());
		}
	}
	
	public int GetSecondsLeft()
	{
		if (_constructionProgress < 1f)
		{
			// Uses the progress cached by the coroutine, rounded up; e.g. a 120-second build at
			// 0.25 leaves 90.
			return Mathf.CeilToInt(_building.GetConstructionTime() - _building.GetConstructionTime()*_constructionProgress);
		}
		else
		{
			return 0;
		}
	}

	public bool IsCompleted()
	{
		return GetProgress() >= 1f;
	}

	public int GetRushPrice()
	{
		// Remaining seconds from the cached progress are rounded before they are priced.
		return _rushPriceProvider(Mathf.RoundToInt(_building.GetConstructionTime() * (1f - _constructionProgress)));
	}
	
	private void ConstructInstantly()
	{
		// A build restored from a save only loads the current level model and notifies the
		// building, with no finish events or experience; a fresh instant build runs the full
		// finish and grants experience.
		if (_serializedConstruction)
		{
			// model for CURRENT level -> level 1 for just dragged staged building
			if (_building.HasMultipleModels())
			{
				_building.ApplyModel(Prefabs.GetBuildingLevel(_building, _building.currentLevel), () =>
				{
					_building.OnConstructionFinished();
				});
			}
		}
		else
		{
			OnConstructionFinished();
			_building.ClaimExpForConstruction();
		}
	}

	public virtual void WriteState(ES2Writer writer)
	{
		writer.Write(_constructionStartTime);
	}

	public virtual void ReadState(StateReader reader)
	{
		_constructionStartTime = reader.Read<double>();
		_serializedConstruction = true;
		// Finishes instantly when the saved time has elapsed, the level is above 1, or the saved
		// state was usable; otherwise construction resumes from the saved start.
		Build(GetProgress() >= 1f || _building.currentLevel > 1 || _building.constructionReady);
	}

	/// <summary>
	/// Clears the scaffolding and timing so the next Construct starts fresh.
	/// </summary>
	public void OnReset()
	{
		if ( _scaffolding != null )
		{
			ObjectPool.Dispose( _scaffolding.gameObject, 0f );
			_scaffolding = null;
		}
		_constructionStartTime = 0;
		_serializedConstruction = false;
		_constructionProgress = 0f;
	}

	public bool serializedConstruction
	{
		get { return _serializedConstruction; }
	}

	public bool stagedConstruction
	{
		get { return _stagedConstruction; }
	}
}
