/*
 * Describes one purchasable depot modification. Ownership is read from and written to the local
 * player's item list by ID, where ID 0 always counts as owned and only positive IDs are ever added
 * or removed.
 */
using UnityEngine;

public class DepotProperties : MonoBehaviour {
	public string Name;
	public string[] ObjectName;
	public float BurnModifier;
	public int Price;
	public DepotProperties DependsOn;
	public string SpriteName;
	public string IAPId;
	public int ID = -1;
	public float PriceModifier = 1;

	public int UnlockValue { get { return 0; } }

	private LocalPlayer _local;
	public bool Owned {
		get {
			if (_local == null)
				_local = LocalPlayer.Instance();
			return ID == 0 || _local.IsItem(ID); }
		set {
			if (_local == null)
				_local = LocalPlayer.Instance();

			if (ID > 0) {
				if (value)
					_local.AddItem(ID);
				else
					_local.RemoveItem(ID);
			}
		}
	}
}
