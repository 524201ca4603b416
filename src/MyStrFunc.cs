/*
 * Static text and number helpers plus the scene's sound player. MyStrFunc wraps text at a
 * per-language line length and reveals it gradually against the shared countdown aiWordsCD. It
 * also splits CSV rows and delimited integer lists, formats play time and picks random rhythm
 * patterns. SoundManager caches every template's AudioSource in Start. Then, each frame, it turns
 * raised GameSound flags into spawned copies, reapplies volumes when GameSound.soundChanged is
 * set, and crossfades the twelve music-box tracks between two MapDataLib presets when
 * GameSound.musicBoxChanged is set. Callers drive it through these static flags rather than by
 * calling SoundManager.
 */
using System.Collections; // 使用列表
using System.Collections.Generic; // 使用列表
using UnityEngine;
using UnityEngine.UI;

public class MyStrFunc
{
	// 语言系统 - 用于调整中文字符行距
	public static float[] languageFontScale = new float[] {1f, 0.5f};
	
	// AI词句系统 - 剩余的缓冲时长
	public static float aiWordsCD = 0f;
	
	// 导出的字符串 - 当字符串过长时，分包的结果
	public static List<string> devidedBigStrList = new List<string>();
	
	
	/// <summary>
	/// Zero or negative length gives an empty string.
	/// </summary>
	public static string getBlankString(int length)
	{
		string str = "";
		for (int i = 1; i <= length; i++)
		{
			str = str + "\0";
		}
		return str;
	}
	
	public static string turnToLines(string str1, int countPerLine)
	{
		int nowLineCount = 0;
		// str1.Length is re-read on each pass, so the bound grows as newlines are inserted.
		for (int i = 1; i <= str1.Length-1; i++) // 不需要判断最后一个字符是不是换行了，因为后面肯定会拼接重要信息，不会导致一句话的结尾独占一行
		{
			nowLineCount ++;
			// Insert at i puts the newline after the first i characters, and i++ skips it so it is
			// not counted. With a break every 2 characters, "abcdef" becomes "ab\ncd\nef"; with
			// countPerLine 150 and scale 0.5, a break comes every 300.
			if (nowLineCount == Mathf.RoundToInt(countPerLine / languageFontScale[(int)GameStatus.currentLanguageType])) // 行数计算，如果是中文就压缩为一半行数（150/0.5=300）
			{
				str1 = str1.Insert(i, "\n");
				i++;
				nowLineCount = 0;
			}
		}
		return str1;
	}
	
	/// <summary>
	/// Wraps like turnToLines but also checks the final position, so a length that is an exact
	/// multiple of the line length gets a trailing newline. Each call uses up Time.deltaTime from
	/// aiWordsCD, so it is meant to be called once per frame.
	/// </summary>
	public static string speakingLines(string str1, int countPerLine)
	{
		string str2 = "";
		float showCounterFloat = 0f;
		int nowLineCount = 0;
		
		// 如果字符串为空，直接返回
		if (str1.Length == 0)
		{
			// This early return also keeps the reveal formula below from dividing by zero.
			return "";
		}
		// 换行
		for (int i = 1; i <= str1.Length; i++)
		{
			nowLineCount ++;
			// 进行强制换行计数
			if (nowLineCount == Mathf.RoundToInt(countPerLine / languageFontScale[(int)GameStatus.currentLanguageType])) // 行数计算，如果是中文就压缩为一半行数（150/0.5=300）
			{
				// 插入换行符
				str1 = str1.Insert(i, "\n");
				// 越过换行符
				i++;
				nowLineCount = 0;
			}
		}
		// 如果aiWordsCD小于0，直接返回str1整句，不用缓慢显示了
		if (aiWordsCD <= 0)
		{
			// Returns the whole text without changing aiWordsCD.
			return str1;
		}
		// 显示缓慢计数
		aiWordsCD -= Time.deltaTime * 2;
		try
		{
			// Reduces to Length - 5 * aiWordsCD: with 50 characters and 4 s left, 30 characters
			// show. As aiWordsCD falls by 2 per second, 10 characters appear per second whatever
			// the length.
			showCounterFloat = str1.Length * (str1.Length * 0.2f - aiWordsCD) / (str1.Length * 0.2f);
			// Clamped to 0..Length, so a large aiWordsCD shows nothing.
			str2 = str1.Substring(0, Mathf.Max(0, Mathf.Min(Mathf.FloorToInt(showCounterFloat), str1.Length)));
		}
		catch
		{
			// On an exception the values are logged and str2 stays empty.
			Debug.Log(str1.Length * (str1.Length * 0.2f - aiWordsCD) / (str1.Length * 0.2f));
			Debug.Log(str1.Length);
		}
		return str2;
	}

