/*
 * Displays one bag slot: an icon that scales in and out, a level number and a progress bar, all
 * read from GameSlot.dataBag for positionId. GetItemOrderId returns 0 for an empty slot, or
 * otherwise a 1-based index into dataBag's itemId, itemLv and itemProgress. UpdateItemId compares
 * that item with the one shown and starts a remove, add or swap coroutine that ends in
 * ChangeValue. ChangeValue sets the level text and flags the bar, which Update then animates.
 * InitPositionId must run first, and Start must cache the components before any ChangeValue.
 */
using System; // 使用Math库
using System.Collections; // 使用列表
using System.Collections.Generic; // 使用列表
using UnityEngine;
using UnityEngine.UI;

public class ItemIconUnit : MonoBehaviour
{
	// 图标对象
	[SerializeField] private GameObject itemIcon;

	// 图标对象的Image组件
	private Image itemIconImage;
	
	// 进度条对象
	[SerializeField] private GameObject progressBar;
	
	// 进度条对象的Image组件
	private Image progressBarImage;

	// 等级字符串对象
	[SerializeField] private GameObject lvStr;

	// 等级字符串对象的Text组件
	private Text lvStrText;
	
	// 外部资源图库
	[SerializeField] private Texture2D[] texturePrefab = new Texture2D[12];
	
	// 背包位置
	private int positionId;

	// 背包物品
	private int itemId;
	
	// 物品进度
	private int progress;
	
	// 物品等级
	private int lv;
	
	// 背包离开位置
	private Vector3 bagExitPosition;
	
	// 模块专有
	// 图标动画开始
	private bool isIconAnimationStart;
	// 进度动画开始
	private bool isProgressAnimationStart;
	
	public void InitPositionId(int newPositionId)
	{
		positionId = newPositionId;
		// 背包离线位置初始化
		int zAxisOrder = Mathf.CeilToInt((float)positionId / 4);
		bagExitPosition = new Vector3(0, 120*zAxisOrder, 0);
	}

	// Use this for initialization
	void Start()
	{
		// Material Get
		itemIconImage = itemIcon.GetComponent<Image>();
		progressBarImage = progressBar.GetComponent<Image>();
		lvStrText = lvStr.GetComponent<Text>();
		// Icons start hidden at zero scale until an item is added.
		itemIcon.transform.localScale = new Vector3(0,0,1);
	}

	// Update is called once per frame
	void Update()
	{
		// 进度动画开始
		CheckProgressChange();
	}
	
	// 检测动画开始
	private void CheckProgressChange()
	{
		// 检测更新进度条的外部开关是否开启
		if (isProgressAnimationStart == true)
		{
			// Clearing the flag first means several ChangeProgress calls in one frame start only
			// one bar animation.
			isProgressAnimationStart = false;
			StopCoroutine("ChangeProgressBarCR");
			StartCoroutine("ChangeProgressBarCR");
		}
	}
	
	// 协程-更新进度条
	IEnumerator ChangeProgressBarCR()
	{
		int energyNeed = 0;
		float scaleX = 0;
		// Level 0 empties the bar. Otherwise the target is progress over the level's requirement,
		// so 30 of 120 gives 0.25.
		if (lv > 0)
		{
			// 获取物品升级进度上限
			energyNeed = MapDataLib.mdItem.GetExpNeedByLv(lv);
			// 获取目标大小槽比例
			scaleX = (float)progress / energyNeed;
		}
		// 接近目标值
		while (Mathf.Abs(scaleX - progressBar.transform.localScale.x) > 0.01f)
		{	
			// 更新大小
			progressBar.transform.localScale = Vector3.Lerp(progressBar.transform.localScale, new Vector3(scaleX,1,1), Mathf.Min(1f,10f * Time.deltaTime));
			// The bar closes up to 10 * deltaTime of the gap per frame and stops within 0.01 of
			// the target, with no final snap.
			yield return 0;
		}
	}

	// 强制更新物品Id
	public void ForceUpdateItemId(float timeScale = 1f)
	{
		// 获取物品序号
		int curId = GameSlot.dataBag.GetItemOrderId(positionId);
		// 正常为>=0，利用背包函数安全性
		int curItemId = 0;
		if (curId == 0)
		{
			// 当为0时，物品Id为0
			curItemId = 0;
		}
		else
		{
			// 当为1及其以上时，物品Id为itemId[序号-1]
			curItemId = GameSlot.dataBag.itemId[curId - 1];
		}
		// 如果当前目标物品为空
		if (curItemId == 0)
		{
			itemId = 0;
			StopCoroutine("addItem");
			StopCoroutine("changeItem");
			// 图标面板消失
			itemIcon.transform.localScale = new Vector3(0,0,1);
			// An empty slot is hidden at once, without shrinking, and its level text and bar are
			// cleared.
			ChangeValue(0, 0);
		}
		else
		{
			// 停止协程，有可能上一个物品正处于准备变小的过程里
			itemId = curItemId;
			StopCoroutine("addItem");
			// This replays the grow-in from zero scale even when the item shown is unchanged.
			StartCoroutine("addItem", timeScale);
		}
	}
	
