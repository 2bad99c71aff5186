using UnityEngine;

/// <summary>
/// Tells the player what was just given to them: a title, the credits and, when there are any, the
/// keys. The credits have already been added by the caller. The close button hides it.
/// </summary>
public class ItemsGrantedWindow : MonoBehaviour
{
	[SerializeField] private UILabel titleLabel;
	[SerializeField] private UILabel creditsLabel;
	[SerializeField] private UILabel keysLabel;
	[SerializeField] private UIButton closeButton;

	/// <summary>
	/// Fills the popup view's window and queues it.
	/// </summary>
	public static void Show(string title, int credits, int keys)
	{
		ItemsGrantedWindow window = ConnectionlessPopupManager.GetWindow<ItemsGrantedWindow>();
		if (window != null)
		{
			window.titleLabel.text = title;
			window.creditsLabel.text = credits.ToString(Game.numberFormat);
			window.keysLabel.text = keys.ToString(Game.numberFormat);
			NGUITools.SetActive(window.keysLabel.gameObject, keys > 0);
		}
		ConnectionlessPopupManager.EnableWindow<ItemsGrantedWindow>(Priority.High, true);
	}

	private void Awake()
	{
		UIEventListener.Get(closeButton.gameObject).onClick += OnCloseClicked;
	}

	private void OnCloseClicked(GameObject sender)
	{
		NGUITools.SetActive(gameObject, false);
	}
}
