using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Building production with a queue: recipes wait in line and start one after another, each
/// finished product going straight to the storage.
/// </summary>
public class QueuedProductionController : BuildingProductionController
{
	private List<Recipe> _queue = new List<Recipe>();

	public override void Awake()
	{
		base.Awake();
		SetAutoFinalize(true);
		SetAutoStart(true);
	}

	public List<Recipe> queue
	{
		get { return _queue; }
	}

	/// <summary>
	/// Takes the recipe's ingredients, then starts it at once when idle, otherwise puts it at the
	/// end of the queue.
	/// </summary>
	public void Enqueue(Recipe recipe)
	{
		RecipesManager.RemoveIngredientsFromStorage(recipe.ingredients);
		if (IsIdle())
		{
			StartProduction(recipe);
		}
		else
		{
			_queue.Add(recipe);
		}
		Events.Trigger(GameEvent.Type.PRODUCTION_ENQUEUED, this);
	}

	/// <summary>
	/// The next queued recipe, or null when the queue is empty (production then stops).
	/// </summary>
	public override Recipe GetNextRecipe()
	{
		if (_queue.Count == 0)
		{
			return null;
		}
		Recipe next = _queue[0];
		_queue.RemoveAt(0);
		return next;
	}

	/// <summary>
	/// Seconds until the current product and every queued one are done.
	/// </summary>
	public int productionTimeForWholeQueue
	{
		get { return GetSecondsLeft() + _queue.Sum(r => r.productionTime); }
	}

	/// <summary>
	/// Catch-up after an absence: each finished recipe takes the next from the queue, and
	/// production stops when the queue is empty; the time left advances the recipe in progress.
	/// </summary>
	protected override void RestoreProductionState()
	{
		double away = Math.Max(0.0, Utils.CurrentTimeSeconds() - _lastProgressTime);
		while (IsInProduction() && CanProduce() && away >= (1f - _productionProgress) * productionTime)
		{
			away -= (1f - _productionProgress) * productionTime;
			_productionProgress = 1f;
			OnProductionFinished();
		}
		if (IsInProduction() && CanProduce())
		{
			_productionProgress += (float)away / productionTime;
		}
	}

	public override void OnReset()
	{
		base.OnReset();
		_queue.Clear();
	}

	/// <summary>
	/// Order: the base state, then the number of queued recipes and their product type names.
	/// </summary>
	public override void WriteState(ES2Writer writer)
	{
		base.WriteState(writer);
		writer.Write(_queue.Count);
		foreach (Recipe r in _queue)
		{
			writer.Write(r.product.type.Name);
		}
	}

	public override void ReadState(StateReader reader)
	{
		base.ReadState(reader);
		_queue.Clear();
		int count = reader.Read<int>();
		for (int i = 0; i < count; i++)
		{
			_queue.Add(RecipesManager.GetRecipe(Type.GetType(reader.Read<string>())));
		}
	}
}
