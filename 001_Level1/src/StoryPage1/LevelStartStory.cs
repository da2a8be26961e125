/*
 * Story page subclass that mostly defers to LevelStoryBase; it adds a short delayed start that
 * leads into the base dialogue coroutine, and it removes its own GameObject once the story
 * finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace StoryPage1
{
public class LevelStartStory : LevelStoryBase
{

	public LevelStartStory ()
	{
	}

	protected override void Start(){
		base.Start();
	}

    public override void StartStory()
    {
        base.StartStory();
        // StartAnimation runs after a 0.2 delay and hands on through ShowArmature to
        // StartDialogue, which is started as a coroutine.
        StartCoroutine(DelayCall(0.2f, StartAnimation));
    }

	protected override void ReadData()
	{
		base.ReadData();
		
	}

	protected override void OnInteraction (SpriteTouch touch)
	{
		base.OnInteraction (touch);
	}

	void StartAnimation()
	{
		ShowArmature();
	}

	void ShowArmature()
	{
		StartCoroutine(StartDialogue());
	}


	protected override IEnumerator StartDialogue ()
	{
		return base.StartDialogue();
	}

	protected override void CheckRoleAnimation (SoundTimeLinePlayer.TimeLineData data)
	{
		base.CheckRoleAnimation (data);
	}


	public override void Skip(){
		base.Skip();
		

	}

	public override void SkipAll(){
		base.SkipAll();
	}

	protected override void OnStoryFinish(){
		base.OnStoryFinish();
		// Runs after the base finish handling, so that logic completes before the story object is
		// removed.
		Destroy(gameObject);
	}
}
}
