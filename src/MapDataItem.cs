/*
 * Loads the item table and level-up rules from an XML fragment and does the level arithmetic for
 * forging items and breaking them down. Per-item data sit in parallel lists. Level values follow
 * linear start-plus-step formulas valid for levels 1 to 990, and running totals of experience and
 * energy are computed into 990-slot arrays during loading. GetNewItemData moves a forge amount up
 * or down through levels and reports the new level, progress, experience, energy and leftover
 * amount. GetNewItemId looks up what two item ids combine into.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Result of one forge or breakdown: final level and progress, experience gained, and energy
/// change. Energy goes negative when gaining levels costs it and positive when losing levels
/// refunds it. The last field holds any forge amount left over at the level cap.
/// </summary>
public struct ItemNewData
{
    public int level;
    public int progress;
    public int getExp;
    public int getEnergy;
    public int overflow;

    public ItemNewData(int level1, int progress1, int getExp1, int getEnergy1, int overflow1)
    {
        level = level1;
        progress = progress1;
        getExp = getExp1;
        getEnergy = getEnergy1;
        overflow = overflow1;
    }
}

/// <summary>
/// The same index across id, name, desc and the other lists describes one item, in file order.
/// </summary>
public class MapDataItem
{
    public List<int> id = new List<int>();
    public List<string> name = new List<string>();
    public List<string> desc = new List<string>();
    public List<AttributeType> attriType = new List<AttributeType>();
    public List<int> startValue = new List<int>();
    public List<int> valueStep = new List<int>();
    public List<string> barColorStr = new List<string>();
    public List<string> numColorStr = new List<string>();
    public List<Color> barColor = new List<Color>();
    public List<Color> numColor = new List<Color>();

    public int count;

    public int startExpNeed = 0;
    public int startEnergyNeed = 0;
    public int expNeedStep = 0;
    public int energyNeedStep = 0;
    public int startExpGot = 0;
    public int expGotStep = 0;
    public float combineProgressUsePct = 0.8f;
    public int errorId;

    /// <summary>
    /// Slot k holds the total needed for levels 1 through k + 1; LoadFromStr fills both arrays.
    /// </summary>
    public int[] expNeedSum = new int[990];
    public int[] energyNeedSum = new int[990];

    public List<Vector3Int> combineTable = new List<Vector3Int>();

    public void Init()
    {
        id.Clear();
        name.Clear();
        desc.Clear();
        attriType.Clear();
        startValue.Clear();
        valueStep.Clear();
        barColorStr.Clear();
        numColorStr.Clear();
        barColor.Clear();
        numColor.Clear();
    }

    public MapDataItem()
    {
        Init();
    }

    public MapDataItem(string dataStr)
    {
        LoadFromStr(dataStr);
    }

    public void LoadFromStr(string dataStr)
    {
        Init();

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(dataStr);



        try
        {
            // The item count is the number of id elements. Every other field is read by the same
            // index, so a missing element makes InnerText fail and the catch sets errorId.
            count = xmlDoc.GetElementsByTagName("id").Count;
            Debug.Log("count=" + count);


            for (int i = 1; i <= count; i++)
            {
                id.Add(int.Parse(xmlDoc.GetElementsByTagName("id")[i - 1].InnerText));
                name.Add(xmlDoc.GetElementsByTagName("name")[i - 1].InnerText);
                desc.Add(xmlDoc.GetElementsByTagName("desc")[i - 1].InnerText);
                attriType.Add((AttributeType)int.Parse(xmlDoc.GetElementsByTagName("attriType")[i - 1].InnerText));
                startValue.Add(int.Parse(xmlDoc.GetElementsByTagName("startValue")[i - 1].InnerText));
                valueStep.Add(int.Parse(xmlDoc.GetElementsByTagName("valueStep")[i - 1].InnerText));
                barColorStr.Add(xmlDoc.GetElementsByTagName("barColorStr")[i - 1].InnerText);
                numColorStr.Add(xmlDoc.GetElementsByTagName("numColorStr")[i - 1].InnerText);
                Color color1 = Color.black;


                // The parse result is not checked, and color1 is reused for both colours of the
                // item.
                ColorUtility.TryParseHtmlString(barColorStr[i - 1], out color1);


                barColor.Add(color1);


                ColorUtility.TryParseHtmlString(numColorStr[i - 1], out color1);

                numColor.Add(color1);

            }

            XmlDocument xmlDoc2 = new XmlDocument();
            // The levelUp element is parsed again as its own document, so tag lookups stay inside
            // it.
            xmlDoc2.LoadXml(xmlDoc.GetElementsByTagName("levelUp")[0].OuterXml);
            startExpNeed = int.Parse(xmlDoc2.GetElementsByTagName("startExpNeed")[0].InnerText);
            startEnergyNeed = int.Parse(xmlDoc2.GetElementsByTagName("startEnergyNeed")[0].InnerText);
            expNeedStep = int.Parse(xmlDoc2.GetElementsByTagName("expNeedStep")[0].InnerText);
            energyNeedStep = int.Parse(xmlDoc2.GetElementsByTagName("energyNeedStep")[0].InnerText);
            startExpGot = int.Parse(xmlDoc2.GetElementsByTagName("startExpGot")[0].InnerText);
            expGotStep = int.Parse(xmlDoc2.GetElementsByTagName("expGotStep")[0].InnerText);

            // Slot 0 is level 1's own need, and each later slot adds that level's need. For
            // example, start 10 and step 5 give 10, 25, 45 for levels 1 to 3.
            expNeedSum[0] = startExpNeed;
            energyNeedSum[0] = startEnergyNeed;
            for (int i = 2; i <= 990; i++)
            {
                expNeedSum[i - 1] = expNeedSum[i - 2] + GetExpNeedByLv(i);
                energyNeedSum[i - 1] = energyNeedSum[i - 2] + GetEnergyNeedByLv(i);
            }



            XmlDocument xmlDoc5 = new XmlDocument();
            // Each row combines a and b into c. The row count comes from the a elements, and b and
            // c are read by the same index.
            xmlDoc5.LoadXml(xmlDoc.GetElementsByTagName("combineTable")[0].OuterXml);

            int tableCount = 0;
            tableCount = xmlDoc5.GetElementsByTagName("a").Count;

            for (int i = 1; i <= tableCount; i++)
            {
                combineTable.Add(new Vector3Int(int.Parse(xmlDoc5.GetElementsByTagName("a")[i - 1].InnerText), int.Parse(xmlDoc5.GetElementsByTagName("b")[i - 1].InnerText), int.Parse(xmlDoc5.GetElementsByTagName("c")[i - 1].InnerText)));
            }





        }
        catch
        {
            errorId = 1;
            GameStatus.printErrorInfoBullet("item data wrong.");
        }

    }



    public void Output()
    {
        string str = "";
        for (int i = 1; i <= count; i++)
        {
            str += id[i - 1] + "," + name[i - 1] + "," + desc[i - 1] + "," + attriType[i - 1] + "," + startValue[i - 1] + "," + valueStep[i - 1] + "," + barColor[i - 1] + "," + numColor[i - 1] + "\n";
        }

        str += "startExpNeed = " + startExpNeed + ",startEnergyNeed = " + startEnergyNeed + ",expNeedStep = " + expNeedStep + ",energyNeedStep = " +  energyNeedStep + "\n";
        str += "expNeedSum[29] = " + expNeedSum[29] + ",energyNeedSum[30] = " + energyNeedSum[30] + ", expNeedSum[299] =  " + expNeedSum[299] + ", energyNeedSum[989] = " +  energyNeedSum[989] + "\n";




        Debug.Log(str);
    }





    /// <summary>
    /// A positive forgeAtk fills progress and gains levels; zero or a negative value removes
    /// progress, losing levels and refunding energy. Example with need 10 per level, lv 1, progress
    /// 5, forgeAtk 12, maxLv 5: 5 + 12 reaches 10, leaving 7 at level 2 with progress 0. 7 is below
    /// the next need, so the result is level 2, progress 7, overflow 0.
    /// </summary>
    public ItemNewData GetNewItemData(int lv, int progress, int forgeAtk, int maxLv)
    {
        int newLv = 0;
        int newProgress = 0;
        int newGetExp = 0;
        int newGetEnergy = 0;
        int newOverflow = 0;
        switch (forgeAtk)
        {
            //先处理当atk大于0的情况
            default:
                // Zero and negative amounts match the case below, so this default branch only sees
                // positive ones.
                while (true)
                {
                    //先判断下lv是不是已经到顶级了
                    if (lv >= maxLv)
                    {
                        newLv = lv;
                        newProgress = progress;
                        newOverflow = forgeAtk;
                        return new ItemNewData(newLv, newProgress, newGetExp, newGetEnergy, newOverflow);
                    }

                    //再判断atk是不是够升级
                    if (progress + forgeAtk >= GetExpNeedByLv(lv))
                    {
                        forgeAtk -= GetExpNeedByLv(lv) - progress;
                        progress = 0;
                        // Entering level lv + 1 grants that level's experience and costs that
                        // level's energy need. The energy is read from the shared
                        // MapDataLib.mdItem instance, not this object.
                        newGetExp = newGetExp + GetExpGotByLv(lv + 1);
                        newGetEnergy = newGetEnergy - MapDataLib.mdItem.GetEnergyNeedByLv(lv + 1);

                        lv += 1;

                        //升级后再次判断lv是不是已经达到最大等级了，如果是就退出循环
                        if (lv >= maxLv)
                        {
                            newLv = lv;
                            newProgress = progress;

                            // Whatever remains after the last level-up comes back as overflow,
                            // with progress 0.
                            newOverflow = forgeAtk;
                            return new ItemNewData(newLv, newProgress, newGetExp, newGetEnergy, newOverflow);
                        }


                        //如果还没到最大等级就继续while循环
                    }
                    else
                    {
                        //如果只是普通的进度改变，此时progress+atk肯定比当前等级需要小
                        progress += forgeAtk;
                        forgeAtk = 0;
                        break;
                    }
                }
                break;


            //再处理atk不大于0的情况
            case var someVariable when someVariable <= 0:
                // The removed amount is handled as a positive number from here on.
                forgeAtk *= -1;
                //先判断atk是不是大于已有进度
                while (progress - forgeAtk < 0)
                {
                    //如果已经是最小级了就退出循环，而且progress设为0
                    if (lv <= 1)
                    {
                        // Breaking down past level 1 leaves the item at level 0, with nothing
                        // left to take.
                        lv = 0;
                        progress = 0;
                        forgeAtk = 0;
                        break;
                    }
                    // Emptying a level costs progress + 1; the extra 1 steps into the level below,
                    // which is entered at its need minus 1. Example with need 10: lv 3, progress
                    // 4, amount 10 leaves 5, giving lv 2 at progress 9, then 9 - 5 = 4.
                    forgeAtk -= progress + 1;
                    progress = GetExpNeedByLv(lv - 1) - 1;
                    // Each level lost refunds the energy need of the level being left, raised by
                    // the bag's dissolve bonus percent and rounded. For example, need 20 with
                    // bonus 50 gives 30.
                    newGetEnergy = newGetEnergy + Mathf.RoundToInt(GetEnergyNeedByLv(lv) * (100 + GameSlot.dataBag.GetTotalDissolveGetPlus()) / 100f);

                    lv -= 1;
                }
                progress -= forgeAtk;
                forgeAtk = 0;
                break;
        }




        //最后把参数赋值返回
        newLv = lv;
        // Outside the early returns at the cap, both branches end here with forgeAtk at 0, so
        // overflow is 0.
        newProgress = progress;
        newOverflow = forgeAtk;


        return new ItemNewData(newLv, newProgress, newGetExp, newGetEnergy, newOverflow);
    }



    /// <summary>
    /// Searches combineTable in order for the pair in either order and returns the first match's
    /// result. With no match the left item keeps its id. For example, with a row (3, 5, 9), both
    /// (5, 3) and (3, 5) give 9, and (3, 4) gives 4.
    /// </summary>
    public int GetNewItemId(int idCost, int idLeft)
    {
        for (int tableId = 1; tableId <= combineTable.Count; tableId++)
        {
            if ((idCost == combineTable[tableId - 1].x && idLeft == combineTable[tableId - 1].y)
                || (idCost == combineTable[tableId - 1].y && idLeft == combineTable[tableId - 1].x))
            {
                return combineTable[tableId - 1].z;
            }
        }

        return idLeft;
    }

    public int GetValueByLv(int id, int lv)
    {
        if (lv <= 0 || lv > 990)
        {
            return 0;
        }
        // id is a 1-based position in the item lists, not the id value read from the file. For
        // example, start 100 and step 15 give 145 at lv 4.
        return startValue[id - 1] + (lv - 1) * valueStep[id - 1];
    }

    public int GetExpNeedByLv(int lv)
    {
        if (lv <= 0 || lv > 990)
        {
            return 0;
        }
        // Levels outside 1 to 990 need 0. Inside that range, level 1 needs startExpNeed and each
        // further level adds expNeedStep.
        return startExpNeed + (lv - 1) * expNeedStep;
    }

    public int GetEnergyNeedByLv(int lv)
    {
        if (lv <= 0 || lv > 990)
        {
            return 0;
        }
        return startEnergyNeed + (lv - 1) * energyNeedStep;
    }

    public int GetExpGotByLv(int lv)
    {
        if (lv <= 0 || lv > 990)
        {
            return 0;
        }
        return startExpGot + (lv - 1) * expGotStep;
    }

    /// <summary>
    /// Returns the first level whose running total is above progress, so progress is counted from
    /// level 1. With totals 10, 25, 45, progress 24 gives 2 and progress 25 gives 3. Anything at or
    /// past the last total gives 990.
    /// </summary>
    public int GetLvByProgress(int progress)
    {
        for (int i = 1; i <= 990; i++)
        {
            if (progress < expNeedSum[i - 1])
            {
                return i;
            }
        }
        return 990;
    }
}
