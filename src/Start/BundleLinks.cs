/*
 * On the airship frame prefab. The frame's counters and speed labels are named after assets of the
 * card bundle; a new airship takes the loaded bundle's bonuses and speeds by those names, as a
 * frame that ships inside the bundle would be joined to them.
 */
using System.Linq;
using UnityEngine;

public class BundleLinks : MonoBehaviour
{
	private void Awake()
	{
		AssetBundle content = Persistent.data.content;
		Airship airship = GetComponent<Airship>();

		foreach (BonusLabel counter in airship.attackCounters.Concat(airship.defenseCounters).Concat(airship.constantCounters))
		{
			counter.bonus = content.LoadAsset<Bonus>(counter.name);
		}

		foreach (SpeedInfo info in airship.speedDial.speedInfos)
		{
			info.speed = content.LoadAsset<Speed>(info.animator.name);
		}
	}
}
