/*
 * Shows and swaps the item held in one equipment slot. Without an equipment reference it observes
 * nothing and hands any dropped item back unchanged.
 */
using UnityEngine;

/// <summary>
/// Equipment slot is able to observe changes in the equipment and update itself as a result.
/// This can be a piece of your character's armor, for example.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	override protected InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

	override protected InvGameItem Replace (InvGameItem item) { return (equipment != null) ? equipment.Replace(slot, item) : item; }
}
