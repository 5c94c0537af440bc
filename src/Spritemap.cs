using UnityEngine;
using System.Collections.Generic;

// Shows one frame of a sprite sheet (Atlas) and plays frame animations on it.
// Frames are numbered from 1, row by row. SetFrame(row, col) counts rows from 0 and columns from 1
// (frame = row*columns + col, e.g. row 2, column 1 of 8 is frame 17); GetFrameRow and
// GetFrameColumn count both from 0. No drawing is done: the art is a blank placeholder.
public class Spritemap : MonoBehaviour {

	public string atlasName;
	public int frame = 1;

	// Called when a one-shot animation ends; cleared before the call unless keepCallback is set.
	public System.Action callback;
	public bool keepCallback;

	Atlas atlas;

	class Anim {
		public int[] frames;
		public float secondsPerFrame;
		public bool loop;
	}

	List<Anim> anims = new List<Anim>();
	int currentAnim = -1;
	int animIndex;
	float animTime;

	public void Initialize(ATLAS_ID id) {
		Initialize(Atlas.GetAtlas(id));
	}

	public void Initialize(Atlas atlas) {
		this.atlas = atlas;
		atlasName = atlas.id.ToString();
		frame = 1;
	}

	public void SetFrameNum(int frame) {
		this.frame = frame;
	}

	public int GetFrameNum() {
		return frame;
	}

	public void SetFrame(int row, int col) {
		SetFrameNum(row * Columns() + col);
	}

	public int GetFrameRow() {
		return (frame - 1) / Columns();
	}

	public int GetFrameColumn() {
		return (frame - 1) % Columns();
	}

	int Columns() {
		return (atlas != null && atlas.columns > 0) ? atlas.columns : 1;
	}

	// Works before Initialize; returns the id to Play.
	public int AddAnim(int[] frames, float secondsPerFrame, bool loop = false) {
		Anim a = new Anim();
		a.frames = frames;
		a.secondsPerFrame = secondsPerFrame;
		a.loop = loop;
		anims.Add(a);
		return anims.Count - 1;
	}

	// Starts the animation at its first frame; when it is already playing it goes on unless restart.
	public void Play(int animId, bool restart = false) {
		if ((animId == currentAnim && !restart) || anims[animId].frames.Length == 0) {
			return;
		}
		currentAnim = animId;
		animIndex = 0;
		animTime = 0;
		SetFrameNum(anims[animId].frames[0]);
	}

	public void Stop() {
		currentAnim = -1;
	}

	public void Stop(int animId) {
		if (currentAnim == animId) {
			Stop();
		}
	}

	void Update() {
		if (currentAnim < 0) {
			return;
		}
		Anim a = anims[currentAnim];
		animTime += Time.deltaTime;
		while (a.secondsPerFrame > 0 && animTime >= a.secondsPerFrame) {
			animTime -= a.secondsPerFrame;
			animIndex++;
			if (animIndex >= a.frames.Length) {
				if (a.loop) {
					animIndex = 0;
				}
				else {
					currentAnim = -1;
					EndOfAnim();
					return;
				}
			}
			SetFrameNum(a.frames[animIndex]);
		}
	}

	void EndOfAnim() {
		System.Action cb = callback;
		if (!keepCallback) {
			callback = null;
		}
		if (cb != null) {
			cb();
		}
	}
}
