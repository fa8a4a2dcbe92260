/*
 * Two helpers equip items on an InvEquipment. One equips a fixed list of database IDs once at
 * start and then removes itself. The other equips a random item from the first database each time
 * it is clicked. Both roll a random quality and an item level within the base item's range.
 */
using UnityEngine;
using System;

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
    /// <summary>
    /// List of item IDs that will be equipped at start.
    /// </summary>

    public int[] itemIDs;

    void Start()
    {
        if (itemIDs != null && itemIDs.Length > 0)
        {
            InvEquipment eq = GetComponent<InvEquipment>();
            // Adds the equipment component when it is absent, so the listed items always have a
            // target.
            if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

            int maxQuality = 12;

            for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
            {
                int id = itemIDs[i];
                InvBaseItem baseItem = InvDatabase.FindByID(id);

                if (baseItem != null)
                {
                    InvGameItem item = new InvGameItem(id, baseItem);
                    // Random.Range with integers excludes the upper bound, so the quality index is
                    // 0 to 11.
                    item.quality = (InvGameItem.Quality)UnityEngine.Random.Range(0, maxQuality);
                    item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
                    eq.Equip(item);
                }
                else Debug.LogWarning("Can't resolve the item ID of " + id);
            }
        }

        // This script is no longer needed
        Destroy(this);
    }
}

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
    public InvEquipment equipment;

    void OnClick()
    {
        if (equipment == null) return;
        var items = InvDatabase.list[0].items;
        if (items.Count == 0) return;

        const int maxQuality = 12;

        int index = UnityEngine.Random.Range(0, items.Count);
        var baseItem = items[index];
        // The index into the first database's list is passed as the item ID.
        var item = new InvGameItem(index, baseItem);
        item.quality = (InvGameItem.Quality)UnityEngine.Random.Range(0, maxQuality);
        item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

        equipment.Equip(item);
    }
}
