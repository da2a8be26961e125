/*
 * Tracks a dragged sprite against a list of target colliders and reports what happens through the
 * Inspector-assignable events in callBack. Awake pairs each target with an indicator transform by
 * list index. Picking up the SpriteDrag on the same object fires OnPickEvent and shows those
 * indicators. While dragging, the colliders passed to OnHover decide between hover-enter and
 * hover-in, and OnHoverOut reports either an exit or plain outside movement. OnDrop hides the
 * indicators and reports where the drop landed. The currently hovered target is the only state
 * carried between these calls, and every drop clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

/// <summary>
/// 拖动进入碰撞区的侦听脚本
/// </summary>
public class SpriteDragHoverListener : MonoBehaviour {
	/// <summary>
	/// Counts calls to RemoveSpecifiedTarget with a non-null collider, including calls for
	/// colliders that were not in the list.
	/// </summary>
	public int RemovedSpecifiedTargetCount
	{
		get
		{
			return removedSpecifiedTargetCount;
		}
	}

	[HideInInspector]
	public SpriteDrag dragger;
	/// <summary>
	/// Events fire with the dragged object first; the two-argument events pass the target
	/// collider's object second.
	/// </summary>
	public HoveCallBack callBack = new HoveCallBack();
	[System.Serializable]
	public class HoveCallBack{      
		[Header("在col区域内移动")]
		public UnityEventExt2 OnHoverInEvent = new UnityEventExt2();
		[Header("在col区域外移动")]
		public UnityEventExt1 OnHoverOutEvent = new UnityEventExt1();
		[Header("拿起")]
		public UnityEventExt1 OnPickEvent = new UnityEventExt1();
		[Header("放下")]
		public UnityEventExt1 OnDropEvent = new UnityEventExt1();

		[Header("进入col")]
		public UnityEventExt2 OnHoverEnterEvent = new UnityEventExt2();
		[Header("退出col")]
		public UnityEventExt2 OnHoverExitEvent = new UnityEventExt2();
		[Header("放下在col内")]
		public UnityEventExt2 OnDropInEvent = new UnityEventExt2();
		[Header("放下在col外")]
		public UnityEventExt1 OnDropOutEvent = new UnityEventExt1();

		
	}



	/// <summary>
	/// Targets and indicators are matched by index, so entry i of specifiedTargetIndicators belongs
	/// to entry i of specifiedTargets.
	/// </summary>
	public List<Collider2D> specifiedTargets = new List<Collider2D>();
	public List<Transform> specifiedTargetIndicators = new List<Transform>();
	protected bool _isInTargetArea = false;


	/// <summary>
	/// Lookup from a target to its indicator; a target without an entry has no indicator to show or
	/// hide.
	/// </summary>
	public Dictionary<Collider2D, Transform> _specifiedTargetsIndicator = new Dictionary<Collider2D, Transform>();

	/// <summary>
	/// Target currently under the drag, or null; OnTouchMove compares against it to tell a new
	/// entry from continued hovering.
	/// </summary>
	protected Collider2D _hoveringCollider = null;

	protected int removedSpecifiedTargetCount = 0;
	// Use this for initialization
	void Awake () {
		// SpriteDrag must be on the same object, because Start subscribes to its begin-drag
		// action.
		dragger = gameObject.GetComponent<SpriteDrag>();
		// Indicators are mapped only when both lists have the same length; otherwise the map stays
		// empty until AddSpecifiedTarget fills it. A collider listed twice makes Dictionary.Add
		// throw.
		if(specifiedTargets.Count == specifiedTargetIndicators.Count){
			for(int i = 0 ; i < specifiedTargets.Count ; i++){
				_specifiedTargetsIndicator.Add(specifiedTargets[i],specifiedTargetIndicators[i]);
			}
		}
	}
	void Start(){
		dragger.OnBeginDragAction += OnPick;
	}


	public void AddSpecifiedTarget(Collider2D target,Transform indicator = null){
		if(target != null)
			specifiedTargets.Add(target);
		if(indicator != null)
			_specifiedTargetsIndicator.Add(target,indicator);
	}
	public void RemoveSpecifiedTarget(GameObject targetGameObject, bool destory = true){
		RemoveSpecifiedTarget(targetGameObject.GetComponent<Collider2D>() , destory);
	}
	public void RemoveSpecifiedTarget(Collider2D target, bool destory = true)
	{
		if (target == null)
		{
			return;
		}
		// The count below rises even when the collider was not in the list, because the result of
		// List.Remove is not checked.
		specifiedTargets.Remove(target);
		removedSpecifiedTargetCount++;
		if (_specifiedTargetsIndicator.ContainsKey(target))
		{
			_specifiedTargetsIndicator.Remove(target);
			
		}
		// By default the target's whole GameObject is destroyed, not just its collider.
		if (destory)
		{
			Destroy(target.gameObject);
		}
	}
	public int targetCount(){
		return specifiedTargets.Count;
	}
	protected void SetIndicatorVisiable(bool visible){
			// Walks the current target list, so indicators of removed targets are left as they
			// were.
			foreach(Collider2D col in specifiedTargets){
				if(_specifiedTargetsIndicator.ContainsKey(col)){
					_specifiedTargetsIndicator[col].gameObject.SetActive(visible);
				}
			}
	}

	public void HideTargetIndicator(GameObject targetGameObject)
	{
		HideTargetIndicator(targetGameObject.GetComponent<Collider2D>());
	}

	public void HideTargetIndicator(Collider2D target)
	{
 
		if (_specifiedTargetsIndicator.ContainsKey(target))
		{
			_specifiedTargetsIndicator[target].gameObject.SetActive(false);
		}
	}
	protected void OnPick(SpriteDrag drag){
		callBack.OnPickEvent.Invoke (drag.gameObject);
		// Indicators stay visible for the whole drag; OnDrop hides them again.
		SetIndicatorVisiable (true);
	}




	protected void OnHover(Collider2D[] cols){
			OnTouchMove(cols);
	}
	protected void OnHover(GameObject go)
	{
	}
	protected void OnDrop(GameObject go)
	{
	}
	private void OnTouchMove(Collider2D[] cols)
	{
		Collider2D specifiedTargetCollider = null;
		// Only the first target found in cols counts; with two overlapping targets, array order
		// decides which one.
		foreach (Collider2D col in cols)
		{
			if(IsSpecifiedTarget(col)){
				specifiedTargetCollider = col;
				break;
			}
		}

		// With no target under the drag, nothing fires here and the hovered target is kept;
		// leaving is reported only through OnHoverOut.
		if (specifiedTargetCollider)
		{
			if (_hoveringCollider == null)
			{
				_hoveringCollider = specifiedTargetCollider;
				callBack.OnHoverEnterEvent.Invoke(dragger.gameObject, specifiedTargetCollider.gameObject);	
				Debug.Log("OnHoverEnterEvent");

			}
			else if (_hoveringCollider == specifiedTargetCollider)
			{
				callBack.OnHoverInEvent.Invoke(dragger.gameObject, specifiedTargetCollider.gameObject);
			}
			else
			{
				// Moving straight from one target onto another fires enter for the new one without
				// firing exit for the old one.
				_hoveringCollider = specifiedTargetCollider;
				callBack.OnHoverEnterEvent.Invoke(dragger.gameObject, specifiedTargetCollider.gameObject);		
				Debug.Log("OnHoverEnterEvent");

			}
		}
	}
	
	protected void OnHoverOut()
	{
		// Exit is reported once per hovered target; later calls with nothing hovered report
		// outside movement instead.
		if (_hoveringCollider != null)
		{
			callBack.OnHoverExitEvent.Invoke(dragger.gameObject, _hoveringCollider.gameObject);
			_hoveringCollider = null;
			Debug.Log("OnHoverExitEvent");

		}
		else
		{
			callBack.OnHoverOutEvent.Invoke(dragger.gameObject);
		}
	}
	
	protected void OnDrop(Collider2D[] cols)
	{
		// Hover state is cleared first, so on the next drag the first target hovered fires enter.
		_isInTargetArea = false;

		_hoveringCollider = null;

		callBack.OnDropEvent.Invoke(dragger.gameObject);

		SetIndicatorVisiable(false);
		// Drop-in fires at most once, for the first target found in cols.
		foreach (Collider2D col in cols)
		{
			if (IsSpecifiedTarget(col))
			{
				
					callBack.OnDropInEvent.Invoke(dragger.gameObject, col.gameObject);
					Debug.Log("OnDropInEvent");
				break;
			}
		}
		// Drop-out fires only when nothing at all is under the drop; if cols holds only non-target
		// colliders, neither drop-in nor drop-out fires.
		if (cols.Length == 0)
		{
			callBack.OnDropOutEvent.Invoke(dragger.gameObject);
			Debug.Log("OnDropOutEvent");
		}
	}


	public void StopDragState()
	{
	}
	
	public void BackPosition()
	{
	}
	
	/// <summary>
	/// Linear search by reference over the current list, so a collider that has been removed no
	/// longer matches.
	/// </summary>
	protected bool IsSpecifiedTarget(Collider2D col)
	{
		bool isColTarget = false;
		
		foreach (Collider2D specifiedTarget in specifiedTargets)
		{
			if (col == specifiedTarget)
			{
				isColTarget = true;
				break;
			}
		}
		
		return isColTarget;
	}
}
