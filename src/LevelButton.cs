/*
 * Map button for one level. It stays locked and cannot be tapped until SetUnlocked. After that, a
 * tap selects the level, opens the level menu, or starts the level when its menu is already open.
 * It also holds up to maxAvatars friend avatars and drops its selection halo when another level
 * becomes current.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(TapCollider))]
public class LevelButton : MonoBehaviour
{
	public int levelIndex;
	public Color lockedTextColor = Color.red;
	public Color unlockedTextColor = Color.cyan;
	public Material unlockedMaterial;
	public GameObject selectedHalo;
	public Image unlockedImage;
	public MeshRenderer meshRenderer;
	public Text levelText;
	public RectTransform avatarContainer;

	private TapCollider _tapCollider;
	private int _avatarCount;
	public int maxAvatars = 3;

	public bool AddAvatar (FriendAvatar avatar)
	{
		// Returning false lets the caller keep this avatar and place it on another button.
		if (_avatarCount >= maxAvatars)
			return false;

		avatar.transform.SetParent(avatarContainer, false);
		_avatarCount++;
		return true;
	}

	void OnEnable ()
	{
		_tapCollider = GetComponent<TapCollider>();
		_tapCollider.OnTapClick += LoadLevel;
		_tapCollider.OnTapDown += TapDown;
		// Taps are ignored until SetUnlocked enables the collider.
		_tapCollider.tapCollider.enabled = false;
		levelText.color = lockedTextColor;
	}

	void TapDown ()
	{
		EventSystem.current.SetSelectedGameObject(gameObject);
	}

	void Start ()
	{
		levelText.text = (levelIndex + 1).ToString();
	}

	void Update ()
	{
		if (selectedHalo.activeInHierarchy && ApplicationManager.instance.currentLevelIndex != levelIndex)
			Deselect();
	}

	private void LoadLevel ()
	{
		EventSystem.current.SetSelectedGameObject(null);
		if (MapCamera.instance)
		{
			if (PlayerData.GetLifeCount() > 0)
			{
				// A tap on the level already shown in the open menu plays it. If the menu is open
				// for another level, only the camera and the halo move.
				if (MenuManager.instance.levelMenu.IsShown() && ApplicationManager.instance.currentLevelIndex == levelIndex)
					MenuManager.instance.levelMenu.Play();
				else if (!MenuManager.instance.levelMenu.IsShown())
				{
					ApplicationManager.instance.SelectLevel(levelIndex);
					MenuManager.instance.levelMenu.Open();
					MainMenuManager.instance.levelButtonSpawner.lastSelectedLevelButton = this;
				}

				MainMenuManager.instance.mapCamera.SetTargetZ(transform.position.z);
				selectedHalo.SetActive(true);
			}
			else 
			{
				// With no lives left, the lives menu opens instead.
				MenuManager.instance.menuLives.Open();
			}

		}
	}

	public void SetUnlocked ()
	{
		_tapCollider.tapCollider.enabled = true;
		levelText.color = unlockedTextColor;
		meshRenderer.material = unlockedMaterial;
		unlockedImage.gameObject.SetActive(true);
	}

	public void Deselect ()
	{
		selectedHalo.SetActive(false);
	}

}