	public static void devideBigStrToLittlePack(string strToDevide)
	{
		// Chunks of 500, rounded up: 1203 characters gives chunks of 500, 500 and 203, while an
		// empty string gives 0 and an empty list.
		int countCell = Mathf.CeilToInt((float)strToDevide.Length / 500);
		devidedBigStrList.Clear();
		if (countCell == 0)
		{
			return;
		}
		for (int i = 1; i <= countCell-1; i++)
		{
			devidedBigStrList.Add(strToDevide.Substring((i-1)*500, 500));
		}
		devidedBigStrList.Add(strToDevide.Substring((countCell-1)*500));
	}
	
	public static string GetPlayTimeByFloat(float trueSec)
	{
		int showHour = 0;
		int showMin = 0;
		// Whole seconds are integer-divided, so 3725.9 s gives 62 minutes, shown as 2 after the
		// modulo.
		showMin = Mathf.FloorToInt(Mathf.FloorToInt(trueSec) / 60) % 60;
		// Whole hours: 3725 s gives 1, so the result reads 1 hour 2 minutes.
		showHour = Mathf.FloorToInt(Mathf.FloorToInt(trueSec) / 3600);
		if (showHour > 0)
		{
			//now时长已经过了1小时
			return showHour + "小时" + showMin + "分钟";
		}
		// Under an hour only minutes show, so 59 s formats as zero minutes.
		return showMin + "分钟";
	}
	
	/// <summary>
	/// Splits on commas outside double quotes. Quotes only toggle inQuote and stay in the field
	/// until ClearQuoteOfStr strips one outer pair, so a,"b,c",d gives a, b,c and d.
	/// </summary>
	public static List<string> GetSplitStrByCSVFormat(string dataStr)
	{
		List<string> dataList = new List<string>();
		int now_start = 1;
		bool inQuote = false;
		for (int i = 1; i <= dataStr.Length; i++)
		{
			if (dataStr[i - 1] == '"')
			{
				inQuote = !inQuote;
			}
			else if (dataStr[i - 1] == ',' && !inQuote)
			{
				dataList.Add(ClearQuoteOfStr(dataStr.Substring(now_start - 1, i - now_start)));
				now_start = i + 1;
			}
		}
		// The text after the last comma is always added, so an empty row yields one empty field
		// and a trailing comma yields a trailing empty field.
		dataList.Add(ClearQuoteOfStr(dataStr.Substring(now_start - 1, dataStr.Length + 1 - now_start)));
		return dataList;
	}
	
	public static string ClearQuoteOfStr(string str)
	{
		if (str.Length >= 2 && str[0] == '"' && str[str.Length - 1] == '"')
		{
			return str.Substring(1, str.Length - 2);
		}
		return str;
	}
	
	/// <summary>
	/// Stops at the first entry int.Parse rejects and returns what came before: "1,2,x,4" gives 1
	/// and 2, and "1,,2" gives only 1.
	/// </summary>
	public static List<int> GetSplitIntByChar(string dataStr, char c)
	{
		List<int> list = new List<int>();
		if (dataStr == "")
		{
			return list;
		}
		string[] parts = dataStr.Split(c);
		for (int i = 1; i <= parts.Length; i++)
		{
			try
			{
				list.Add(int.Parse(parts[i - 1]));
			}
			catch
			{
				return list;
			}
		}
		return list;
	}
	
