/*
 * While the scene is in the info-panel state, each left-button release inside this object's
 * polygon collider appends systemOrderId to GameSlot.systemOrderFunctionList for other code to
 * handle.
 */
using System; // 引入系统基类
using System.IO; // 引入文件处理
using System.Collections; // 引入列表
using System.Collections.Generic; // 引入列表
using UnityEngine;
using UnityEngine.UI;

public class MyPolygonBtn : MonoBehaviour
{
	public int systemOrderId;
	
	private PolygonCollider2D PC2D;
	
	// Use this for initialization
	void Start()
	{
		PC2D = GetComponent<PolygonCollider2D>();
	}
	
	// Update is called once per frame
	void Update()
	{
		if (GameStatus.CurrentSceneState == SceneState.playing_infopanel)
		{
			// Acting on release rather than press queues each click once.
			if (Input.GetMouseButtonUp(0))
			{
				// 检测鼠标点击是否在按钮区域内
				if (GetComponent<PolygonCollider2D>().OverlapPoint(Input.mousePosition) == true)
				{
					// 在范围内
					Debug.Log("click on");
					// 发出系统命令
					GameSlot.systemOrderFunctionList.Add(systemOrderId);
				}
				else
				{
					// 未在范围内
					Debug.Log("click off");
				}
			}
		}
	}
} // end of class
