using UnityEngine;
using System.Collections;

/// <summary>
/// Counts of the level being played: moves, coins this move and this level, super-mode coins and
/// the value-shot bonus. One object in the always-loaded scene, shared by MenuManager and
/// LevelManager; ApplicationManager resets it before each scene load.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class PlayerStatus : MonoBehaviour
{
	#region Public Variables

	public int moveIndex;
	public int collectiblesThisMove;
	public int collectiblesCollected;
	public int superModeCollectiblesCollected;
	/// <summary>
	/// Sum of the value-shot extras earned this level, added to the final score.
	/// </summary>
	public int bonusScore;
	public bool gateOpened;

	public BonusPerRound bonusPerRound;

	[Header("Combo display")]
	public ComboText comboText;
	/// <summary>
	/// Sprites of the digits 0 to 9.
	/// </summary>
	public Sprite[] digitSprites;
	public float comboShowTime = 1.5f;

	public AudioClip gemSound;

	#endregion

	#region Private Variables

	AudioSource _audio;
	bool _moveEnded;

	#endregion

	#region Core Methods

	void OnEnable()
	{
		_audio = GetComponent<AudioSource>();
	}

	#endregion

	#region Shared Methods

	/// <summary>
	/// Clears the level's counts; called before each scene load.
	/// </summary>
	public void Reset()
	{
		moveIndex = 0;
		collectiblesThisMove = 0;
		collectiblesCollected = 0;
		superModeCollectiblesCollected = 0;
		bonusScore = 0;
		gateOpened = false;
		HideCombo();
	}

	public void ResetMove()
	{
		collectiblesThisMove = 0;
		_moveEnded = false;
	}

	/// <summary>
	/// End of a move: the best value shot met this move gives its extra, sound and combo display.
	/// Then, with no moves left, the moves menu opens and the level stops until moves are bought.
	/// </summary>
	public void OnPlayerStopped()
	{
		// A teleport restarts the player's stop check, so a move may report its end twice; it counts once.
		if(_moveEnded)
		{
			return;
		}
		_moveEnded = true;
		BonusPerRound.ValueShotSettings shot;
		if(collectiblesThisMove > 0 && GetBestValueShot(out shot))
		{
			bonusScore += shot.extra;
			PlaySound(shot.sound);
			ShowCombo(shot.sprite, collectiblesThisMove);
		}

		LevelManager levelManager = LevelManager.instance;
		if(levelManager.OutOfMoves() && !levelManager.hasEnded)
		{
			// Every purchase, bought or watched, adds 3 moves.
			MenuManager.instance.menuMoves.SetPrices(levelManager.extraMoves / 3);
			MenuManager.instance.menuMoves.Show();
			levelManager.hasEnded = true;
		}
	}

	/// <summary>
	/// The lowest tier not yet met this move. When every tier is met the default (trigger 0) is
	/// returned, which LastCollectibleDetector never waits for.
	/// </summary>
	public BonusPerRound.ValueShotSettings CurrentValueShot()
	{
		BonusPerRound.ValueShotSettings next = new BonusPerRound.ValueShotSettings();
		bool found = false;
		foreach(BonusPerRound.ValueShotSettings shot in bonusPerRound.valueShots)
		{
			if(!shot.HasBeenMet(this) && (!found || shot.triggerAmount < next.triggerAmount))
			{
				next = shot;
				found = true;
			}
		}
		return next;
	}

	public void TriggerGateOpened()
	{
		gateOpened = true;
	}

	public void PlayGemSound()
	{
		PlaySound(gemSound);
	}

	#endregion

	#region Private Methods

	bool GetBestValueShot(out BonusPerRound.ValueShotSettings best)
	{
		best = new BonusPerRound.ValueShotSettings();
		bool found = false;
		foreach(BonusPerRound.ValueShotSettings shot in bonusPerRound.valueShots)
		{
			if(shot.HasBeenMet(this) && (!found || shot.triggerAmount > best.triggerAmount))
			{
				best = shot;
				found = true;
			}
		}
		return found;
	}

	void PlaySound(AudioClip clip)
	{
		if(clip == null)
		{
			return;
		}
		_audio.clip = clip;
		_audio.Play();
	}

	/// <summary>
	/// Shows the shot's image, the x and the count in up to two digits (99 at most).
	/// </summary>
	void ShowCombo(Sprite shotSprite, int count)
	{
		count = Mathf.Min(count, 99);

		if(shotSprite != null)
		{
			comboText.comboImage.sprite = shotSprite;
		}
		if(count < 10)
		{
			comboText.firstDigit.sprite = digitSprites[count];
			comboText.secondDigit.enabled = false;
		}
		else
		{
			comboText.firstDigit.sprite = digitSprites[count / 10];
			comboText.secondDigit.sprite = digitSprites[count % 10];
			comboText.secondDigit.enabled = true;
		}
		comboText.comboImage.enabled = true;
		comboText.xImage.enabled = true;
		comboText.firstDigit.enabled = true;

		StopAllCoroutines();
		StartCoroutine(HideComboAfter(comboShowTime));
	}

	IEnumerator HideComboAfter(float time)
	{
		yield return new WaitForSeconds(time);
		HideCombo();
	}

	void HideCombo()
	{
		comboText.comboImage.enabled = false;
		comboText.xImage.enabled = false;
		comboText.firstDigit.enabled = false;
		comboText.secondDigit.enabled = false;
	}

	#endregion
}