	// 更新物品Id
	public void UpdateItemId(float timeScale = 0.5f)
	{
		// 获取物品序号
		int curId = GameSlot.dataBag.GetItemOrderId(positionId);
		// 正常为>=0，利用背包函数安全性
		int curItemId = 0;
		if (curId == 0)
		{
			// 当为0时，物品Id为0
			curItemId = 0;
		}
		else
		{
			// 当为1及其以上时，物品Id为itemId[序号-1]
			curItemId = GameSlot.dataBag.itemId[curId - 1];
		}
		// 如果当前目标物品为空
		if (curItemId == 0)
		{
			itemId = 0;
			// 停止协程，有可能上一个物品正处于准备变大的过程里
			StopCoroutine("addItem");
			StopCoroutine("changeItem");
			StopCoroutine("removeItem");
			// itemId is cleared before the shrink, so a later call sees an empty slot and grows in
			// rather than swapping.
			StartCoroutine("removeItem", timeScale);
		}
		else
		{
			if (itemId == 0)
			{
				// 当前 空 转变为 目标物品
				itemId = curItemId;
				// 停止协程，有可能上一个物品正处于准备变小的过程里
				StopCoroutine("addItem");
				StartCoroutine("addItem", timeScale);
			}
			else
			{
				// 当前 物品 转变为 目标物品
				if (itemId != curItemId)
				{
					// 当前物体Id不同于目标物体Id时
					itemId = curItemId;
					// 停止协程，有可能上一个物品正处于准备变大的过程里
					StopCoroutine("changeItem");
					// The swap reads itemId only after the shrink, so a newer change made
					// meanwhile shows the latest item.
					StartCoroutine("changeItem", timeScale);
				}
				else
				{
					// 无操作
					ChangeValue();
				}
			}
		}
	}
	
	// 协程-改变物品
	IEnumerator changeItem(float timeScale = 1f)
	{
		// 图标面板消失 - 隔离进程
		float t = 0.5f * timeScale;
		while (t >= 0)
		{
			// Scale is t * 2 / timeScale, going from 1 at t = 0.5 * timeScale down to 0, so
			// timeScale 0.5 gives a 0.25 s shrink.
			itemIcon.transform.localScale = new Vector3(t*2/timeScale, t*2/timeScale, 1);
			yield return 0;
			t -= Time.deltaTime;
		}
		itemIcon.transform.localScale = new Vector3(0, 0, 1);
		// The sprite is taken from texturePrefab[itemId - 1] as a 112 by 112 area with a centred
		// pivot.
		itemIconImage.sprite = null;
		
		// 被外部程序控制
		itemIconImage.sprite = Sprite.Create(texturePrefab[(itemId - 1)], new Rect(0, 0, 112, 112), new Vector2(0.5f, 0.5f));
		
		// 图标面板出现 - 隔离进程
		t = 0; // 动画保护
		while (t <= 0.5f * timeScale)
		{
			itemIcon.transform.localScale = new Vector3(t*2/timeScale, t*2/timeScale, 1);
			yield return 0;
			t += Time.deltaTime;
		}
		// The loop stops just short of full size, so the scale is snapped to 1.
		itemIcon.transform.localScale = new Vector3(1, 1, 1);
		// 发送命令-通知属性刷新
		ChangeValue();

	}
	
	// 协程-增加物品
	IEnumerator addItem(float timeScale = 1f)
	{
		// 图标面板消失

		itemIcon.transform.localScale = new Vector3(0, 0, 1);
		itemIconImage.sprite = null;
		
		// 被外部程序控制
		itemIconImage.sprite = Sprite.Create(texturePrefab[(itemId - 1)], new Rect(0, 0, 112, 112), new Vector2(0.5f, 0.5f));

		// 图标面板出现 - 隔离进程
		for (float t = 0f; t <= 0.5f * timeScale; t += Time.deltaTime)
		{
			itemIcon.transform.localScale = new Vector3(t*2/timeScale, t*2/timeScale, 1);
			yield return 0;
		}
		itemIcon.transform.localScale = new Vector3(1, 1, 1);

		// 发送命令-通知属性刷新
		ChangeValue();
	}
	
