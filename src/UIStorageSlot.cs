/*
 * Shows and swaps the item at one integer position of a UIItemStorage. With no storage assigned it
 * observes nothing and returns the offered item, so the swap is refused.
 */
using UnityEngine;

/// <summary>
/// Storage slot is able to observe changes in the storage component and update itself as a result.
/// This example shows how the player's backpack could become a storage slot, and how it's able
/// to accept or reject items via the OnItemPress delegate.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	public int slot;

	override protected InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }

	override protected InvGameItem Replace (InvGameItem item) { return (storage != null) ? storage.Replace(slot, item) : item; }
}
