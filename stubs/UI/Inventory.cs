// Stand-in for the UI library's inventory example (not the library): items, databases, storage,
// equipment and the slots that show them.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulder, Bracers, Boots, Trinket }

	public int id16;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1, maxItemLevel = 50;
	public GameObject attachment;
	public Color color = Color.white;
	public string iconName = "";
}

[System.Serializable]
public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary }

	int mBaseItemID;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;
	InvBaseItem mBaseItem;

	public InvGameItem(int id) { mBaseItemID = id; }
	public InvGameItem(int id, InvBaseItem bi) { mBaseItemID = id; mBaseItem = bi; }

	public int baseItemID { get { return mBaseItemID; } }
	public InvBaseItem baseItem { get { if (mBaseItem == null) mBaseItem = InvDatabase.FindByID(mBaseItemID); return mBaseItem; } }
	public string name { get { return baseItem != null ? quality + " " + baseItem.name : null; } }
}

// Enabled databases list themselves; an item's 32-bit ID is the database ID << 16 | its id16.
public class InvDatabase : MonoBehaviour
{
	public static List<InvDatabase> list = new List<InvDatabase>();

	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	public static InvBaseItem FindByID(int id32)
	{
		list.RemoveAll(db => db == null);
		foreach (InvDatabase db in list)
			if (db.databaseID == (id32 >> 16))
				foreach (InvBaseItem item in db.items)
					if (item.id16 == (id32 & 0xFFFF)) return item;
		return null;
	}
}

public class UIItemStorage : MonoBehaviour
{
	public int maxItemCount = 8;
	readonly List<InvGameItem> mItems = new List<InvGameItem>();

	public List<InvGameItem> items { get { while (mItems.Count < maxItemCount) mItems.Add(null); return mItems; } }

	public InvGameItem GetItem(int slot) { return slot >= 0 && slot < items.Count ? mItems[slot] : null; }

	// Puts the item in the slot and hands back what was there; a slot out of range refuses it.
	public InvGameItem Replace(int slot, InvGameItem item)
	{
		if (slot < 0 || slot >= maxItemCount) return item;
		InvGameItem previous = items[slot];
		mItems[slot] = item;
		return previous;
	}
}

// Items worn per slot; equipping attaches the item's prefab at the attachment points of its slot
// (the project's InvAttachmentPoint components in the children, reached by name).
public class InvEquipment : MonoBehaviour
{
	readonly Dictionary<InvBaseItem.Slot, InvGameItem> mItems = new Dictionary<InvBaseItem.Slot, InvGameItem>();

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		InvGameItem item;
		return mItems.TryGetValue(slot, out item) ? item : null;
	}

	// Returns the item taken off, or the offered item when it does not fit the slot.
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		InvBaseItem bi = item != null ? item.baseItem : null;
		if (slot == InvBaseItem.Slot.None || (bi != null && bi.slot != slot)) return item;
		InvGameItem previous = GetItem(slot);
		mItems[slot] = item;
		foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>())
		{
			if (mb.GetType().Name != "InvAttachmentPoint") continue;
			dynamic point = mb;
			if ((InvBaseItem.Slot)point.slot == slot) point.Attach(bi != null ? bi.attachment : null);
		}
		return previous;
	}

	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null) return null;
		if (item.baseItem == null) { Debug.LogWarning("Can't resolve the item ID of " + item.baseItemID); return item; }
		return Replace(item.baseItem.slot, item);
	}
}

// Shows the observed item (icon sprite, name label); a click swaps it with the item being carried.
public abstract class UIItemSlot : MonoBehaviour
{
	public UISprite icon;
	public UILabel label;

	static InvGameItem mDraggedItem;
	InvGameItem mItem;
	bool mShown;

	abstract protected InvGameItem observedItem { get; }
	abstract protected InvGameItem Replace(InvGameItem item);

	protected void OnClick()
	{
		if (mDraggedItem != null) mDraggedItem = Replace(mDraggedItem);
		else if (observedItem != null) mDraggedItem = Replace(null);
		Update();
	}

	protected void Update()
	{
		InvGameItem item = observedItem;
		if (mShown && item == mItem) return;
		mShown = true;
		mItem = item;
		InvBaseItem bi = item != null ? item.baseItem : null;
		if (icon != null)
		{
			icon.enabled = bi != null;
			if (bi != null) { icon.spriteName = bi.iconName; icon.color = bi.color; }
		}
		if (label != null) label.text = item != null ? item.name : "";
	}
}
