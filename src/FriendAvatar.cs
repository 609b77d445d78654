using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A friend's picture and name, shown on the map and in leaderboards.
/// </summary>
public class FriendAvatar : MonoBehaviour
{
	public Text nameText;
	public RawImage rawImage;

	public void SetName(string name)
	{
		nameText.text = name;
	}
}
