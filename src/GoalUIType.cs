/// <summary>
/// How a daily goal shows in the goals window: a text only, or with a button that runs the goal's
/// action.
/// </summary>
public enum GoalUIType
{
	Text,
	DefaultButton,
	FacebookButton,
	TwitterButton
}
