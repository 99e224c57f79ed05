/*
 * Animates a bone's scale using TranslateTimeline's frame layout of (time, x, y) triples. Keyframe
 * values multiply the bone's setup scale, and the result is blended into the current scale by
 * alpha.
 */
using System.Collections.Generic;

namespace Spine
{
	/// <summary> Changes a bone's local scale.</summary>
	public class ScaleTimeline : TranslateTimeline
	{
	    public ScaleTimeline(int frameCount) : base(frameCount)
		{
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha)
		{
			float[] frames = this.frames;
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones[boneIndex];

			// Past the last key the bone holds the last x and y factors, whose triple starts at
			// Length - 3.
			if (time >= frames[frames.Length - 3]) { // Time is after last frame.
				bone.scaleX += (bone.data.scaleX * frames[frames.Length - 2] - bone.scaleX) * alpha;
				bone.scaleY += (bone.data.scaleY * frames[frames.Length - 1] - bone.scaleY) * alpha;
				return;
			}

			// Interpolate between the last frame and the current frame.
			int frameIndex = Animation.binarySearch(frames, time, 3);
			float lastFrameX = frames[frameIndex - 2];
			float lastFrameY = frames[frameIndex - 1];
			float frameTime = frames[frameIndex];
			// The previous time is three slots back; with t0 = 0, t1 = 0.5 and time = 0.1, percent
			// is 0.2.
			float percent = 1 - (time - frameTime) / (frames[frameIndex - 3] - frameTime);
			// frameIndex / 3 - 1 is the earlier frame, whose curve shapes this span.
			percent = GetCurvePercent((frameIndex / 3) - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

			// Lerps the factor, scales the setup value by it, then moves that share of the way:
			// alpha 1 replaces the scale, 0.5 goes halfway.
			bone.scaleX += (bone.data.scaleX * (lastFrameX + (frames[frameIndex + 1] - lastFrameX) * percent) - bone.scaleX) * alpha;
			bone.scaleY += (bone.data.scaleY * (lastFrameY + (frames[frameIndex + 2] - lastFrameY) * percent) - bone.scaleY) * alpha;
		}
	}
}
