/*
 * Plays all clips on this object's Animation component back to back as one cutscene and raises
 * CutsceneFinished once playback stops. Awake collects the clip names, so PlayStart has to run
 * after it. PlayStart starts the first clip, queues the rest in the order they were enumerated,
 * then starts a coroutine that checks every frame until nothing is playing. The AnimationEvent_
 * methods only pass their call on to the matching event, with no payload.
 */
using UnityEngine;
using System;
using System.Collections;

public class CutsceneCamera : MonoBehaviour {

    public enum CutsceneType {
        Start,
    }

    public event EventHandler<CutsceneType> CutsceneFinished;
    public event EventHandler ShowOverallSkills;
    public event EventHandler HideOverallSkills;
    public event EventHandler ShowEventDescription;

    private string[] m_animationClips;

    private void Awake() {
        GetAnimationClips();
    }

    private void GetAnimationClips() {

        Animation animation = GetComponent<Animation>();

        int numberOfAnimationClips = animation.GetClipCount();
        int clipIndex = 0;
        // The array is sized by GetClipCount, and the foreach fills it in the order the Animation
        // enumerates its states.
        m_animationClips = new string[numberOfAnimationClips];

        foreach (AnimationState animationClip in animation) {
            m_animationClips[clipIndex++] = animationClip.name;
        }
    }

    public void PlayStart() {

        // With no clips, index 0 is out of range and this throws.
        animation.Play(m_animationClips[0]);
        for (int i = 1; i < m_animationClips.Length; ++i) {
            animation.PlayQueued(m_animationClips[i]);
        }

        // The coroutine is started by its string name, and the CutsceneType argument is handed on
        // unchanged to CutsceneFinished.
        StartCoroutine("WaitForFinishAnimation", CutsceneType.Start);
    }

    private IEnumerator WaitForFinishAnimation(CutsceneType type) {
        // isPlaying stays true while queued clips remain, so the loop ends only after the last
        // one.
        while(animation.isPlaying) {
            yield return null;
        }

        if (CutsceneFinished != null) {
            CutsceneFinished(this, type);
        }
        yield break;
    }

    private void AnimationEvent_ShowOverallSkills() {
        if (ShowOverallSkills != null) {
            ShowOverallSkills(this);
        }
    }

    private void AnimationEvent_HideOverallSkills() {
        if (HideOverallSkills != null) {
            HideOverallSkills(this);
        }
    }

    private void AnimationEvent_ShowEventDescription() {
        if (ShowEventDescription != null) {
            ShowEventDescription(this);
        }
    }
}