	/// <summary>
	/// Groups are split on charOfOr and integers within each group on charOfAnd, so "1+2|3" with
	/// '|' and '+' gives [[1,2],[3]].
	/// </summary>
	public static List<List<int>> Get2DSplitIntListBy2Char(string dataStr, char charOfOr, char charOfAnd)
	{
		List<List<int>> list = new List<List<int>>();
		if (dataStr == "")
		{
			return list;
		}
		string[] groups = dataStr.Split(charOfOr);
		for (int i = 1; i <= groups.Length; i++)
		{
			list.Add(new List<int>());
			list[i - 1] = GetSplitIntByChar(groups[i - 1], charOfAnd);
		}
		return list;
	}
	
	/// <summary>
	/// id is 1-based: ("abc", 2, 'x') gives "axc", and an id outside 1..Length returns the text
	/// unchanged.
	/// </summary>
	public static string ChangeStrChar(string str, int id, char newChar) // StrReplace的大兄弟函数
	{
		string str2 = "";
		for (int i = 1; i <= str.Length; i++)
		{
			if (i != id)
			{
				str2 += str[i - 1].ToString();
			}
			else
			{
				str2 += newChar.ToString();
			}
		}
		return str2;
	}
	
	/// <summary>
	/// Six patterns, each summing to 0.5. Random.Range with int bounds excludes 6, so each pattern
	/// can be drawn, and a fresh list is built on every call.
	/// </summary>
	public static List<float> getTempoList_4_4()
	{
		List<float>[] tempoArray = new List<float>[6];
		for (int i = 1; i <= 6; i++)
		{
			tempoArray[i-1] = new List<float>();
		}
		tempoArray[0].Add(0.5f);
		tempoArray[1].Add(0.25f);
		tempoArray[1].Add(0.25f);
		tempoArray[2].Add(0.25f);
		tempoArray[2].Add(0.125f);
		tempoArray[2].Add(0.125f);
		tempoArray[3].Add(0.125f);
		tempoArray[3].Add(0.125f);
		tempoArray[3].Add(0.25f);
		tempoArray[4].Add(0.125f);
		tempoArray[4].Add(0.25f);
		tempoArray[4].Add(0.125f);
		tempoArray[5].Add(0.125f);
		tempoArray[5].Add(0.125f);
		tempoArray[5].Add(0.125f);
		tempoArray[5].Add(0.125f);
		return tempoArray[UnityEngine.Random.Range(0, 6)];
	}
	
