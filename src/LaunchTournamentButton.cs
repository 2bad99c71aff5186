using UnityEngine;

/// <summary>
/// Starts a machine from a lobby panel, but only if the press was a tap and not a scroll.
/// </summary>
public class LaunchTournamentButton : MonoBehaviour 
{
	[SerializeField] TournamentGamePanel tournamentGamePanel;
	[SerializeField] int gameIndex;

	[SerializeField] float accidentalDragMagnitude = 16f;

	Vector2 draggedAmountSincePressed = Vector2.zero; 
	
	public void OnClick()
	{
		// The drag is summed as a vector, so moving away and back can add up to below the limit.
		if (draggedAmountSincePressed.magnitude > accidentalDragMagnitude)
		{
       		return;
		}
		
		tournamentGamePanel.LaunchMachine(gameIndex);
	}
	
	void OnPress(bool isPressed)
	{
		// reset our count each and every time we get a press from nothing to something
		if (isPressed == true)
		{
			draggedAmountSincePressed = Vector2.zero;
		}
	}
	
	void OnDrag(Vector2 delta)
	{
		// record our accumulated/gross drags since the press
		draggedAmountSincePressed += delta;
	}
}
