/*
 * Holds up to sixteen items as four parallel lists, where the same index in itemId, itemLv,
 * itemProgress and itemPosition describes one item, plus the bag's level, experience and energy.
 * Methods take either a 1-based order id (list index plus one) or a slot position from 1 to 16,
 * and 0 means "none" for both. Item counts and positions change through AddItemBySystem and
 * RemoveItemBySystem. LoadSlotData reads back the XML that DataXML writes, and HasItem encodes
 * story conditions that the group and "by or" checks combine.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataBag
{
    /// <summary>
    /// Items are appended in the order they are added, so list order need not match slot order; all
    /// four lists must always have the same length.
    /// </summary>
    public List<int> itemId = new List<int>();
    public List<int> itemLv = new List<int>();
    public List<int> itemProgress = new List<int>();
    public List<int> itemPosition = new List<int>();
    public int bagLevel = 1;
    private int bagExp;
    private int bagEnergy = 300;
    public int currentChoosedPositionId;
    /// <summary>
    /// Set to 1 when LoadSlotData fails and not reset anywhere in this class.
    /// </summary>
    public int errorId;
    public int BagExp
    {
        get
        {
            return bagExp;
        }
        // A single assignment raises the level at most once: at level 1 with expNeed[0] = 100,
        // setting 250 gives level 2 and 150 exp, even if that passes the next threshold.
        set
        {
            bagExp = value;
            if (bagExp >= MapDataLib.mdBag.expNeed[bagLevel - 1])
            {
                bagExp -= MapDataLib.mdBag.expNeed[bagLevel - 1];
                bagLevel++;
                GameStatus.superTextBulletList.Add(new SuperTextBullet(SentenceBank.pack.sentences["bagLv"] + "+1", 39, new Color(0.7f, 0.2f, 0.2f), GameStatus.bagLvUpReportPosition));
            }
        }
    }
    public int BagEnergy
    {
        get
        {
            return bagEnergy;
        }
        // Only an upper clamp is applied, to the maximum for the current level; negative values
        // are stored as given.
        set
        {
            bagEnergy = value;
            if (bagEnergy > MapDataLib.mdBag.maxEnergy[bagLevel - 1])
            {
                bagEnergy = MapDataLib.mdBag.maxEnergy[bagLevel - 1];
            }
        }
    }
    public DataBag()
    {
        itemId.Clear();
        itemLv.Clear();
        itemProgress.Clear();
        itemPosition.Clear();
    }
    /// <summary>
    /// Takes a 1-based id and gives the official slot's items positions 1, 2, 3… in list order with
    /// zero progress. It writes the backing fields directly, so no level-up, clamp or report
    /// happens, and energy starts full for the loaded level.
    /// </summary>
    public void LoadStoryOfficialSlot(int id)
    {
        itemId.Clear();
        itemLv.Clear();
        itemProgress.Clear();
        itemPosition.Clear();
        int count = MapDataLib.storyKnot.officialSlot[id - 1].itemId.Count;
        for (int i = 1; i <= count; i++)
        {
            itemId.Add(MapDataLib.storyKnot.officialSlot[id - 1].itemId[i - 1]);
            itemLv.Add(MapDataLib.storyKnot.officialSlot[id - 1].itemLv[i - 1]);
            itemProgress.Add(0);
            itemPosition.Add(i);
        }
        bagLevel = MapDataLib.storyKnot.officialSlot[id - 1].bagLv;
        bagExp = MapDataLib.storyKnot.officialSlot[id - 1].bagExp;
        bagEnergy = MapDataLib.mdBag.maxEnergy[bagLevel - 1];
        GameSlot.defaultReadSpeed = 0f;
        GameSlot.playerReadRushPower = GameSlot.defaultReadSpeed;
    }
    /// <summary>
    /// Linear scan by slot position; an empty slot returns 0, so item id 0 cannot be told apart
    /// from an empty slot.
    /// </summary>
    public int GetItemId(int position)
    {
        for (int i = 1; i <= itemId.Count; i++)
        {
            if (position == itemPosition[i - 1])
            {
                return itemId[i - 1];
            }
        }
        return 0;
    }
    public int GetItemOrderId(int position)
    {
        for (int i = 1; i <= itemId.Count; i++)
        {
            if (position == itemPosition[i - 1])
            {
                return i;
            }
        }
        return 0;
    }
    /// <summary>
    /// Returns 0 when the slot is taken. Otherwise it returns the order id before the first item
    /// with a higher position; for positions [2, 5, 9], position 6 gives 3. The result keeps the
    /// lists sorted only if itemPosition is already ascending.
    /// </summary>
    public int GetInsertOrderId(int position)
    {
        if (GetItemOrderId(position) != 0)
        {
            return 0;
        }
        for (int i = 1; i <= itemId.Count; i++)
        {
            if (position < itemPosition[i - 1])
            {
                return i;
            }
        }
        return itemId.Count + 1;
    }
    public void LoadSlotData(string dataStr)
    {
        Debug.Log(dataStr);
        itemId.Clear();
        itemLv.Clear();
        itemProgress.Clear();
        itemPosition.Clear();
        System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
        // With no resolver, external entities or DTDs referenced by the string are not fetched.
        xmlDocument.XmlResolver = null;
        // Any parse or index failure lands in the catch, and the fields and lists keep whatever
        // was read before it. The i-th itemId, itemLv, itemProgress and itemPosition elements in
        // document order form one item.
        try
        {
            xmlDocument.LoadXml(dataStr);
            bagLevel = int.Parse(xmlDocument.GetElementsByTagName("bagLevel")[0].InnerText);
            bagExp = int.Parse(xmlDocument.GetElementsByTagName("bagExp")[0].InnerText);
            // Assigned through the field, so an energy above the level's maximum is kept as
            // stored.
            bagEnergy = int.Parse(xmlDocument.GetElementsByTagName("bagEnergy")[0].InnerText);
            int count = xmlDocument.GetElementsByTagName("itemId").Count;
            for (int i = 1; i <= count; i++)
            {
                itemId.Add(int.Parse(xmlDocument.GetElementsByTagName("itemId")[i - 1].InnerText));
                itemLv.Add(int.Parse(xmlDocument.GetElementsByTagName("itemLv")[i - 1].InnerText));
                itemProgress.Add(int.Parse(xmlDocument.GetElementsByTagName("itemProgress")[i - 1].InnerText));
                itemPosition.Add(int.Parse(xmlDocument.GetElementsByTagName("itemPosition")[i - 1].InnerText));
            }
        }
        catch
        {
            errorId = 1;
            GameStatus.printErrorInfoBullet("bag data wrong!");
        }
    }
    public string DataXML
    {
        get
        {
            // Writes the tag layout that LoadSlotData reads, with no whitespace or XML
            // declaration.
            string text = "<bag>";
            text += "<bagLevel>" + bagLevel + "</bagLevel>";
            text += "<bagExp>" + bagExp + "</bagExp>";
            text += "<bagEnergy>" + bagEnergy + "</bagEnergy>";
            for (int i = 1; i <= itemId.Count; i++)
            {
                text = text + "<itemId>" + itemId[i - 1] + "</itemId>";
                text = text + "<itemLv>" + itemLv[i - 1] + "</itemLv>";
                text = text + "<itemProgress>" + itemProgress[i - 1] + "</itemProgress>";
                text = text + "<itemPosition>" + itemPosition[i - 1] + "</itemPosition>";
            }
            return text + "</bag>";
        }
    }
    public string DataBriefStr
    {
        get
        {
            string text = "";
            for (int i = 1; i <= itemId.Count; i++)
            {
                // The field order here is id, level, position, progress, which differs from the
                // XML order: item 3 at level 2 in slot 5 with 40 progress becomes "3#2#5#40;".
                text = text + itemId[i - 1] + "#" + itemLv[i - 1] + "#" + itemPosition[i - 1] + "#" + itemProgress[i - 1] + ";";
            }
            return text;
        }
    }
    public void ClearAll()
    {
        Debug.Log("here 4");
        itemId.Clear();
        itemLv.Clear();
        itemProgress.Clear();
        itemPosition.Clear();
        bagLevel = 1;
        bagExp = 0;
        // Matches the field initialisers, so a cleared bag equals a new one apart from errorId and
        // the chosen position.
        bagEnergy = 300;
    }
    public bool BagEnergyIsFull
    {
        get
        {
            // Uses equality with the current level's maximum.
            if (bagEnergy == MapDataLib.mdBag.maxEnergy[bagLevel - 1])
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// For a positive id, lv &gt; 0 asks for an item of that id at level ≥ lv and returns its order
    /// id. lv &lt; 0 asks for "absent, or below level -lv": it returns 1 when no level-≥1 copy
    /// exists, and that 1 does not point at the item. lv = 0 always returns 0. Ids -1 to -4 test
    /// bag level, exp, energy and blank slots; lv ≥ 0 means value ≥ lv and lv &lt; 0 means value
    /// &lt; -lv. For example, (-3, -50) is true when energy is below 50.
    /// </summary>
    public int HasItem(int id, int lv)
    {
        if (id > 0)
        {
            if (lv < 0 && HasItem(id, 1) == 0)
            {
                return 1;
            }
            for (int i = 1; i <= itemId.Count; i++)
            {
                if (lv > 0)
                {
                    if (itemId[i - 1] == id && itemLv[i - 1] >= lv)
                    {
                        return i;
                    }
                }
                else if (lv < 0 && itemId[i - 1] == id && itemLv[i - 1] < -lv)
                {
                    return i;
                }
            }
            return 0;
        }
        if (id == -1)
        {
            if (lv >= 0)
            {
                if (bagLevel >= lv)
                {
                    return 1;
                }
            }
            else if (bagLevel < -lv)
            {
                return 1;
            }
            return 0;
        }
        if (id == -2)
        {
            if (lv >= 0)
            {
                if (bagExp >= lv)
                {
                    return 1;
                }
            }
            else if (bagExp < -lv)
            {
                return 1;
            }
            return 0;
        }
        if (id == -3)
        {
            if (lv >= 0)
            {
                if (bagEnergy >= lv)
                {
                    return 1;
                }
            }
            else if (bagEnergy < -lv)
            {
                return 1;
            }
            return 0;
        }
        if (id == -4)
        {
            if (lv >= 0)
            {
                if (GetBlankCount >= lv)
                {
                    return 1;
                }
            }
            else if (GetBlankCount < -lv)
            {
                return 1;
            }
            return 0;
        }
        return 0;
    }
    /// <summary>
    /// Logical AND over the id/level pairs. Extra entries in the longer list are ignored, and an
    /// empty group counts as satisfied.
    /// </summary>
    public int HasItemGroup(List<int> idList, List<int> lvList)
    {
        int count = Mathf.Min(idList.Count, lvList.Count);
        if (count == 0)
        {
            return 1;
        }
        for (int i = 1; i <= count; i++)
        {
            if (HasItem(idList[i - 1], lvList[i - 1]) == 0)
            {
                return 0;
            }
        }
        return 1;
    }
    /// <summary>
    /// Logical OR over groups, each checked with HasItemGroup; no groups counts as satisfied.
    /// </summary>
    public int HasItemGroupByOr(List<List<int>> idOrList, List<List<int>> lvOrList)
    {
        int count = Mathf.Min(idOrList.Count, lvOrList.Count);
        if (count == 0)
        {
            return 1;
        }
        for (int i = 1; i <= count; i++)
        {
            if (HasItemGroup(idOrList[i - 1], lvOrList[i - 1]) > 0)
            {
                return 1;
            }
        }
        return 0;
    }
    public bool HasProbToHasItemGroupByOr(List<List<int>> idOrList, List<List<int>> lvOrList)
    {
        int count = Mathf.Min(idOrList.Count, lvOrList.Count);
        if (count == 0)
        {
            return true;
        }
        for (int i = 1; i <= count; i++)
        {
            if (HasProbToHasItemGroup(idOrList[i - 1], lvOrList[i - 1]))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// A looser check: only pairs with a positive level are tested, and only through HasItem(id,
    /// 1). An item at a lower level than required, and every negative-level condition, still pass.
    /// </summary>
    public bool HasProbToHasItemGroup(List<int> idList, List<int> lvList)
    {
        int count = Mathf.Min(idList.Count, lvList.Count);
        if (count == 0)
        {
            return true;
        }
        for (int i = 1; i <= count; i++)
        {
            if (lvList[i - 1] > 0 && HasItem(idList[i - 1], 1) == 0)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Returns 0 when no item has that id.
    /// </summary>
    public int GetItemMaxLv(int theItemId)
    {
        int maxLv = 0;
        for (int i = 1; i <= itemId.Count; i++)
        {
            if (itemId[i - 1] == theItemId && itemLv[i - 1] > maxLv)
            {
                maxLv = itemLv[i - 1];
            }
        }
        return maxLv;
    }
    /// <summary>
    /// Removes the first match that HasItem finds and returns the freed slot position, or 0 when
    /// nothing matched. The 1 that HasItem returns as a flag, for a pseudo id or for an absent
    /// item under a negative level, points at no item and removes nothing.
    /// </summary>
    public int RemoveItemBySystem(int id, int lv)
    {
        int orderId = HasItem(id, lv);
        if (orderId > 0 && id > 0 && HasItem(id, 1) > 0)
        {
            int position = itemPosition[orderId - 1];
            itemId.RemoveAt(orderId - 1);
            itemLv.RemoveAt(orderId - 1);
            itemProgress.RemoveAt(orderId - 1);
            itemPosition.RemoveAt(orderId - 1);
            return position;
        }
        return 0;
    }
    public int AddItemBySystem(int id, int lv)
    {
        // 17 is one past the last slot and signals a full bag to callers.
        if (itemId.Count >= 16)
        {
            return 17;
        }
        int position = 0;
        // Takes the lowest free slot, but appends the item at the end of the lists, so list order
        // and slot order can diverge.
        for (int i = 1; i <= 16; i++)
        {
            if (GetItemId(i) == 0)
            {
                position = i;
                break;
            }
        }
        itemId.Add(id);
        itemLv.Add(lv);
        itemProgress.Add(0);
        itemPosition.Add(position);
        return position;
    }
    /// <summary>
    /// i is an order id, not a slot position.
    /// </summary>
    public int GetProgressLeft(int i)
    {
        int lv = itemLv[i - 1];
        int expNeedByLv = MapDataLib.mdItem.GetExpNeedByLv(lv);
        int progress = itemProgress[i - 1];
        return expNeedByLv - progress;
    }
    public int GetTotalForgeAtkPlus()
    {
        int total = 0;
        for (int i = 1; i <= itemId.Count; i++)
        {
            if (itemId[i - 1] == 1)
            {
                total += MapDataLib.mdItem.GetValueByLv(1, itemLv[i - 1]);
            }
        }
        return total;
    }
    /// <summary>
    /// Maps the auto order 1–4 to item ids 2, 5, 8 and 9. Any other value looks up id 0, which
    /// matches only items stored with id 0.
    /// </summary>
    public int GetTotalAutoForge(int autoOrder)
    {
        int total = 0;
        int autoItemId = 0;
        if (autoOrder == 1)
        {
            autoItemId = 2;
        }
        else if (autoOrder == 2)
        {
            autoItemId = 5;
        }
        else if (autoOrder == 3)
        {
            autoItemId = 8;
        }
        else if (autoOrder == 4)
        {
            autoItemId = 9;
        }
        for (int i = 1; i <= itemId.Count; i++)
        {
            if (itemId[i - 1] == autoItemId)
            {
                total += MapDataLib.mdItem.GetValueByLv(autoItemId, itemLv[i - 1]);
            }
        }
        return total;
    }
    public int GetTotalEnergyRecoverPlus()
    {
        int total = 0;
        for (int i = 1; i <= itemId.Count; i++)
        {
            if (itemId[i - 1] == 3)
            {
                total += MapDataLib.mdItem.GetValueByLv(3, itemLv[i - 1]);
            }
        }
        return total;
    }
    public int GetTotalDissolveGetPlus()
    {
        int total = 0;
        for (int i = 1; i <= itemId.Count; i++)
        {
            if (itemId[i - 1] == 4)
            {
                total += MapDataLib.mdItem.GetValueByLv(4, itemLv[i - 1]);
            }
        }
        return total;
    }
    public int GetTotalExpBonus()
    {
        int total = 0;
        for (int i = 1; i <= itemId.Count; i++)
        {
            if (itemId[i - 1] == 6)
            {
                total += MapDataLib.mdItem.GetValueByLv(6, itemLv[i - 1]);
            }
        }
        return total;
    }
    /// <summary>
    /// Gives one entry per item 7 in list order, rather than a sum.
    /// </summary>
    public List<int> GetTotalPotionGenerateLv()
    {
        List<int> list = new List<int>();
        for (int i = 1; i <= itemId.Count; i++)
        {
            if (itemId[i - 1] == 7)
            {
                list.Add(MapDataLib.mdItem.GetValueByLv(7, itemLv[i - 1]));
            }
        }
        return list;
    }
    /// <summary>
    /// Same search as AddItemBySystem, but 0 means the bag is full.
    /// </summary>
    public int GetFirstEmptyPosition()
    {
        for (int i = 1; i <= 16; i++)
        {
            if (GetItemOrderId(i) == 0)
            {
                return i;
            }
        }
        return 0;
    }
    /// <summary>
    /// Assumes each listed item fills exactly one of the sixteen slots.
    /// </summary>
    public int GetBlankCount => 16 - itemId.Count;
    /// <summary>
    /// Returns a slot position, not an order id. On ties the earliest item in list order wins.
    /// </summary>
    public int GetLeastLevelId()
    {
        if (itemId.Count == 0)
        {
            return 0;
        }
        int index = 1;
        for (int i = 2; i <= itemId.Count; i++)
        {
            if (itemLv[i - 1] < itemLv[index - 1])
            {
                index = i;
            }
        }
        return itemPosition[index - 1];
    }
    /// <summary>
    /// Picks the item with the most progress left among those whose remaining progress exceeds the
    /// auto-order-3 total, and returns its position. Item 1 is the starting candidate, so it is
    /// returned when it exceeds the total and nothing beats it. With a total of 10 and remaining
    /// [5, 8, 20], it returns item 3's position; with [5, 8, 9], it returns 0.
    /// </summary>
    public int GetLeastProgressId()
    {
        if (itemId.Count == 0)
        {
            return 0;
        }
        int totalAutoForge = GetTotalAutoForge(3);
        int index = 1;
        for (int i = 2; i <= itemId.Count; i++)
        {
            if (GetProgressLeft(i) > GetProgressLeft(index) && GetProgressLeft(i) > totalAutoForge)
            {
                index = i;
            }
        }
        if (index == 1 && GetProgressLeft(1) <= totalAutoForge)
        {
            return 0;
        }
        return itemPosition[index - 1];
    }
    public int GetPotionCount()
    {
        int count = 0;
        for (int i = 1; i <= itemId.Count; i++)
        {
            if (itemId[i - 1] == 10)
            {
                count++;
            }
        }
        return count;
    }
    public int ValueOfCombine(int j)
    {
        // Half the start energy cost, rounded, is the base. The item's accumulated exp is added:
        // expNeedSum[lv-2] plus current progress from level 2 upwards, or just the progress at
        // level 1. The sum is then scaled by combineProgressUsePct and the dissolve bonus
        // percentage. For example, a base of 20, expNeedSum[1] = 150 and progress 10 at level 3
        // give 180, and a bonus of 20 multiplies that by 1.2.
        int value = Mathf.RoundToInt(MapDataLib.mdItem.startEnergyNeed * 0.5f);
        int lv = itemLv[j - 1];
        int progress = itemProgress[j - 1];
        value += ((lv > 1) ? (MapDataLib.mdItem.expNeedSum[lv - 2] + progress) : progress);
        return Mathf.RoundToInt(value * MapDataLib.mdItem.combineProgressUsePct * (100 + GetTotalDissolveGetPlus()) / 100f);
    }
    /// <summary>
    /// Finds the first receiver in list order, paired with any other item with id 10, whose
    /// progress plus that item's ValueOfCombine would exceed its level's exp need. It returns
    /// (receiver position, potion position), or (0, 0) when no pair qualifies. The receiver may
    /// itself be an item with id 10.
    /// </summary>
    public Vector2Int GetFeedPotionGroup()
    {
        if (GetPotionCount() > 0)
        {
            for (int i = 1; i <= itemId.Count; i++)
            {
                for (int j = 1; j <= itemId.Count; j++)
                {
                    if (i != j && itemId[j - 1] == 10)
                    {
                        int lv = itemLv[i - 1];
                        int expNeedByLv = MapDataLib.mdItem.GetExpNeedByLv(lv);
                        int combineValue = ValueOfCombine(j);
                        if (itemProgress[i - 1] + combineValue > expNeedByLv)
                        {
                            return new Vector2Int(itemPosition[i - 1], itemPosition[j - 1]);
                        }
                    }
                }
            }
            return new Vector2Int(0, 0);
        }
        return new Vector2Int(0, 0);
    }
}