	/// <summary>
	/// Twelve patterns, each summing to 1.2. Slot 0 is filled last, which is harmless because
	/// selection happens only after all slots are filled.
	/// </summary>
	public static List<float> getTempoList_3_4()
	{
		List<float>[] tempoArray = new List<float>[12];
		for (int i = 1; i <= 12; i++)
		{
			tempoArray[i-1] = new List<float>();
		}
		tempoArray[1].Add(0.4f);
		tempoArray[1].Add(0.8f);
		tempoArray[2].Add(0.8f);
		tempoArray[2].Add(0.4f);
		tempoArray[3].Add(0.4f);
		tempoArray[3].Add(0.4f);
		tempoArray[3].Add(0.4f);
		tempoArray[4].Add(0.2f);
		tempoArray[4].Add(0.2f);
		tempoArray[4].Add(0.8f);
		tempoArray[5].Add(0.8f);
		tempoArray[5].Add(0.2f);
		tempoArray[5].Add(0.2f);
		tempoArray[6].Add(0.2f);
		tempoArray[6].Add(0.2f);
		tempoArray[6].Add(0.4f);
		tempoArray[6].Add(0.4f);
		tempoArray[7].Add(0.4f);
		tempoArray[7].Add(0.2f);
		tempoArray[7].Add(0.2f);
		tempoArray[7].Add(0.4f);
		tempoArray[8].Add(0.4f);
		tempoArray[8].Add(0.4f);
		tempoArray[8].Add(0.2f);
		tempoArray[8].Add(0.2f);
		tempoArray[9].Add(0.2f);
		tempoArray[9].Add(0.2f);
		tempoArray[9].Add(0.2f);
		tempoArray[9].Add(0.2f);
		tempoArray[9].Add(0.4f);
		tempoArray[10].Add(0.2f);
		tempoArray[10].Add(0.2f);
		tempoArray[10].Add(0.4f);
		tempoArray[10].Add(0.2f);
		tempoArray[10].Add(0.2f);
		tempoArray[11].Add(0.4f);
		tempoArray[11].Add(0.2f);
		tempoArray[11].Add(0.2f);
		tempoArray[11].Add(0.2f);
		tempoArray[11].Add(0.2f);
		tempoArray[0].Add(0.2f);
		tempoArray[0].Add(0.2f);
		tempoArray[0].Add(0.2f);
		tempoArray[0].Add(0.2f);
		tempoArray[0].Add(0.2f);
		tempoArray[0].Add(0.2f);
		return tempoArray[UnityEngine.Random.Range(0, 12)];
	}
} // end of class

/// <summary>
/// The array sizes must match GameSound's sound and music counts, because Start and Update loop
/// to those counts and index them directly.
/// </summary>
public class SoundManager : MonoBehaviour
{
	// Forge
	public GameObject[] soundList_forge = new GameObject[GameSound.soundCount_forge];
	// System
	public GameObject[] soundList_system = new GameObject[GameSound.soundCount_system];
	// Story
	public GameObject[] soundList_story = new GameObject[GameSound.soundCount_story];
	// MusicBox
	public GameObject[] musicList = new GameObject[GameSound.musicCount];
	
	// AudioSource - Forge
	private AudioSource[] audioSourceList_forge = new AudioSource[GameSound.soundCount_forge];
	// AudioSource - System
	private AudioSource[] audioSourceList_system = new AudioSource[GameSound.soundCount_system];
	// AudioSource - Story
	private AudioSource[] audioSourceList_story = new AudioSource[GameSound.soundCount_story];
	// AudioSource - MusicBox
	private AudioSource[] audioSourceList_music = new AudioSource[GameSound.musicCount];
	void Start()
	{
		// 钉锤音 SE1-SE16
		for (int i = 1; i <= GameSound.soundCount_forge; i++)
		{
			// Instantiate copies a template's current settings, so a volume set on a cached source
			// applies only to copies spawned afterwards.
			audioSourceList_forge[i - 1] = soundList_forge[i - 1].GetComponent<AudioSource>();
			audioSourceList_forge[i - 1].Stop();
			// GameSound volumes run 0-100, and the factor 0.01 maps them to the AudioSource range
			// 0-1.
			audioSourceList_forge[i - 1].volume = GameSound.volume_forge * 0.01f;
		}
		// 系统音 SES1-SES10
		for (int i = 1; i <= GameSound.soundCount_system; i++)
		{
			audioSourceList_system[i - 1] = soundList_system[i - 1].GetComponent<AudioSource>();
			audioSourceList_system[i - 1].Stop();
			// System sounds take the forge volume.
			audioSourceList_system[i - 1].volume = GameSound.volume_forge * 0.01f;
		}
		// 故事音效 ES1-ES39
		for (int i = 1; i <= GameSound.soundCount_story; i++)
		{
			audioSourceList_story[i - 1] = soundList_story[i - 1].GetComponent<AudioSource>();
			audioSourceList_story[i - 1].Stop();
			audioSourceList_story[i - 1].volume = GameSound.volume_story * 0.01f;
		}
		
		// 音乐盒 BABY
		for (int i = 1; i <= GameSound.musicCount; i++)
		{
			audioSourceList_music[i - 1] = musicList[i - 1].GetComponent<AudioSource>();
			// Tracks start silent, and the crossfade sets their levels.
			audioSourceList_music[i - 1].volume = 0;
		}
		
		GameSound.Init();
		
		GameStatus.hasLoadSound = true; // 音效初始化完成
	}
	
