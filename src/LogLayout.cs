/*
 * A scrolling panel of log lines. Each Add puts a new line at the bottom, older lines stacked
 * above it; the content eases to targetY, the scroll offset (0 shows the newest lines).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LogLayout : MonoBehaviour
{
	public RectTransform content;
	public LogEntry entryPrefab;
	public float entryHeight = 30f;
	public float scrollSpeed = 8f;

	private List<LogEntry> _entries = new List<LogEntry>();

	public int entriesCount
	{
		get { return _entries.Count; }
	}

	public float targetY { get; set; }

	public void Add(string text, Player player, System.Action onClicked = null)
	{
		LogEntry entry = Instantiate(entryPrefab);
		entry.name = name + " " + (_entries.Count + 1);
		entry.transform.SetParent(content, false);
		entry.Populate(text, player, onClicked);
		_entries.Add(entry);

		Regenerate();
	}

	public IEnumerator WaitAndRegenerate()
	{
		yield return null;
		Regenerate();
	}

	private void Regenerate()
	{
		for (int i = 0; i < _entries.Count; i++)
		{
			_entries[i].transform.localPosition = new Vector3(0, (_entries.Count - 1 - i) * entryHeight, 0);
		}
	}

	private void Update()
	{
		Vector3 target = content.localPosition;
		target.y = targetY;
		if (content.localPosition != target)
			content.localPosition = Vector3.Lerp(content.localPosition, target, scrollSpeed * Time.deltaTime);
	}
}
