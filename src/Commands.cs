using System.Text;
using Wenzil.Console;

/// <summary>
/// The game's own console commands, registered in the developer console when it is enabled:
/// network status always, and the debug helpers of GameController as cheats.
/// </summary>
public static class Commands
{
	/// <summary>Registers the informational commands.</summary>
	public static void EnableCommands()
	{
		Register(NetStat.name, NetStat.description, NetStat.usage, NetStat.Execute);
	}

	/// <summary>Registers the commands that change or test the game state.</summary>
	public static void EnableCheats()
	{
		Register(TestFish.name, TestFish.description, TestFish.usage, TestFish.Execute);
		Register(TestDuties.name, TestDuties.description, TestDuties.usage, TestDuties.Execute);
		Register(TestTrainOrders.name, TestTrainOrders.description, TestTrainOrders.usage, TestTrainOrders.Execute);
	}

	private static void Register(string name, string description, string usage, ConsoleCommandCallback callback)
	{
		ConsoleCommandsDatabase.RegisterCommand(name, description, usage, callback);
	}

	/// <summary>Network and backend state: why the game is offline, if it is.</summary>
	public static class NetStat
	{
		public static readonly string name = "netstat";
		public static readonly string description = "Shows the network and backend status.";
		public static readonly string usage = "netstat";

		public static string Execute(params string[] args)
		{
			var text = new StringBuilder();
			text.AppendFormat("Network available: {0}\n", BackendManager.isNetworkAvailable);
			text.AppendFormat("Backend available: {0}", BackendManager.IsBackendAvailable);
			BackendManager manager = BackendManager.instance;
			if (manager != null && !BackendManager.IsBackendAvailable)
			{
				text.AppendFormat("\nOffline reason: {0}\n{1}", manager.offlineReason, manager.offlineReasonText);
			}
			return text.ToString();
		}
	}

	/// <summary>Upgrades every fishing rod and sector and logs generated fish.</summary>
	public static class TestFish
	{
		public static readonly string name = "testfish";
		public static readonly string description = "Upgrades all fishing rods and sectors and generates test fish (stops saving).";
		public static readonly string usage = "testfish";

		public static string Execute(params string[] args)
		{
			GameController.instance.TestFish();
			return "Fishing test done, see the log.";
		}
	}

	/// <summary>Runs the duty generator's test.</summary>
	public static class TestDuties
	{
		public static readonly string name = "testduties";
		public static readonly string description = "Runs the daily duty generator test.";
		public static readonly string usage = "testduties";

		public static string Execute(params string[] args)
		{
			GameController.instance.TestDuties();
			return "Duty test done, see the log.";
		}
	}

	/// <summary>Generates and logs train orders.</summary>
	public static class TestTrainOrders
	{
		public static readonly string name = "testtrainorders";
		public static readonly string description = "Generates train orders and logs them.";
		public static readonly string usage = "testtrainorders";

		public static string Execute(params string[] args)
		{
			GameController.instance.TestTrainOrders();
			return "Train orders generated, see the log.";
		}
	}
}
