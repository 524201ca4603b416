/*
 * Holds the story-driven item game's whole running state in static fields and moves it forward one
 * line of dialogue at a time. StartNewSentence is the hub: it loads the current sentence,
 * schedules its timing, moves items in or out of the bag, sets the scene state, queues missions
 * and message boxes, and can auto-save. CheckMissionComplete and CheckSwitchCase decide the next
 * branch from bag contents or thrown items, jump through StoryJumpTo, then call StartNewSentence
 * again. Story-point progress is kept in two 't'/'f' strings, one character per knot. Both strings
 * and the progress slots are stored in PlayerPrefs, with slots serialized to hand-built XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class GameSlot
{
	/// <summary>
	/// True while either message-box flag is set, so callers can treat "about to show" and
	/// "showing" alike.
	/// </summary>
	public static bool IsMsgBoxOn
	{
		get
		{
			if (isMsgBoxOn || isMsgBoxShowing)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}

	public static int MissionListCount
	{
		get
		{
			return toShowMissionList.Count;
		}
	}

	/// <summary>
	/// Wraps a negative hour into the 0–24 range; for example -2 gives 22, and 8 stays 8.
	/// </summary>
	public static float titleT
	{
		get
		{
			if (titleDayNightTime < 0f)
			{
				return titleDayNightTime + 24f;
			}
			else
			{
				return titleDayNightTime;
			}
		}
	}

	/// <summary>
	/// Reading rush applies only when no mission is pending and the current sentence neither takes
	/// items out nor puts items in; otherwise it is 0, so item-moving lines run at normal pace.
	/// </summary>
	public static float RealReadRushPower
	{
		get
		{
			if (MissionListCount == 0 && current_mss.getOutItemIdList.Count == 0 && current_mss.putInItemIdList.Count == 0)
			{
				return playerReadRushPower;
			}
			else
			{
				return 0f;
			}
		}
	}

	/// <summary>
	/// Maps defaultReadSpeed to a label by bands: (-0.1, 0.1), (0.15, 0.35) and (0.4, 0.6) give the
	/// three speed labels, and any other value gives the fallback label. Since bands are used
	/// instead of exact matches, float drift near 0, 0.25 or 0.5 still finds a label.
	/// </summary>
	public static string DefaultReadSpeedStr
	{
		get
		{
			if (defaultReadSpeed > -0.1f && defaultReadSpeed < 0.1f)
			{
				return "1倍速";
			}
			else
			{
				if (defaultReadSpeed > 0.15f && defaultReadSpeed < 0.35f)
				{
					return "2倍速";
				}
				else
				{
					if (defaultReadSpeed > 0.4f && defaultReadSpeed < 0.6f)
					{
						return "3倍速";
					}
					else
					{
						return "倍速异常";
					}
				}
			}
		}
	}

	/// <summary>
	/// Cycles the speed through 0 → 0.25 → 0.5 → 0, using the same bands as DefaultReadSpeedStr. A
	/// value outside every band resets to 0. The new value is copied into playerReadRushPower so it
	/// takes effect at once.
	/// </summary>
	public static void SwitchDefaultReadSpeed()
	{
		if (defaultReadSpeed > -0.1f && defaultReadSpeed < 0.1f)
		{
			defaultReadSpeed = 0.25f;
		}
		else
		{
			if (defaultReadSpeed > 0.15f && defaultReadSpeed < 0.35f)
			{
				defaultReadSpeed = 0.5f;
			}
			else
			{
				if (defaultReadSpeed > 0.4f && defaultReadSpeed < 0.6f)
				{
					defaultReadSpeed = 0f;
				}
				else
				{
					defaultReadSpeed = 0f;
				}
			}
		}
		playerReadRushPower = defaultReadSpeed;
	}

	/// <summary>
	/// Manual reading holds only if the player chose it, the sentence moves no items, its type is 1
	/// or 3, and the story-mode panel is off. In any other case reading stays automatic.
	/// </summary>
	public static bool IsRealManualRead
	{
		get
		{
			if (isManualRead && current_mss.getOutItemIdList.Count == 0 && current_mss.putInItemIdList.Count == 0 && (current_mss.sentenceType == 1 || current_mss.sentenceType == 3) && !isStoryModePanelOn)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}

	public static string ReadModeStr
	{
		get
		{
			if (isManualRead)
			{
				return "手动";
			}
			else
			{
				return "自动";
			}
		}
	}

	/// <summary>
	/// Concatenates the digits in entry order; for example the list [1,1,2,2] gives "1122".
	/// </summary>
	private static string CurrentCheatCode
	{
		get
		{
			string code = "";
			for (int i = 1; i <= cheatCodeList.Count; i++)
			{
				code += cheatCodeList[i - 1];
			}
			return code;
		}
	}

	/// <summary>
	/// The log shows the code before trimming, so it can show five digits. After trimming only the
	/// last four inputs remain. For example, entering 9,1,2,3,4 drops the 9 and leaves "1234".
	/// </summary>
	public static void AddCheatCode(int n)
	{
		cheatCodeList.Add(n);
		Debug.Log("current cheat code = " + CurrentCheatCode);
		if (cheatCodeList.Count > 4)
		{
			cheatCodeList.RemoveAt(0);
		}
		// Codes are checked only once four digits are stored. A matching code fires every time a
		// fourth digit completes it, and the list is not cleared afterward.
		if (cheatCodeList.Count >= 4)
		{
			if (CurrentCheatCode == "1234")
			{
				FullStoryKnots();
				newMsgBoxList.Add(new MsgBox("秘籍——记忆解放！", "所有剧情节点被激活了！", 0));
			}
			else
			{
				if (CurrentCheatCode == "1122")
				{
					// The bag level is 1-based, so the energy cap for level L is read from index
					// L-1.
					dataBag.BagEnergy = MapDataLib.mdBag.maxEnergy[dataBag.bagLevel - 1];
					newMsgBoxList.Add(new MsgBox("秘籍——大富翁！", "能量回复满了！", 0));
				}
				else
				{
					if (CurrentCheatCode == "3311")
					{
						// The level is raised only while below 30, so the code cannot push it past
						// 30. The message box is queued either way.
						if (dataBag.bagLevel < 30)
						{
							dataBag.bagLevel++;
						}
						newMsgBoxList.Add(new MsgBox("秘籍——进化！", "升级了！", 0));
					}
				}
			}
		}
	}

	/// <summary>
	/// Every write through this property sets COEndingTree.KnotChanged, so the ending tree
	/// refreshes. Code that assigns the backing field directly, such as ClearStoryKnots, sets that
	/// flag on its own.
	/// </summary>
	public static string HasReachedStoryKnot
	{
		get
		{
			return hasReachedStoryKnot;
		}
		set
		{
			hasReachedStoryKnot = value;
			COEndingTree.KnotChanged = true;
		}
	}

	/// <summary>
	/// Counts 't' among the first 46 characters and subtracts one. For example, "ttf" followed by
	/// 43 'f' gives 2 't' and returns 1. The string must hold at least 46 characters, or indexing
	/// throws.
	/// </summary>
	public static int KnotReachCount
	{
		get
		{
			int count = 0;
			for (int i = 1; i <= 46; i++)
			{
				if (hasReachedStoryKnot[i - 1] == 't')
				{
					count++;
				}
			}
			return count - 1;
		}
	}

	public static string CompletePctStr
	{
		get
		{
			// Integer division happens before the float scaling, which keeps two decimals. For
			// example, 10 knots gives 10*10000/45 = 2222, then 2222*0.01 = 22.22, shown as "22.22%".
			return (KnotReachCount * 10000 / knotCountExceptPrologue) * 0.01f + "%";
		}
	}

	/// <summary>
	/// Counts the reached knots whose endingType is 1. EggEndingGotCount and BigEndingGotCount
	/// below follow the same pattern for types 2 and 3.
	/// </summary>
	public static int NormalEndingGotCount
	{
		get
		{
			int count = 0;
			for (int i = 1; i <= 46; i++)
			{
				if (hasReachedStoryKnot[i - 1] == 't' && MapDataLib.storyKnot.endingType[i - 1] == 1)
				{
					count++;
				}
			}
			return count;
		}
	}

	public static int EggEndingGotCount
	{
		get
		{
			int count = 0;
			for (int i = 1; i <= 46; i++)
			{
				if (hasReachedStoryKnot[i - 1] == 't' && MapDataLib.storyKnot.endingType[i - 1] == 2)
				{
					count++;
				}
			}
			return count;
		}
	}

	public static int BigEndingGotCount
	{
		get
		{
			int count = 0;
			for (int i = 1; i <= 46; i++)
			{
				if (hasReachedStoryKnot[i - 1] == 't' && MapDataLib.storyKnot.endingType[i - 1] == 3)
				{
					count++;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// The egg and big counts are appended only when they are non-zero. For example, normal 3, egg
	/// 0 and big 1 give "3+1".
	/// </summary>
	public static string EndingGotCountStr
	{
		get
		{
			string countStr = "" + NormalEndingGotCount;
			if (EggEndingGotCount > 0)
			{
				countStr = countStr + "+" + EggEndingGotCount;
			}
			if (BigEndingGotCount > 0)
			{
				countStr = countStr + "+" + BigEndingGotCount;
			}
			return countStr;
		}
	}

	/// <summary>
	/// Counts the reached knots whose endingType is 0 or 3, then subtracts one, the same way
	/// KnotReachCount does.
	/// </summary>
	public static int DreamPointGot
	{
		get
		{
			int count = 0;
			for (int i = 1; i <= 46; i++)
			{
				if (hasReachedStoryKnot[i - 1] == 't')
				{
					if (MapDataLib.storyKnot.endingType[i - 1] == 0 || MapDataLib.storyKnot.endingType[i - 1] == 3)
					{
						count++;
					}
				}
			}
			return count - 1;
		}
	}

	/// <summary>
	/// Resets the bag, the cooldown arrays and the story position to part 1/1, sentence 1, and
	/// empties the speak and mission lists. Knot strings, history and play time are left untouched.
	/// </summary>
	public static void InitData()
	{
		dataBag = new DataBag();
		energyRecoverCD = 0f;
		for (int i = 1; i <= 4; i++)
		{
			autoForgeCD[i - 1] = 0f;
		}
		for (int j = 1; j <= 16; j++)
		{
			potionGenerateCD[j - 1] = 0f;
			itemIconIsMoving[j - 1] = false;
		}
		currentStoryPartLarge = 1;
		currentStoryPartSmall = 1;
		currentSentenceId = 1;
		waitSentenceCD = 0f;
		justEndOfPart = false;
		ClearSpeakBubbleAndMission();
	}

	/// <summary>
	/// Rebuilds both knot strings at 46 characters: the reached string becomes 't' plus 45 'f', and
	/// the complete string becomes all 'f'. It also zeroes the round time and deletes progress
	/// slots 0–7, but keeps totalPlayingTime.
	/// </summary>
	public static void ClearStoryKnots(ClearStoryKnotsType type = ClearStoryKnotsType.ManualClear)
	{
		hasReachedStoryKnot = "t";
		hasCompleteStoryKnot = "f";
		for (int i = 1; i <= knotCountExceptPrologue; i++)
		{
			hasReachedStoryKnot += "f";
			hasCompleteStoryKnot += "f";
		}
		currentRoundPlayingTime = 0f;
		for (int j = 0; j <= 7; j++)
		{
			PlayerPrefs.DeleteKey("ProgressSlotStr_" + j);
		}
		// Only ManualClear and ClearAfterWrongData queue a message box. The newApp case resets
		// silently.
		if (type == ClearStoryKnotsType.ManualClear)
		{
			newMsgBoxList.Add(new MsgBox("完毕", "存档已全部清空", 0));
		}
		else
		{
			if (type == ClearStoryKnotsType.ClearAfterWrongData)
			{
				newMsgBoxList.Add(new MsgBox("存档解析错误", "存档已全部重置", 0));
			}
		}
		COEndingList.statisticsChanged = true;
		COEndingTree.KnotChanged = true;
	}

	/// <summary>
	/// Rebuilds the complete string at 46 characters: a leading 't', then one character for each of
	/// the first 45 reached entries, 't' where reached and 'f' otherwise.
	/// </summary>
	private static void FixCompleteKnots()
	{
		hasCompleteStoryKnot = "t";
		for (int i = 1; i <= knotCountExceptPrologue; i++)
		{
			if (hasReachedStoryKnot[i - 1] == 't')
			{
				hasCompleteStoryKnot += "t";
			}
			else
			{
				hasCompleteStoryKnot += "f";
			}
		}
		Debug.Log("修补完成字符串完成");
	}

	/// <summary>
	/// Writes go through the property, so KnotChanged is set on each append, and
	/// COEndingList.statisticsChanged is set once at the end.
	/// </summary>
	public static void FullStoryKnots()
	{
		HasReachedStoryKnot = "t";
		hasCompleteStoryKnot = "t";
		for (int i = 1; i <= knotCountExceptPrologue; i++)
		{
			HasReachedStoryKnot += "t";
			hasCompleteStoryKnot += "t";
		}
		COEndingList.statisticsChanged = true;
	}

	/// <summary>
	/// Loads cross-slot progress in a fixed order. The reached string comes first, because the
	/// complete string is validated against its length. Each value falls back to a reset when it is
	/// missing or fails to read, and GameStatus.hasLoadSlotData is set at the end either way.
	/// </summary>
	public static void LoadGlobalSlot()
	{
		if (PlayerPrefs.HasKey("hasReachedStoryKnot"))
		{
			try
			{
				HasReachedStoryKnot = PlayerPrefs.GetString("hasReachedStoryKnot");
				// A stored string shorter than 46 is padded with 'f'. For example, a 40-character
				// string gets 6 'f' appended, so the 46-character indexing elsewhere keeps
				// working.
				if (hasReachedStoryKnot.Length < 46)
				{
					for (int i = hasReachedStoryKnot.Length + 1; i <= 46; i++)
					{
						HasReachedStoryKnot += "f";
					}
					Debug.Log("wrong knot slot");
				}
			}
			catch
			{
				ClearStoryKnots(ClearStoryKnotsType.ClearAfterWrongData);
				Debug.Log("wrong knot slot");
			}
		}
		else
		{
			ClearStoryKnots(ClearStoryKnotsType.newApp);
			Debug.Log("no knot slot");
		}
		if (PlayerPrefs.HasKey("hasCompleteStoryKnot"))
		{
			try
			{
				hasCompleteStoryKnot = PlayerPrefs.GetString("hasCompleteStoryKnot");
				// When the lengths differ, the complete string is rebuilt from the reached string
				// rather than trusted.
				if (hasCompleteStoryKnot.Length != hasReachedStoryKnot.Length)
				{
					FixCompleteKnots();
				}
			}
			catch
			{
				FixCompleteKnots();
			}
		}
		else
		{
			FixCompleteKnots();
		}
		if (PlayerPrefs.HasKey("totalPlayingTime"))
		{
			try
			{
				// Times are stored as whole seconds with SetInt, so they load back without any
				// fraction.
				totalPlayingTime = PlayerPrefs.GetInt("totalPlayingTime");
				Debug.Log("totalPlayingTime = " + totalPlayingTime);
			}
			catch
			{
				totalPlayingTime = 0f;
				Debug.Log("wrong total playing time");
			}
		}
		else
		{
			totalPlayingTime = 0f;
			Debug.Log("no total playing time");
		}
		if (PlayerPrefs.HasKey("currentRoundPlayingTime"))
		{
			try
			{
				currentRoundPlayingTime = PlayerPrefs.GetInt("currentRoundPlayingTime");
			}
			catch
			{
				currentRoundPlayingTime = 0f;
				Debug.Log("wrong playing time");
			}
		}
		else
		{
			currentRoundPlayingTime = 0f;
			Debug.Log("no playing time");
		}
		GameStatus.hasLoadSlotData = true;
	}

	/// <summary>
	/// A corrupt or missing slot only queues a message box here. Any partial reset happens inside
	/// LoadProgressSlotStr.
	/// </summary>
	public static void LoadSingleSlot(int id = 0)
	{
		if (PlayerPrefs.HasKey("ProgressSlotStr_" + id))
		{
			try
			{
				LoadProgressSlotStr(PlayerPrefs.GetString("ProgressSlotStr_" + id));
			}
			catch
			{
				Debug.Log("wrong progress slot");
				newMsgBoxList.Add(new MsgBox("报错", "存档损坏，已清理重置", 0));
			}
		}
		else
		{
			Debug.Log("no progress slot");
			newMsgBoxList.Add(new MsgBox("报错", "存档不存在，已清理重置", 0));
		}
	}

	/// <summary>
	/// Returns the knot name and the save time on two lines. Any parse failure, missing tag
	/// included, gives the error label instead of throwing.
	/// </summary>
	private static string GetSlotBriefStr(string dataStr)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		string brief = "";
		try
		{
			xmlDocument.LoadXml(dataStr);
			brief = brief + xmlDocument.GetElementsByTagName("knotName")[0].InnerText + "\n";
			brief += xmlDocument.GetElementsByTagName("dateTime")[0].InnerText;
		}
		catch
		{
			brief = "数据解析错误";
		}
		return brief;
	}

	/// <summary>
	/// A slot without a key gives the empty-slot label, and XML is not parsed in that case.
	/// </summary>
	public static string GetSlotBriefStr(int id = 0)
	{
		if (PlayerPrefs.HasKey("ProgressSlotStr_" + id))
		{
			return GetSlotBriefStr(PlayerPrefs.GetString("ProgressSlotStr_" + id));
		}
		else
		{
			return "空存档";
		}
	}

	/// <summary>
	/// Writes the chosen slot together with the shared knot strings and both play times. Times are
	/// floored, so 123.9 seconds is stored as 123. Slot 0 is the one StartNewSentence auto-saves
	/// to, and it queues no confirmation box.
	/// </summary>
	public static void SaveSlot(int id = 0)
	{
		PlayerPrefs.SetString("ProgressSlotStr_" + id, ProgressSlotStr);
		PlayerPrefs.SetString("hasReachedStoryKnot", hasReachedStoryKnot);
		PlayerPrefs.SetString("hasCompleteStoryKnot", hasCompleteStoryKnot);
		PlayerPrefs.SetInt("totalPlayingTime", Mathf.FloorToInt(totalPlayingTime));
		PlayerPrefs.SetInt("currentRoundPlayingTime", Mathf.FloorToInt(currentRoundPlayingTime));
		if (id > 0)
		{
			newMsgBoxList.Add(new MsgBox("存档成功", "现在时刻：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm"), 0));
		}
	}

	public static void ShowCurrentProgressId()
	{
		Debug.Log("currentStoryPartLarge =" + currentStoryPartLarge + ",currentStoryPartSmall = " + currentStoryPartSmall + ",currentSentenceId = " + currentSentenceId);
	}

	/// <summary>
	/// Parses a slot made by ProgressSlotStr. LoadXml runs outside the try, so malformed XML throws
	/// to the caller, which LoadSingleSlot catches. Errors after parsing fall into the catch below,
	/// which resets progress in place.
	/// </summary>
	public static void LoadProgressSlotStr(string dataStr)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(dataStr);
		try
		{
			string slotVersion = xmlDocument.GetElementsByTagName("slotVersion")[0].InnerText;
			dataBag.LoadSlotData(xmlDocument.GetElementsByTagName("bag")[0].OuterXml);
			currentStoryPartLarge = int.Parse(xmlDocument.GetElementsByTagName("currentStoryPartLarge")[0].InnerText);
			currentStoryPartSmall = int.Parse(xmlDocument.GetElementsByTagName("currentStoryPartSmall")[0].InnerText);
			currentSentenceId = int.Parse(xmlDocument.GetElementsByTagName("currentSentenceId")[0].InnerText);
			ShowCurrentProgressId();
			// The saved countdown is parked here and applied by the next StartNewSentence, which
			// resumes the line with the time that was left.
			slotSaved_waitSentenceCD = float.Parse(xmlDocument.GetElementsByTagName("waitSentenceCD")[0].InnerText);
			newDayNightTime = int.Parse(xmlDocument.GetElementsByTagName("newDayNightTime")[0].InnerText);
			instantTimeChange = true;
			// Missions are stored as three parallel tag sequences, paired by position. Entries are
			// appended to toShowMissionList, so the list should already be empty, as InitData
			// leaves it.
			int missionCount = xmlDocument.GetElementsByTagName("missionLargeId").Count;
			for (int i = 1; i <= missionCount; i++)
			{
				toShowMissionList.Add(MapStory.GetSentence(int.Parse(xmlDocument.GetElementsByTagName("missionLargeId")[i - 1].InnerText), int.Parse(xmlDocument.GetElementsByTagName("missionSmallId")[i - 1].InnerText), int.Parse(xmlDocument.GetElementsByTagName("missionSentenceId")[i - 1].InnerText)));
			}
			missionListChanged = true;
			// Setting 1e8 keeps it above the 99999 threshold in CheckMissionComplete, so restored
			// missions never time out. They stay open until items complete them.
			missionCompleteCheckCD = 100000000f;
			int throwCount = xmlDocument.GetElementsByTagName("throwId").Count;
			for (int j = 1; j <= throwCount; j++)
			{
				// Throw entries pair throwId with throwLv by position, as x = item id and y =
				// level.
				manualThrowOutItem.Add(new Vector2Int(int.Parse(xmlDocument.GetElementsByTagName("throwId")[j - 1].InnerText), int.Parse(xmlDocument.GetElementsByTagName("throwLv")[j - 1].InnerText)));
			}
			defaultReadSpeed = 0f;
			playerReadRushPower = defaultReadSpeed;
		}
		catch
		{
			dataBag = new DataBag();
			currentStoryPartLarge = 1;
			currentStoryPartSmall = 1;
			currentSentenceId = 1;
			// Setting -99999 marks that no saved countdown waits to be applied, and
			// StartNewSentence tests for values above -99998. The orders 2 and 5 are queued for
			// another handler.
			slotSaved_waitSentenceCD = -99999f;
			newDayNightTime = 24000;
			newMsgBoxList.Add(new MsgBox("报错", "损坏，已清理重置", 0));
			systemOrderFunctionList.Add(2);
			systemOrderFunctionList.Add(5);
		}
	}

	/// <summary>
	/// Builds the slot XML by concatenation, in the order LoadProgressSlotStr reads it back.
	/// knotName looks up knotTitle at currentStoryPartLarge-1, so the large part must be at least
	/// 1. The day/night value saved is the current sentence's target, not the time being shown.
	/// </summary>
	public static string ProgressSlotStr
	{
		get
		{
			string slotStr = "<ProgressSlot>";
			slotStr = slotStr + "<slotVersion>" + Application.version + "</slotVersion>";
			slotStr = slotStr + "<dateTime>" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "</dateTime>";
			slotStr = slotStr + "<knotName>" + MapDataLib.storyKnot.knotTitle[currentStoryPartLarge - 1] + "</knotName>";
			slotStr += dataBag.DataXML;
			slotStr = slotStr + "<currentStoryPartLarge>" + currentStoryPartLarge + "</currentStoryPartLarge>";
			slotStr = slotStr + "<currentStoryPartSmall>" + currentStoryPartSmall + "</currentStoryPartSmall>";
			slotStr = slotStr + "<currentSentenceId>" + currentSentenceId + "</currentSentenceId>";
			slotStr = slotStr + "<waitSentenceCD>" + waitSentenceCD + "</waitSentenceCD>";
			slotStr = slotStr + "<newDayNightTime>" + current_mss.targetDayNightTime + "</newDayNightTime>";
			for (int i = 1; i <= toShowMissionList.Count; i++)
			{
				slotStr = slotStr + "<missionLargeId>" + toShowMissionList[i - 1].largePartId + "</missionLargeId>";
				slotStr = slotStr + "<missionSmallId>" + toShowMissionList[i - 1].smallPartId + "</missionSmallId>";
				slotStr = slotStr + "<missionSentenceId>" + toShowMissionList[i - 1].sentenceOrderId + "</missionSentenceId>";
			}
			for (int j = 1; j <= manualThrowOutItem.Count; j++)
			{
				slotStr = slotStr + "<throwId>" + manualThrowOutItem[j - 1].x + "</throwId>";
				slotStr = slotStr + "<throwLv>" + manualThrowOutItem[j - 1].y + "</throwLv>";
			}
			slotStr += "</ProgressSlot>";
			return slotStr;
		}
	}

	/// <summary>
	/// Builds the history text by grouping consecutive entries that share both a speaker and a
	/// large knot. Each group prints its speaker once, then its joined sentences. For example,
	/// A:"hi", A:"yo", B:"x" gives "A\n" + turnToLines("hiyo",18) + "\n\n" + "B\n" +
	/// turnToLines("x",18) + "\n\n".
	/// </summary>
	public static string HistorySentenceParagraph
	{
		get
		{
			string paragraph = "";
			string groupSpeaker = "";
			string groupSentences = "";
			if (historySentenceList.Count == 0)
			{
				return "暂无历史消息";
			}
			else
			{
				groupSpeaker = historySpeakerList[0];
				if (historySpeakerList[0] != "")
				{
					paragraph = paragraph + historySpeakerList[0] + "\n";
				}
				groupSentences += historySentenceList[0];
				// Lines with no speaker each end with their own newline and are not passed through
				// turnToLines.
				if (historySpeakerList[0] == "")
				{
					groupSentences += "\n";
				}
				for (int i = 2; i <= historySentenceList.Count; i++)
				{
					// A new group starts when the speaker changes or the large knot changes. So
					// the same speaker in a new knot still gets a fresh header.
					if (historySpeakerList[i - 1] != groupSpeaker || historyLargeKnot[i - 1] != historyLargeKnot[i - 2])
					{
						// groupSpeaker still holds the previous group's speaker here, so the
						// finished group is formatted by its own speaker, not the new one.
						if (groupSpeaker != "")
						{
							paragraph = paragraph + MyStrFunc.turnToLines(groupSentences, 18) + "\n\n";
						}
						else
						{
							paragraph = paragraph + groupSentences + "\n\n";
						}
						groupSentences = "";
						if (historySpeakerList[i - 1] != "")
						{
							paragraph = paragraph + historySpeakerList[i - 1] + "\n";
						}
					}
					groupSentences += historySentenceList[i - 1];
					if (historySpeakerList[i - 1] == "")
					{
						groupSentences += "\n";
					}
					groupSpeaker = historySpeakerList[i - 1];
				}
				if (groupSpeaker != "")
				{
					paragraph = paragraph + MyStrFunc.turnToLines(groupSentences, 18) + "\n\n";
				}
				else
				{
					paragraph = paragraph + groupSentences + "\n\n";
				}
				return paragraph;
			}
		}
	}

	/// <summary>
	/// Appends to the three parallel lists and caps each at 255 entries by dropping the oldest. The
	/// lists are private and grow only here, so they stay aligned by index.
	/// </summary>
	public static void AddHistorySentence(int largeKnot, string newStrSpeaker, string newStrSentence)
	{
		historyLargeKnot.Add(largeKnot);
		historySpeakerList.Add(newStrSpeaker);
		historySentenceList.Add(newStrSentence);
		if (historyLargeKnot.Count > 255)
		{
			historyLargeKnot.RemoveAt(0);
		}
		if (historySpeakerList.Count > 255)
		{
			historySpeakerList.RemoveAt(0);
		}
		if (historySentenceList.Count > 255)
		{
			historySentenceList.RemoveAt(0);
		}
	}

	/// <summary>
	/// A removeId above 0 is a 1-based position to remove; for example 1 removes the first mission.
	/// Any other value adds mss and restarts the timeout. When msAfterSpeed is 0, the timeout is
	/// set to 1e8, which never counts down. Otherwise it is the value in milliseconds, so 30000
	/// gives 30 seconds.
	/// </summary>
	public static void ChangeMissionList(MapStorySentence mss, int removeId)
	{
		if (removeId > 0)
		{
			toShowMissionList.RemoveAt(removeId - 1);
		}
		else
		{
			toShowMissionList.Add(mss);
			if (mss.msAfterSpeed == 0)
			{
				missionCompleteCheckCD = 100000000f;
			}
			else
			{
				missionCompleteCheckCD = mss.msAfterSpeed * 0.001f;
			}
		}
		missionListChanged = true;
	}

	/// <summary>
	/// Each mission sentence is followed by ';', so two missions give "a;b;". An empty list gives
	/// "".
	/// </summary>
	public static string GetMissionListStr()
	{
		if (toShowMissionList.Count == 0)
		{
			return "";
		}
		else
		{
			string listStr = "";
			for (int i = 1; i <= toShowMissionList.Count; i++)
			{
				listStr = listStr + toShowMissionList[i - 1].sentence + ";";
			}
			return listStr;
		}
	}

	/// <summary>
	/// Sets hasCompleteMissionShowing to true, which CheckMissionComplete needs before it checks
	/// anything.
	/// </summary>
	public static void ClearSpeakBubbleAndMission()
	{
		toShowSpeakList.Clear();
		toShowMissionList.Clear();
		missionListChanged = true;
		hasCompleteMissionShowing = true;
	}

	/// <summary>
	/// An OR of AND groups. For example, ids [[3,5],[7]] with levels [[2,1],[4]] is true when (3 at
	/// level ≥2 and 5 at level ≥1) were thrown, or when 7 at level ≥4 was. An empty outer list
	/// gives false, and an empty inner group gives true.
	/// </summary>
	public static bool HasThrownLegalItemOrList(List<List<int>> itemIdOrList, List<List<int>> itemLvOrList)
	{
		for (int i = 1; i <= itemIdOrList.Count; i++)
		{
			if (HasThrownLegalItemAndList(itemIdOrList[i - 1], itemLvOrList[i - 1]))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The id and level lists are walked by the same index, so they need equal lengths.
	/// </summary>
	private static bool HasThrownLegalItemAndList(List<int> itemIdAndList, List<int> itemLvAndList)
	{
		for (int i = 1; i <= itemIdAndList.Count; i++)
		{
			if (!HasThrownLegalItem(itemIdAndList[i - 1], itemLvAndList[i - 1]))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Any thrown entry with the same id and at least the required level counts. A higher level
	/// satisfies a lower requirement.
	/// </summary>
	private static bool HasThrownLegalItem(int itemId, int itemLv)
	{
		for (int i = 1; i <= manualThrowOutItem.Count; i++)
		{
			if (manualThrowOutItem[i - 1].x == itemId)
			{
				if (manualThrowOutItem[i - 1].y >= itemLv)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Runs each frame while missions are shown. The countdown moves only when below 99999.
	/// Reaching zero fails the whole list by jumping to the first mission's failure branch,
	/// toPart[1]. Otherwise each mission is checked for whether it has become impossible, whether
	/// bag items complete it, or whether thrown items complete it. A hit jumps to that mission's
	/// branch and starts the new sentence.
	/// </summary>
	public static void CheckMissionComplete()
	{
		if (hasCompleteMissionShowing && toShowMissionList.Count > 0)
		{
			if (missionCompleteCheckCD < 99999f)
			{
				missionCompleteCheckCD -= Time.deltaTime;
			}
			if (missionCompleteCheckCD <= 0f)
			{
				Vector2Int failPart = toShowMissionList[0].toPart[1];
				toShowMissionList.Clear();
				missionFailedToShow = true;
				missionListChanged = true;
				StoryJumpTo(failPart.x, failPart.y, false);
				StartNewSentence();
			}
			else
			{
				// Walking backward lets RemoveAt drop an entry without shifting the ones not yet
				// checked. StartNewSentence can append a mission, but appends go to the end, so
				// i-1 still names the checked entry.
				for (int i = toShowMissionList.Count; i >= 1; i--)
				{
					// Only missions that have a failure branch can fail early. They fail when the
					// bag has no chance of ever producing the required items. The loop stops after
					// one failure.
					if (toShowMissionList[i - 1].toPart[1].x > 0 && !dataBag.HasProbToHasItemGroupByOr(toShowMissionList[i - 1].caseItemIdList, toShowMissionList[i - 1].caseItemLvList))
					{
						missionFailedToShow = true;
						missionListChanged = true;
						Debug.Log("impossible mission");
						Vector2Int failPart = toShowMissionList[i - 1].toPart[1];
						StoryJumpTo(failPart.x, failPart.y, false);
						StartNewSentence();
						toShowMissionList.RemoveAt(i - 1);
						break;
					}
					// Missions with bag-item conditions are tested on current bag contents.
					// Missions without them fall through to the thrown-item test.
					if (toShowMissionList[i - 1].caseItemIdList.Count > 0)
					{
						if (dataBag.HasItemGroupByOr(toShowMissionList[i - 1].caseItemIdList, toShowMissionList[i - 1].caseItemLvList) > 0)
						{
							missionCheckedToShow = true;
							missionListChanged = true;
							Vector2Int successPart = toShowMissionList[i - 1].toPart[0];
							StoryJumpTo(successPart.x, successPart.y, false);
							StartNewSentence();
							toShowMissionList.RemoveAt(i - 1);
						}
					}
					else
					{
						if (toShowMissionList[i - 1].getOutItemIdList.Count > 0 && HasThrownLegalItemOrList(toShowMissionList[i - 1].getOutItemIdList, toShowMissionList[i - 1].getOutItemLvList))
						{
							// Thrown items are cleared once they complete a mission, so they can't
							// satisfy a later one too.
							manualThrowOutItem.Clear();
							missionCheckedToShow = true;
							missionListChanged = true;
							Debug.Log("complete");
							Vector2Int successPart = toShowMissionList[i - 1].toPart[0];
							StoryJumpTo(successPart.x, successPart.y, false);
							StartNewSentence();
							toShowMissionList.RemoveAt(i - 1);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Advances to the sentence at the current position and applies every side effect in order.
	/// These are day/night change, history, timing, restoring a saved countdown, item removal or
	/// addition, scene state by sentenceType, marking the knot complete, and auto-save. Jump
	/// methods set the position first and then call this.
	/// </summary>
	public static void StartNewSentence()
	{
		hasClickManualComplete = false;
		current_mss = MapStory.GetSentence(currentStoryPartLarge, currentStoryPartSmall, currentSentenceId);
		// The flag is checked after current_mss is loaded, and the reset position (2/1/1) is used
		// only from the next call on.
		if (readWrongStory)
		{
			readWrongStory = false;
			GameStatus.printErrorInfoBullet("存档损坏！已清空！");
			currentStoryPartLarge = 2;
			currentStoryPartSmall = 1;
			currentSentenceId = 1;
			dataBag = new DataBag();
			systemOrderFunctionList.Add(2);
			systemOrderFunctionList.Add(5);
		}
		// The day/night target is pushed only when it changes, so lines that share a time don't
		// restart the transition.
		if (current_mss.targetDayNightTime != oldDayNightTime)
		{
			newDayNightTime = current_mss.targetDayNightTime;
			oldDayNightTime = current_mss.targetDayNightTime;
		}
		if (current_mss.sentenceType != 2)
		{
			AddHistorySentence(current_mss.largePartId, current_mss.speaker, ReplaceSentence(current_mss.sentence));
		}
		if (current_mss.sentenceType == 4 && current_mss.getOutItemIdList.Count > 0)
		{
			// Type-4 lines that ask for thrown items clear earlier throws, so only throws made
			// after the request count.
			manualThrowOutItem.Clear();
		}
		if (current_mss.sentenceType == 3 && current_mss.speaker != "")
		{
			// For type 3 with a speaker, the text time follows the speaker string's length. For
			// example, speed 50 and a 20-character string give 0.05*20 = 1.0 s. Adding
			// msAfterSpeed 1000 and 0.5 gives waitSentenceCD 2.5.
			textFlowTime = current_mss.speed * 0.001f * ReplaceSentence(current_mss.speaker).Length;
			waitSentenceCD = current_mss.msAfterSpeed * 0.001f + textFlowTime + 0.5f;
		}
		else
		{
			if (current_mss.sentenceType == 5)
			{
				textFlowTime = current_mss.speed * 0.001f * ReplaceSentence(current_mss.sentence).Length;
				// Type 5 waits one second longer than the general case. With the same numbers as
				// above, it gives 3.5 s.
				waitSentenceCD = current_mss.msAfterSpeed * 0.001f + textFlowTime + 0.5f + 1f;
			}
			else
			{
				textFlowTime = current_mss.speed * 0.001f * ReplaceSentence(current_mss.sentence).Length;
				waitSentenceCD = current_mss.msAfterSpeed * 0.001f + textFlowTime + 0.5f;
			}
		}
		justEndOfPart = current_mss.isEndSentence;
		if (current_mss.soundId > 0)
		{
			GameSound.PlayStorySound(current_mss.soundId);
		}
		GameSound.NewMusicPage(current_mss.BGMId);
		// When a loaded slot parked a countdown, that value is used and the difference is kept.
		// For example, computed 2.5 and saved 1.2 give a delta of 1.3 and a wait of 1.2. The
		// sentinel is then reset, so this happens only once.
		if (slotSaved_waitSentenceCD > -99998f)
		{
			waitSentenceCDDelta = waitSentenceCD - slotSaved_waitSentenceCD;
			waitSentenceCD = slotSaved_waitSentenceCD;
			slotSaved_waitSentenceCD = -99999f;
		}
		else
		{
			waitSentenceCDDelta = 0f;
		}
		// Items are removed here only when the sentence has no success branch. Branching sentences
		// leave item handling to the mission and switch checks.
		if (current_mss.getOutItemIdList.Count > 0 && current_mss.toPart[0].x == 0)
		{
			for (int i = 1; i <= current_mss.getOutItemIdList[0].Count; i++)
			{
				int outItemId = current_mss.getOutItemIdList[0][i - 1];
				if (outItemId > 0)
				{
					int outPosition = dataBag.RemoveItemBySystem(outItemId, current_mss.getOutItemLvList[0][i - 1]);
					// Only slots 1–16 are recorded, as (slot, item id), and flagged as moving. Any
					// other return value adds nothing.
					if (outPosition >= 1 && outPosition <= 16)
					{
						systemGetOutItemIdList.Add(new Vector2Int(outPosition, outItemId));
						itemIconIsMoving[outPosition - 1] = true;
					}
				}
				else
				{
					// The id -5 means no item: it turns off the story-mode panel and queues order
					// 22.
					if (outItemId == -5)
					{
						Debug.Log("qu zou mianban");
						isStoryModePanelOn = false;
						systemOrderFunctionList.Add(22);
					}
				}
			}
		}
		if (current_mss.putInItemIdList.Count > 0)
		{
			for (int j = 1; j <= current_mss.putInItemIdList[0].Count; j++)
			{
				int inItemId = current_mss.putInItemIdList[0][j - 1];
				if (inItemId > 0)
				{
					int inPosition = dataBag.AddItemBySystem(inItemId, current_mss.putInItemLvList[0][j - 1]);
					if (inPosition >= 1 && inPosition <= 16)
					{
						systemPutInItemIdList.Add(new Vector2Int(inPosition, inItemId));
						itemIconIsMoving[inPosition - 1] = true;
					}
					else
					{
						// When the item can't be placed in a slot 1–16 and a success branch
						// exists, the sentence is marked to auto-jump there once it ends.
						if (current_mss.toPart[0].x > 0)
						{
							justEndOfPart = true;
							current_mss.autoJumpTo = current_mss.toPart[0];
							current_mss.canAutoJump = true;
						}
					}
				}
				else
				{
					// Negative ids are not items: -2 adds the level value to bag experience, -3
					// adds it to bag energy, and -5 turns the story-mode panel on and queues order
					// 21.
					if (inItemId == -2)
					{
						dataBag.BagExp += current_mss.putInItemLvList[0][j - 1];
						systemOrderFunctionList.Add(2);
					}
					else
					{
						if (inItemId == -3)
						{
							dataBag.BagEnergy += current_mss.putInItemLvList[0][j - 1];
							systemOrderFunctionList.Add(2);
						}
						else
						{
							if (inItemId == -5)
							{
								isStoryModePanelOn = true;
								systemOrderFunctionList.Add(21);
							}
						}
					}
				}
			}
		}
		// Types 1 and 5 go to the speak list. The scene follows the story-mode panel, and a switch
		// back to playing is flagged if the previous line was in story state.
		if (current_mss.sentenceType == 1 || current_mss.sentenceType == 5)
		{
			if (isStoryModePanelOn)
			{
				GameStatus.CurrentSceneState = SceneState.playing_story;
				nextStoryState = SceneState.playing_story;
			}
			else
			{
				GameStatus.CurrentSceneState = SceneState.playing;
				nextStoryState = SceneState.playing;
				if (currentStoryState == SceneState.playing_story)
				{
					toChangeFromStoryToPlaying = true;
				}
			}
			toShowSpeakList.Add(current_mss);
		}
		else
		{
			if (current_mss.sentenceType == 2)
			{
				if (isStoryModePanelOn)
				{
					GameStatus.CurrentSceneState = SceneState.playing_story;
					nextStoryState = SceneState.playing_story;
				}
				else
				{
					GameStatus.CurrentSceneState = SceneState.playing;
					nextStoryState = SceneState.playing;
					if (currentStoryState == SceneState.playing_story)
					{
						toChangeFromStoryToPlaying = true;
					}
				}
				if (current_mss.diaBoxType == 1)
				{
					newMsgBoxList.Add(new MsgBox(current_mss.speaker, current_mss.sentence, 0));
				}
				else
				{
					if (current_mss.diaBoxType == 2)
					{
						// The option text is split as "label&number|label&number". For example,
						// "Yes&1|No&2" gives labels [Yes, No] and values [1, 2]. An entry without
						// '&' or with a non-number throws.
						string[] options = current_mss.sentence.Split('|');
						List<string> labels = new List<string>();
						List<int> orderIds = new List<int>();
						for (int k = 1; k <= options.Length; k++)
						{
							string[] option = options[k - 1].Split('&');
							labels.Add(option[0]);
							orderIds.Add(int.Parse(option[1]));
						}
						newMsgBoxList.Add(new MsgBox(current_mss.speaker, labels, orderIds));
					}
				}
			}
			else
			{
				// Type 3 always uses story state. The story view continues in place only when
				// already in story state with the same diaBoxType as the last type-3 line.
				// Otherwise a change to story is flagged.
				if (current_mss.sentenceType == 3)
				{
					GameStatus.CurrentSceneState = SceneState.playing_story;
					nextStoryState = SceneState.playing_story;
					if (currentStoryState == SceneState.playing)
					{
						toChangeFromPlayingToStory = true;
						toContinueStory = false;
					}
					else
					{
						if (preStoryBackId != current_mss.diaBoxType)
						{
							toChangeFromPlayingToStory = true;
							toContinueStory = false;
						}
						else
						{
							toContinueStory = true;
						}
					}
					showParagraphTime = 0f;
					preStoryBackId = current_mss.diaBoxType;
				}
				else
				{
					if (current_mss.sentenceType == 4)
					{
						if (isStoryModePanelOn)
						{
							GameStatus.CurrentSceneState = SceneState.playing_story;
							nextStoryState = SceneState.playing_story;
						}
						else
						{
							GameStatus.CurrentSceneState = SceneState.playing;
							nextStoryState = SceneState.playing;
							if (currentStoryState == SceneState.playing_story)
							{
								toChangeFromStoryToPlaying = true;
							}
						}
						// Type 4 queues the sentence as a mission and starts its timeout.
						ChangeMissionList(current_mss, 0);
					}
				}
			}
		}
		// nextStoryState is set on every branch that changes state. For any other type it keeps
		// its last value.
		currentStoryState = nextStoryState;
		if (current_mss.isEndOfKnot)
		{
			hasCompleteStoryKnot = MyStrFunc.ChangeStrChar(hasCompleteStoryKnot, current_mss.largePartId, 't');
		}
		// Sentences marked CanSave auto-save to slot 0, which queues no message box.
		if (current_mss.CanSave)
		{
			SaveSlot(0);
		}
	}

	/// <summary>
	/// Removes the first mission whose waitMissionId equals the current sentence's, and returns
	/// whether one was found.
	/// </summary>
	private static bool CurrentMMSIsInMission()
	{
		for (int i = 1; i <= toShowMissionList.Count; i++)
		{
			if (current_mss.waitMissionId == toShowMissionList[i - 1].waitMissionId)
			{
				toShowMissionList.RemoveAt(i - 1);
				missionListChanged = true;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// On success, jumps to toPart[0] and clears thrown items only when throws were the condition.
	/// On failure, jumps to toPart[1]. In both cases a matching shown mission is removed and its
	/// result flag set.
	/// </summary>
	private static void CheckCurrentMMSIsInMissionDisplay(MapStorySentence mss, bool isYes, bool isThrownItem)
	{
		if (isYes)
		{
			if (CurrentMMSIsInMission())
			{
				missionCheckedToShow = true;
			}
			StoryJumpTo(current_mss.toPart[0].x, current_mss.toPart[0].y, false);
			if (isThrownItem)
			{
				manualThrowOutItem.Clear();
			}
		}
		else
		{
			if (CurrentMMSIsInMission())
			{
				missionFailedToShow = true;
			}
			StoryJumpTo(current_mss.toPart[1].x, current_mss.toPart[1].y, false);
		}
	}

	/// <summary>
	/// True only when the current sentence has a success branch and either a bag-item or a
	/// thrown-item condition.
	/// </summary>
	public static bool HasSwitch
	{
		get
		{
			if (current_mss.toPart[0].x > 0)
			{
				if (current_mss.caseItemIdList.Count > 0 || current_mss.getOutItemIdList.Count > 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
	}

	/// <summary>
	/// The bag-item condition takes priority over the thrown-item condition. When neither applies,
	/// no jump is made, and StartNewSentence reloads the sentence at the unchanged position.
	/// </summary>
	public static void CheckSwitchCase()
	{
		Debug.Log("count = " + current_mss.caseItemIdList.Count);
		if (current_mss.caseItemIdList.Count > 0 && current_mss.toPart[0].x > 0)
		{
			CheckCurrentMMSIsInMissionDisplay(current_mss, dataBag.HasItemGroupByOr(current_mss.caseItemIdList, current_mss.caseItemLvList) > 0, false);
		}
		else
		{
			if (current_mss.getOutItemIdList.Count > 0 && current_mss.toPart[0].x > 0)
			{
				CheckCurrentMMSIsInMissionDisplay(current_mss, HasThrownLegalItemOrList(current_mss.getOutItemIdList, current_mss.getOutItemLvList), true);
			}
		}
		StartNewSentence();
	}

	/// <summary>
	/// Every jump starts at sentence 1 of the target part and marks large part x as reached through
	/// the property, which also sets KnotChanged. With instantChangeTime, the target sentence is
	/// loaded early so the day/night time can be set before the switch.
	/// </summary>
	public static void StoryJumpTo(int x, int y, bool instantChangeTime = false)
	{
		currentStoryPartLarge = x;
		currentStoryPartSmall = y;
		currentSentenceId = 1;
		HasReachedStoryKnot = MyStrFunc.ChangeStrChar(HasReachedStoryKnot, x, 't');
		if (instantChangeTime)
		{
			current_mss = MapStory.GetSentence(x, y, 1);
			newDayNightTime = current_mss.targetDayNightTime;
			instantTimeChange = true;
		}
		Debug.Log("hasReachedStoryKnot updated");
	}

	/// <summary>
	/// Unlike StoryJumpTo, it starts at the sentence MapStory.GetFirstMissionId returns, does not
	/// mark the knot as reached, and always sets the time at once.
	/// </summary>
	public static void StoryJumpToAndSkipToSwitchMission(int x, int y, int z = 1)
	{
		currentStoryPartLarge = x;
		currentStoryPartSmall = y;
		currentSentenceId = MapStory.GetFirstMissionId(x, y, z);
		current_mss = MapStory.GetSentence(currentStoryPartLarge, currentStoryPartSmall, currentSentenceId);
		newDayNightTime = current_mss.targetDayNightTime;
		instantTimeChange = true;
	}

	/// <summary>
	/// Replaces "$BagLv" with the bag level and "$ItemLv&lt;id&gt;" with the highest level of that
	/// item, for each id in the bag. Placeholders for ids not in the bag stay as written.
	/// </summary>
	public static string ReplaceSentence(string rawSentence)
	{
		string sentence = rawSentence;
		if (sentence.Contains("$BagLv"))
		{
			sentence = sentence.Replace("$BagLv", dataBag.bagLevel.ToString());
		}
		if (sentence.Contains("$ItemLv"))
		{
			for (int i = 1; i <= dataBag.itemId.Count; i++)
			{
				if (sentence.Contains("$ItemLv" + dataBag.itemId[i - 1]))
				{
					sentence = sentence.Replace("$ItemLv" + dataBag.itemId[i - 1], dataBag.GetItemMaxLv(dataBag.itemId[i - 1]).ToString());
				}
			}
		}
		return sentence;
	}

	public static float energyRecoverCD = 0f;

	/// <summary>
	/// Four cooldowns and sixteen cooldowns, both zeroed by InitData.
	/// </summary>
	public static float[] autoForgeCD = new float[4];

	public static float[] potionGenerateCD = new float[16];

	public static float autoSaveCD;

	public static DataBag dataBag;

	public static int currentStoryPartLarge = 1;

	public static int currentStoryPartSmall = 1;

	public static int currentSentenceId = 1;

	/// <summary>
	/// The seconds left before the current line finishes. StartNewSentence sets it, and
	/// ProgressSlotStr saves it.
	/// </summary>
	public static float waitSentenceCD = 0f;

	public static float textFlowTime = 0f;

	public static bool justEndOfPart = false;

	public static float showParagraphTime = 0f;

	public static bool isMsgBoxShowing = false;

	public static bool isMsgBoxOn = false;

	public static MapStorySentence current_mss;

	public static List<MapStorySentence> toShowSpeakList = new List<MapStorySentence>();

	public static List<MapStorySentence> toShowMissionList = new List<MapStorySentence>();

	public static SceneState currentStoryState = SceneState.playing;

	public static SceneState nextStoryState = SceneState.playing;

	public static int preStoryBackId = 0;

	public static bool toChangeFromPlayingToStory = false;

	public static bool toChangeFromStoryToPlaying = false;

	public static bool toContinueStory = false;

	public static bool missionListChanged = false;

	public static bool missionCheckedToShow = false;

	public static bool missionFailedToShow = false;

	public static bool hasCompleteMissionShowing = false;

	/// <summary>
	/// Values of 99999 or more never count down, and 1e8 is used for missions with no time limit.
	/// </summary>
	public static float missionCompleteCheckCD = 0f;

	/// <summary>
	/// Each entry is x = item id and y = level. The list is cleared when a mission or switch uses
	/// it, or when a new type-4 request starts.
	/// </summary>
	public static List<Vector2Int> manualThrowOutItem = new List<Vector2Int>();

	/// <summary>
	/// Entries are x = bag slot 1–16 and y = item id. The same layout is used for
	/// systemGetOutItemIdList.
	/// </summary>
	public static List<Vector2Int> systemPutInItemIdList = new List<Vector2Int>();

	public static List<Vector2Int> systemGetOutItemIdList = new List<Vector2Int>();

	/// <summary>
	/// Indexed by slot minus one, for slots 1–16.
	/// </summary>
	public static bool[] itemIconIsMoving = new bool[16];

	public static int newDayNightTime = 0;

	public static int oldDayNightTime = 0;

	public static bool instantTimeChange = false;

	/// <summary>
	/// Any value above -99998 is a parked countdown that the next StartNewSentence applies, and
	/// -99999 means none.
	/// </summary>
	public static float slotSaved_waitSentenceCD = -99999f;

	public static float waitSentenceCDDelta = -99999f;

	public static List<MsgBox> newMsgBoxList = new List<MsgBox>();

	public static List<int> systemOrderFunctionList = new List<int>();

	public static bool isSystemOrderFunctionOn = false;

	public static bool dissolveUntilDisappear = false;

	public static bool isStoryModePanelOn = false;

	public const float bubbleShiftInTime = 0.5f;

	public static float titleDayNightTime = 8f;

	public static float titleDayNightPreT = 7f;

	public static float playerReadRushPower = 0f;

	public static float defaultReadSpeed = 0f;

	public static bool isManualRead = true;

	public static bool hasClickManualComplete = false;

	public static bool toCompleteBubbleInManual = false;

	/// <summary>
	/// The knot loops append this many characters after the leading one, which gives 46 in all.
	/// </summary>
	public const int knotCountExceptPrologue = 45;

	/// <summary>
	/// One character per large part, 't' when reached. The string is kept at 46 characters by
	/// ClearStoryKnots, FullStoryKnots and LoadGlobalSlot.
	/// </summary>
	private static string hasReachedStoryKnot = "";

	public static string hasCompleteStoryKnot = "";

	public static float totalPlayingTime = 0f;

	public static float currentRoundPlayingTime = 0f;

	public static bool readWrongStory = false;

	private static List<string> historySpeakerList = new List<string>();

	private static List<string> historySentenceList = new List<string>();

	private static List<int> historyLargeKnot = new List<int>();

	/// <summary>
	/// Holds at most the last four digits entered through AddCheatCode.
	/// </summary>
	public static List<int> cheatCodeList = new List<int>();
}
