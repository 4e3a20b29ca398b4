/// <summary>
/// The daily rewards component (GameController.dailyRewards); no script uses a member of it.
/// </summary>
public class DailyRewards : LazyMonoBehaviour
{
}