	// Update is called once per frame
	void Update()
	{
		// Forge
		for (int i = 1; i <= GameSound.soundCount_forge; i++)
		{
			// 判断是否要发出声音
			if (GameSound.isSoundStart_forge[i - 1] == true)
			{
				// 发出声音
				Instantiate(soundList_forge[i-1], transform);
				// 关闭声音发送开关
				GameSound.isSoundStart_forge[i - 1] = false;
			}
		}
		// System
		for (int i = 1; i <= GameSound.soundCount_system; i++)
		{
			// 判断是否要发出声音
			if (GameSound.isSoundStart_system[i - 1] == true)
			{
				// 发出声音
				Instantiate(soundList_system[i-1], transform);
				// 关闭声音发送开关
				GameSound.isSoundStart_system[i - 1] = false;
			}
		}
		// Story
		for (int i = 1; i <= GameSound.soundCount_story; i++)
		{
			// 判断是否要发出声音
			if (GameSound.isSoundStart_story[i - 1] == true)
			{
				// 发出声音
				Instantiate(soundList_story[i-1], transform);
				// 关闭声音发送开关
				GameSound.isSoundStart_story[i - 1] = false;
			}
		}
		
		
		// 更改整体音量
		if (GameSound.soundChanged == true)
		{
			// Only forge and story sources are refreshed here; system sources keep the volume set
			// in Start.
			GameSound.soundChanged = false;
			
			// Forge
			for (int i = 1; i <= GameSound.soundCount_forge; i++)
			{
				audioSourceList_forge[i - 1].volume = GameSound.volume_forge * 0.01f;
			}
			// Story
			for (int i = 1; i <= GameSound.soundCount_story; i++)
			{
				audioSourceList_story[i - 1].volume = GameSound.volume_story * 0.01f;
			}
			
		}
		
		// 更改音乐盒
		if (GameSound.musicBoxChanged == true)
		{
			GameSound.musicBoxChanged = false;
			
			musicFadeOut();
		}
	}
	
	private void musicFadeOut()
	{
		// Stopping by name first keeps a single fade running, so a new change restarts it from the
		// current presets.
		StopCoroutine("musicFadeOutCoroutine");
		StartCoroutine("musicFadeOutCoroutine");
	}
	
	private IEnumerator musicFadeOutCoroutine()
	{
		// The fade lasts about one second, and both ids are read every frame. For a track at 0.2
		// in the current preset and 0.8 in the next, with volume_music 50, the level at t 0.5 is
		// (0.2 + 0.6 * 0.5) * 0.5 = 0.25.
		for (float t = 0f; t <= 1f; t += Time.deltaTime)
		{
			for (int i = 1; i <= GameSound.musicCount; i++)
			{
				// 净增益/损
				float ICVolume = MapDataLib.musicBox.volume[GameSound.nextMusicBoxId][i - 1] - MapDataLib.musicBox.volume[GameSound.currentMusicBoxId][i - 1];
				// 变换音量
				audioSourceList_music[i - 1].volume = (MapDataLib.musicBox.volume[GameSound.currentMusicBoxId][i - 1] + ICVolume * t) * GameSound.volume_music * 0.01f;
			}
			yield return 0;
		}
		// t seldom lands exactly on 1, so the next preset is applied exactly here;
		// currentMusicBoxId is left unchanged.
		for (int i = 1; i <= GameSound.musicCount; i++)
		{
			audioSourceList_music[i - 1].volume = MapDataLib.musicBox.volume[GameSound.nextMusicBoxId][i - 1] * GameSound.volume_music * 0.01f;
		}
	}
} // end of class
