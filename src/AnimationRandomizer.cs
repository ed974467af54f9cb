/*
 * Picks clips at random by weight. Each AnimSelectInfo array is expanded into a list where a clip
 * appears as many times as its weight, and the array object itself is the dictionary key.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationRandomizer
{
	private Dictionary<AnimSelectInfo[], List<AnimationClip>> m_animationArrays = new Dictionary<AnimSelectInfo[], List<AnimationClip>>();
	
	public void AddRandomArray(AnimSelectInfo[] src)
	{
		List<AnimationClip> clips;
		// Calling again with the same array appends its clips once more, doubling their share.
		if(m_animationArrays.ContainsKey(src))
		{
			clips = m_animationArrays[src];
		}
		else
		{
			clips = new List<AnimationClip>();
			m_animationArrays.Add(src, clips);
		}
		
		foreach(AnimSelectInfo info in src)
		{
			for(int i=0;i<info.m_weight;i++)
			{
				clips.Add(info.m_animClip);
			}
		}
	}
	
	public AnimationClip WeightRandomize(AnimSelectInfo[] src)
	{
		if(!m_animationArrays.ContainsKey(src))
		{
			return null;
		}
		
		List<AnimationClip> clips = m_animationArrays[src];
		if(clips.Count == 0)
		{
			return null;
		}
		
		// With weights 3 and 1, the list holds four clips, so the first is returned three times in
		// four.
		int index = Random.Range(0, clips.Count);
		return clips[index];
	}
}
