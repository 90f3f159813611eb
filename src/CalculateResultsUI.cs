/*
 * Combat results, revealed row by row: accuracy against agility, then firepower against shields
 * and damage, then the reputation earned. The phase fills the labels and tween ends, and marks a
 * hit by activating row3 before PlayFirstRow; the tweens play as their rows become active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CalculateResultsUI : MonoBehaviour
{
	public Button confirmButton;

	public TextMeshProUGUI attackerName;
	public TextMeshProUGUI defenderName;
	public RawImage attackerIcon;
	public RawImage defenderIcon;

	public TextMeshProUGUI hitResultLabel;
	public TextMeshProUGUI reputationLabel;

	public TweenIntLabel accTween;
	public TweenIntLabel agTween;
	public TweenIntLabel fireTween;
	public TweenIntLabel shieldTween;
	public TweenIntLabel dmgTween;

	public GameObject row1;
	public GameObject row2;
	public GameObject row3;

	public float rowInterval = 1f;

	public void PlayFirstRow()
	{
		bool hit = row3.activeSelf;

		row1.SetActive(false);
		row2.SetActive(false);
		row3.SetActive(false);

		StartCoroutine(RevealRows(hit));
	}

	private IEnumerator RevealRows(bool hit)
	{
		row1.SetActive(true);

		// A miss ends after the first row: no damage is dealt and no reputation earned.
		if (!hit)
			yield break;

		yield return new WaitForSeconds(rowInterval);
		row2.SetActive(true);

		yield return new WaitForSeconds(rowInterval);
		row3.SetActive(true);
	}

	public void Dismiss()
	{
		Destroy(gameObject);
	}
}
