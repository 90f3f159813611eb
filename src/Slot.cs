/*
 * One of an order card's three upgrade places (Top, Middle, Bottom). An installed upgrade is the
 * card's own copy, so its effect knows the card it sits on; its material shows on face.
 */
using UnityEngine;

public class Slot : MonoBehaviour {
	public Upgrade upgrade { get; private set; }
	public SelectionOutline outline;
	public Renderer face;

	public void InstallUpgrade(Upgrade newUpgrade, OrderDisplay order) {
		if (newUpgrade == null) {
			// Only a preview is taken out; destroying its copies also drops the effect's listeners.
			if (upgrade) {
				if (upgrade.effect)
					Destroy(upgrade.effect);
				Destroy(upgrade);
			}

			upgrade = null;

			if (face)
				face.enabled = false;

			return;
		}

		upgrade = Instantiate(newUpgrade);
		upgrade.InitializeInstance(order);

		if (face) {
			face.material = upgrade.mat;
			face.enabled = true;
		}

		if (upgrade.effect)
			upgrade.effect.OnInstalled();
	}
}
