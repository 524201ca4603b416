/*
 * Moves a coin-flow object in two eased stages and then destroys it. EconomyFlowEffect carries a
 * start point, two targets and a tint that describe such a flow. Nothing moves until
 * StartAnimation sets the flag, so targetPosition1 and targetPosition2 must be assigned before
 * that call.
 */
using System.Collections; // 使用列表
using System.Collections.Generic; // 使用列表
using UnityEngine;
using System;
using UnityEngine.UI;

public class EconomyFlowUnit : MonoBehaviour
{
	// 变速器1
	[SerializeField] private float transSpeed1 = 8f;
	// 变速器2
	[SerializeField] private float transSpeed2 = 3f;
	// 目标点1
	public Vector3 targetPosition1;
	// 目标点2
	public Vector3 targetPosition2;
	// 是否开始动画
	private bool hasStartAnimation;
	// 时间参量
	private float t;
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		if (hasStartAnimation)
		{
			// 动画时间 +1
			t += Time.deltaTime;

			// Each frame covers speed * deltaTime of the remaining gap. At 60 fps, stage one
			// closes about 13% per frame for 0.5 s and stage two about 5% per frame until 1.5 s,
			// so a target may not be reached before removal.
			if (t < 0.5f)
			{
				// 0.5s之前，接近目标点1
				transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition1, transSpeed1 * Time.deltaTime);
			}
			else if (t < 1.5f)
			{
				// 0.5s 至 1.5s，接近目标点2
				transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition2, transSpeed2 * Time.deltaTime);
			}
			else
			{
				// 1.5s 至 销毁自己
				Destroy(gameObject);
			}

		}
	}
	
	public void StartAnimation()
	{
		t = 0;
		hasStartAnimation = true;
	}
} // end of class

public class EconomyFlowEffect
{
	// 初始位置
	public Vector3 startPosition;
	// 目标1位置
	public Vector3 targetPosition1;
	// 目标2位置
	public Vector3 targetPosition2;
	// 微扰颜色
	public Color color;

	public EconomyFlowEffect()
	{
		startPosition = Vector3.zero;
		targetPosition1 = Vector3.zero;
		targetPosition2 = new Vector3(0,-500,0);
		// Each tint channel is random between 0.8 and 1, and target2 defaults to 500 units below
		// the origin.
		color = new Color(UnityEngine.Random.Range(0.8f,1f), UnityEngine.Random.Range(0.8f,1f), UnityEngine.Random.Range(0.8f,1f));
	}

	public EconomyFlowEffect(Vector3 startPositionb, Vector3 targetPosition1b, Vector3 targetPosition2b, Color color1)
	{
		startPosition = startPositionb;
		targetPosition1 = targetPosition1b;
		targetPosition2 = targetPosition2b;
		color = color1;
	}

	public EconomyFlowEffect(EconomyFlowEffect efe)
	{
		startPosition = efe.startPosition;
		targetPosition1 = efe.targetPosition1;
		targetPosition2 = efe.targetPosition2;
		color = efe.color;
	}
} // end of class
