/*
 * Holds the whole story as a static list of MapStorySentence, one per text line, plus an index
 * partStartId. In that index, partStartId[L-1][S-1] is the 1-based position of the first sentence
 * of large part L, small part S. Load also marks the last sentence of each small part and each
 * large part. GetSentence reads a sentence by part and order. GetFirstMissionId walks forward from
 * a sentence, applying item gains, losses and branch jumps through GameSlot, until it reaches a
 * sentence that is not type 1 or that ends its small part.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapStory
{
    public static List<MapStorySentence> sentences = new List<MapStorySentence>();
    /// <summary>
    /// Part ids in the text must start at 1 and rise by one, because a change in largePartId or
    /// smallPartId only advances the counters below by one.
    /// </summary>
    public static List<List<int>> partStartId = new List<List<int>>();

    public static int errorId = 0;

    public static void Init()
    {
        sentences.Clear();
        partStartId.Clear();
        errorId = 0;
    }

    public static void Load()
    {
        
        // The parameterless Load only clears, so both tables stay empty.
        Init();

    }
    public static void Load(string  dataStr)
    {
        
        Init();

        bool blank = false;

        string[] items = dataStr.Split('\n');
        int len1 = items.Length;

        // Splitting text that ends in a newline leaves a final empty piece (or a lone "\r"), which
        // is dropped and recorded in blank.
        if (items[len1 - 1] == "" || items[len1 - 1]== "\r")
        {
            Debug.Log("story last is blank line");
            blank = true;
            len1 --;
        }


        Debug.Log("story len = "+ len1);

        int currentPart1 = 1;
        int currentPart2 = 1;
        int currentOrder = 0;

        

        partStartId.Add(new List<int>());
        partStartId[0].Add(1);

        for (int i = 1; i<=len1; i++)
        {
            try
            {
                int length1 = items[i-1].Length;
                string line;
                // Lines are expected to end in "\r": each line loses its last character, except
                // the final line when the text had no trailing newline. An empty line throws in
                // Substring, which stops loading with errorId 1.
                if (blank==false&&i==len1)
                {
                    line = items[i-1].Substring(0, length1);
                }
                else
                {
                    line = items[i-1].Substring(0, length1 - 1);
                }

                sentences.Add(new MapStorySentence(line));

                // The failed sentence is already in the list when loading stops with errorId 2.
                if(sentences[i-1].errorId>0)
                {
                    errorId = 2;
                    break;
                }

                // A part change marks the previous sentence as ending its small part and, for a
                // large-part change, its knot as well.
                if(i>=2)
                {
                    if(sentences[i - 1].largePartId!= sentences[i-2].largePartId)
                    {
                        sentences[i - 2].isEndOfKnot = true;
                        sentences[i - 2].isEndSentence = true;
                    }
                    if(sentences[i - 1].smallPartId != sentences[i - 2].smallPartId)
                    {
                        sentences[i - 2].isEndSentence = true;
                    }

                }



                // Example: lines tagged (1,1),(1,1),(1,2),(2,1) give partStartId [[1,3],[4]] and
                // order ids 1,2,1,1.
                if(sentences[i-1].largePartId != currentPart1)
                {
                    partStartId.Add(new List<int>());
                    partStartId[partStartId.Count - 1].Add(i);
                    currentPart1 ++;
                    currentPart2 = 1;
                    currentOrder = 1;
                }
                else if (sentences[i - 1].smallPartId != currentPart2)
                {
                    partStartId[currentPart1 - 1].Add(i);
                    currentPart2 ++;
                    currentOrder = 1;

                }
                else
                {
                    currentOrder ++;
                }

                sentences[i - 1].sentenceOrderId = currentOrder;
            }
            catch
            {
                Debug.Log("语言包解析错误 wrong language pack");
                GameStatus.printErrorInfoBullet("语言包解析错误 wrong language pack");
                errorId = 1;
                break;
            }

        }

        // The last loaded sentence ends its small part, even when loading stopped early.
        if (sentences.Count > 0)
        {
            sentences[sentences.Count - 1].isEndSentence = true;
        }

    }

    public static MapStorySentence GetSentence(int part1, int part2, int orderId)
    {
        int startNum = 0;
        try
        {
            // Example: if small part (2,1) starts at 4, orderId 3 reads sentences[5], the third
            // sentence of that part.
            startNum = partStartId[part1 - 1][part2 - 1];
            return sentences[startNum - 1 + orderId -1];
        }
        catch { }

        // On any bad lookup this sets readWrongStory and falls back to the first sentence of large
        // part 2. That fallback needs a second large part to exist; otherwise this lookup throws
        // to the caller.
        GameSlot.readWrongStory = true;
        startNum = partStartId[1][0];
        return sentences[startNum - 1];
    }

    /// <summary>
    /// Returns the order id, within the part reached, of the sentence where the walk stops, and
    /// sets GameSlot's current part to that part. On any exception it sets readWrongStory and
    /// returns 1, and bag changes already made stay in place.
    /// </summary>
    public static int GetFirstMissionId(int part1, int part2, int orderId =1)
    {
        int startNum = 0;

        try
        {
            startNum = partStartId[part1 - 1][part2 - 1];

            // A sentence marked isEndSentence stops the walk before its effects are applied, and
            // its order id is returned. Every sentence visited before it is written to history
            // first.
            while(!sentences [startNum - 1 + orderId - 1].isEndSentence)
            {
                GameSlot.AddHistorySentence(part1, sentences[startNum - 1 + orderId - 1].speaker, GameSlot.ReplaceSentence(sentences[startNum - 1 + orderId - 1].sentence));
                // A sentence of any type other than 1 stops the walk here; type 3 also sets
                // GameSlot.toChangeFromPlayingToStory.
                if(sentences [startNum - 1 + orderId - 1].sentenceType != 1)
                {
                    if(sentences[startNum - 1 + orderId - 1].sentenceType == 3)
                    {
                        GameSlot.toChangeFromPlayingToStory = true;
                    }

                    break;
                }

                // Only the first group of the get-out list is used. Each positive id is removed,
                // and a returned slot number in 1..16 is queued for the icon animation.
                if (sentences[startNum - 1 + orderId - 1].getOutItemIdList.Count > 0)
                {
                    for (int i = 1; i <= sentences[startNum - 1 + orderId - 1].getOutItemIdList[0].Count; i++)
                    {
                        int outThing = sentences[startNum - 1 + orderId - 1].getOutItemIdList[0][i - 1];

                        if(outThing>0)
                        {
                            int returnValue = GameSlot.dataBag.RemoveItemBySystem(outThing, sentences[startNum - 1 + orderId - 1].getOutItemLvList[0][i - 1]);

                            if (returnValue >= 1 && returnValue <= 16)
                            {
                                GameSlot.systemGetOutItemIdList.Add(new Vector2Int(returnValue, outThing));

                                GameSlot.itemIconIsMoving[returnValue - 1] = true;
                            }
                        }
                        



                    }
                }

                if (sentences[startNum - 1 + orderId - 1].putInItemIdList.Count > 0)
                {
                    for (int i = 1; i <= sentences[startNum - 1 + orderId - 1].putInItemIdList[0].Count; i++)
                    {
                        int thisItemId = sentences[startNum - 1 + orderId - 1].putInItemIdList[0][i - 1];

                        if (thisItemId > 0)
                        {
                            // If the result is outside 1..16, the walk jumps to toPart[0] and
                            // abandons the rest of this list. Setting orderId to 0 lets the
                            // increment below land on the first sentence of the new part.
                            int returnValue = GameSlot.dataBag.AddItemBySystem(thisItemId, sentences[startNum - 1 + orderId - 1].putInItemLvList[0][i - 1]);

                            if (returnValue >= 1 && returnValue <= 16)
                            {
                                GameSlot.systemPutInItemIdList.Add(new Vector2Int(returnValue, thisItemId));

                                GameSlot.itemIconIsMoving[returnValue - 1] = true;

                            }
                            else
                            {
                                part1 = sentences[startNum - 1 + orderId - 1].toPart[0].x;
                                part2 = sentences[startNum - 1 + orderId - 1].toPart[0].y;

                                startNum = partStartId[part1 - 1][part2 - 1];
                                orderId = 0;
                                break;
                            }


                        }
                        else if (thisItemId == -2)
                        {
                            GameSlot.dataBag.BagExp += sentences[startNum - 1 + orderId - 1].putInItemLvList[0][i - 1];

                        }
                        else if (thisItemId == -3)
                        {
                            GameSlot.dataBag.BagEnergy += sentences[startNum - 1 + orderId - 1].putInItemLvList[0][i - 1];

                        }
                    }
                }

                // After a put-in jump orderId is 0 and the new part's sentences come next, so no
                // case is read.
                if (orderId > 0 && sentences[startNum - 1 + orderId - 1].caseItemIdList.Count > 0)
                {
                    // Holding any group of case items sends the walk to toPart[0]; otherwise it
                    // takes toPart[1].
                    if (GameSlot.dataBag.HasItemGroupByOr(sentences[startNum - 1 + orderId - 1].caseItemIdList, sentences[startNum - 1 + orderId - 1].caseItemLvList) > 0)
                    {
                        part1 = sentences[startNum - 1 + orderId - 1].toPart[0].x;
                        part2 = sentences[startNum - 1 + orderId - 1].toPart[0].y;

                        startNum = partStartId[part1 - 1][part2 - 1];
                        orderId = 0;
                    }
                    else
                    {
                        part1 = sentences[startNum - 1 + orderId - 1].toPart[1].x;
                        part2 = sentences[startNum - 1 + orderId - 1].toPart[1].y;

                        startNum = partStartId[part1 - 1][part2 - 1];
                        orderId = 0;
                    }

                }




                orderId++;


            }

            GameSlot.currentStoryPartLarge = part1;
            GameSlot.currentStoryPartSmall = part2;
            return orderId;
            
        }
        catch { }

        GameSlot.readWrongStory = true;
        if (partStartId.Count > 1)
        {
            startNum = partStartId[1][0];
        }
        return 1;
    }
}