	// 协程-删除物品
	IEnumerator removeItem(float timeScale = 1f)
	{
		// 图标面板消失 - 隔离进程
		for (float t = 0.5f * timeScale; t >= 0; t -= Time.deltaTime)
		{
			itemIcon.transform.localScale = new Vector3(t*2/timeScale, t*2/timeScale, 1);
			yield return 0;
		}
		// After the shrink, the level text is cleared and the bar animates to empty.
		itemIcon.transform.localScale = new Vector3(0, 0, 1);

		// 发送命令-通知属性刷新
		ChangeValue(0, 0);
	}
	
	public void ChangeValue()
	{
		// An empty slot leaves the displayed level and bar as they are.
		int thisId = GameSlot.dataBag.GetItemOrderId(positionId);
		if (thisId == 0)
		{
			return;
		}
		int newLv = GameSlot.dataBag.itemLv[thisId - 1];
		int newProgress = GameSlot.dataBag.itemProgress[thisId - 1];
		ChangeValue(newLv, newProgress);
	}
	
	public void ChangeValue(int pId)
	{
		// Looks up position pId but updates this icon.
		int thisId = GameSlot.dataBag.GetItemOrderId(pId);
		if (thisId == 0)
		{
			return;
		}
		int newLv = GameSlot.dataBag.itemLv[thisId - 1];
		int newProgress = GameSlot.dataBag.itemProgress[thisId - 1];
		ChangeValue(newLv, newProgress);
	}
	
	public void ChangeValue(int newLv, int newProgress)
	{
		ChangeLevel(newLv);
		ChangeProgress(newProgress);
	}
	
	public void ChangeLevel(int newLv)
	{
		// 改变等级值
		lv = newLv;
		// Level 0 hides the number. The colour comes from numColor only when the slot holds an
		// item.
		if (lv == 0)
		{
			lvStrText.text = "";
			return;
		}
		// 当等级为1及其以上时，等级字符串为 等级
		int itemId = 0;
		int id = GameSlot.dataBag.GetItemOrderId(positionId);
		if (id > 0)
		{
			itemId = GameSlot.dataBag.itemId[id - 1];
			lvStrText.color = MapDataLib.mdItem.numColor[itemId - 1];
		}
		lvStrText.text = lv.ToString();
	}
	
	public void ChangeProgress(int newProgress)
	{
		// 改变进度值
		progress = newProgress;
		int itemId = 0;
		int id = GameSlot.dataBag.GetItemOrderId(positionId);
		if (id > 0)
		{
			itemId = GameSlot.dataBag.itemId[id - 1];
			// The bar colour follows the item. The width change waits for the next Update, which
			// sees the flag set below.
			progressBarImage.color = MapDataLib.mdItem.barColor[itemId - 1];
		}
		// 图标进度条动画开始
		isProgressAnimationStart = true;
	}

	// 系统物品开始离开动画
	public void StartSystemItemOutAnimation()
	{
		StartCoroutine("StartSystemItemOutAnimationCR");
	}
	
	// 协程
	IEnumerator StartSystemItemOutAnimationCR()
	{
		// Eases toward the exit point for about one second, then jumps back to the centre and
		// clears this slot's GameSlot.itemIconIsMoving entry at positionId - 1.
		for (float t = 0f; t <= 1f; t += Time.deltaTime)
		{
			// 物体接近背包离开位置
			itemIcon.transform.localPosition = Vector3.Lerp(itemIcon.transform.localPosition, bagExitPosition, Mathf.Min(1f,10f * Time.deltaTime));

			yield return 0;
		}
		itemIcon.transform.localPosition = Vector3.zero;
		// 关闭移动开关
		GameSlot.itemIconIsMoving[positionId - 1] = false;
	}
	
	// 系统物品开始进入动画
	public void StartSystemItemInAnimation()
	{
		StartCoroutine("StartSystemItemInAnimationCR");
	}
	
	// 协程
	IEnumerator StartSystemItemInAnimationCR()
	{
		// 物体转变为背包位置
		itemIcon.transform.localPosition = bagExitPosition;
		// Starts at the exit point and eases back toward the centre over about one second; the
		// final snap closes the remaining gap.
		for (float t = 0f; t <= 1f; t += Time.deltaTime)
		{
			// 物体接近000
			itemIcon.transform.localPosition = Vector3.Lerp(itemIcon.transform.localPosition, Vector3.zero, Mathf.Min(1f,10f * Time.deltaTime));
			yield return 0;
		}
		itemIcon.transform.localPosition = Vector3.zero;
		// 关闭移动开关
		GameSlot.itemIconIsMoving[positionId - 1] = false;
	}
} // end of class
