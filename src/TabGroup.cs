/// <summary>
/// The tab row of a panel or view: a group of checkable tab buttons.
/// </summary>
public class TabGroup : CheckableButtonGroup {
}
