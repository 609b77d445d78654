using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A leaderboard of rows, with a loading state and a connect prompt shown in its place.
/// </summary>
public class LevelLeaderboard : MonoBehaviour
{
	[System.Serializable]
	public class Row
	{
		public GameObject root;
		public Text nameText;
		public Text scoreText;
		public Text rankText;
		public FriendAvatar avatar;
	}

	public GameObject board;
	public GameObject loadingObject;
	public GameObject connectObject;
	public Text titleText;
	public Row[] rows;

	/// <summary>
	/// Time the player's new score takes to roll up.
	/// </summary>
	public float scoreRollTime = 1f;

	private Leaderboard _leaderboard;

	public void SetToLoadingState()
	{
		SetState(false, true, false);
	}

	public void SetToConnectState()
	{
		SetState(false, false, true);
	}

	public void HideLeaderboard()
	{
		SetState(false, false, false);
	}

	/// <summary>
	/// Fills one row per entry; rows beyond the entries are hidden.
	/// </summary>
	public void SetLeaderboard(Leaderboard leaderboard)
	{
		_leaderboard = leaderboard;

		for (int i = 0; i < rows.Length; i++)
		{
			bool used = i < leaderboard.entries.Count;
			rows[i].root.SetActive(used);
			if (!used)
				continue;

			Leaderboard.Entry entry = leaderboard.entries[i];
			rows[i].nameText.text = entry.playerName;
			rows[i].scoreText.text = entry.value.ToString();
			rows[i].rankText.text = entry.rank.ToString();
			PlayerData.GetUserFacebookTexture(entry.facebookId, rows[i].avatar.rawImage);
		}

		SetState(true, false, false);
	}

	public void SetLevelLeaderboard(Leaderboard leaderboard, int levelIndex)
	{
		titleText.text = "Stage " + (levelIndex + 1);
		SetLeaderboard(leaderboard);
	}

	/// <summary>
	/// When the new score beats the old one, the player's row rolls up from the old score to the new.
	/// </summary>
	public void SetAndAnimateNewLevelScoreIfHigher(int newScore, int oldScore)
	{
		if (newScore <= oldScore || _leaderboard == null)
			return;

		for (int i = 0; i < rows.Length && i < _leaderboard.entries.Count; i++)
		{
			Leaderboard.Entry entry = _leaderboard.entries[i];
			if (entry.facebookId != PlayerData.FacebookUserID())
				continue;

			entry.value = newScore;
			Text scoreText = rows[i].scoreText;
			LeanTween.value(gameObject, val => scoreText.text = Mathf.RoundToInt(val).ToString(), oldScore, newScore, scoreRollTime);
			return;
		}
	}

	void SetState(bool boardShown, bool loading, bool connect)
	{
		board.SetActive(boardShown);
		loadingObject.SetActive(loading);
		connectObject.SetActive(connect);
	}
}
