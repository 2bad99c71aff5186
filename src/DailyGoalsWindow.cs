using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popup listing the day's goals, one row each: the goal's text, its progress and reward, a collect
/// button once it is completed and, for goals with a button, one that runs the goal's action.
/// </summary>
public class DailyGoalsWindow : MonoBehaviour
{
	public DailyGoals header;
	public UILabel[] descriptionLabels;
	public UILabel[] progressLabels;
	public UILabel[] rewardLabels;
	public GameObject[] collectButtons;
	public GameObject[] actionButtons;

	private List<GoalInfo> goals;

	private void OnEnable()
	{
		for (int i = 0; i < collectButtons.Length; i++)
		{
			UIEventListener.Get(collectButtons[i]).onClick += OnCollectClick;
			UIEventListener.Get(actionButtons[i]).onClick += OnActionClick;
		}
		Refresh();
	}

	private void OnDisable()
	{
		for (int i = 0; i < collectButtons.Length; i++)
		{
			UIEventListener.Get(collectButtons[i]).onClick -= OnCollectClick;
			UIEventListener.Get(actionButtons[i]).onClick -= OnActionClick;
		}
	}

	/// <summary>Shows the goals' current state; called again when goals change while the window is up.</summary>
	public void Refresh()
	{
		goals = DailyGoalsManager.Instance.DailyGoals;
		int completed = 0;

		for (int i = 0; i < descriptionLabels.Length; i++)
		{
			// Rows beyond the day's goals stay empty.
			if (i >= goals.Count)
			{
				descriptionLabels[i].text = string.Empty;
				progressLabels[i].text = string.Empty;
				rewardLabels[i].text = string.Empty;
				NGUITools.SetActive(collectButtons[i], false);
				NGUITools.SetActive(actionButtons[i], false);
				continue;
			}

			GoalInfo goal = goals[i];
			if (goal.completed)
			{
				completed++;
			}
			descriptionLabels[i].text = DailyGoalsManager.Instance.Helper.getTaskLocalization(ref goal);
			progressLabels[i].text = Math.Min(goal.progress, goal.GoalValue).ToString("#,##0") + "/" + goal.GoalValue.ToString("#,##0");
			rewardLabels[i].text = goal.reward.ToString("#,##0");
			NGUITools.SetActive(collectButtons[i], goal.completed && !goal.collected);
			NGUITools.SetActive(actionButtons[i], !goal.completed && goal.uiType != GoalUIType.Text);
		}

		header.goalsCompletedLabel.text = completed + "/" + goals.Count;
	}

	private void OnCollectClick(GameObject sender)
	{
		DailyGoalsManager.Instance.CollectReward(goals[Array.IndexOf(collectButtons, sender)]);
		Refresh();
	}

	private void OnActionClick(GameObject sender)
	{
		DailyGoalsManager.Instance.Helper.dispatchAction(goals[Array.IndexOf(actionButtons, sender)].identifier);
	}

	private void CloseWindow()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
