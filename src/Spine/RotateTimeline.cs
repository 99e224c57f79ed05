/*
 * Animates one bone's rotation from a flat array of keyframes stored as (time, angle) pairs. Apply
 * finds the pair around the given time with Animation.binarySearch, eases between the two angles
 * through the base class curve, and blends the result into the bone's current rotation by alpha,
 * always turning the short way round. Keyframe angles are added to the bone's setup rotation, so
 * they are offsets from it.
 */
using System.Collections.Generic;

namespace Spine
{
	/// <summary> Changes a bone's local rotation.</summary>
	public class RotateTimeline : CurveTimeline
	{
		/// <summary>
		/// Offset from a frame's time slot back to the previous frame's time slot, since each frame
		/// takes two slots.
		/// </summary>
		protected const int PREV_FRAME_TIME = -2;
		protected const int FRAME_VALUE = 1;

		internal int boneIndex;
		internal float[] frames;

        public RotateTimeline(int frameCount) : base(frameCount)
		{
			// Two floats per frame, time then angle, so a frameCount of 3 gives 6 slots.
			frames = new float[frameCount << 1];
		}
		public int BoneIndex {
			get { return boneIndex; }
			set { boneIndex = value; }
		}
		
		public float[] Frames {
			get { return frames; }
			set { frames = value; }
		}

		/// <summary>Sets the time and angle of the specified keyframe.</summary>
		public void SetFrame (int frameIndex, float time, float angle)
		{
			// Turns a frame number into its first slot, so frame 2 starts at slot 4.
			frameIndex <<= 1;
			frames[frameIndex] = time;
			frames[frameIndex + FRAME_VALUE] = angle;
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha)
		{
			float[] frames = this.frames;
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones[boneIndex];

			if (time >= frames[frames.Length - 2]) { // Time is after last frame.
				// Past the last key the bone holds the last angle: frames[Length - 2] is that
				// frame's time and frames[Length - 1] is its angle.
				float amount = bone.data.rotation + frames[frames.Length - 1] - bone.rotation;
				// Wraps the difference into -180..180 so the bone turns the short way, so 350
				// becomes -10.
				while (amount > 180)
					amount -= 360;
				while (amount < -180)
					amount += 360;
				bone.rotation += amount * alpha;
				return;
			}

			// Interpolate between the last frame and the current frame.
			int frameIndex = Animation.binarySearch(frames, time, 2);
			// The result is used as the time slot of the later frame of the pair, so the slot just
			// before it holds the earlier frame's angle.
			float lastFrameValue = frames[frameIndex - 1];
			float frameTime = frames[frameIndex];
			// Works out (time - t0) / (t1 - t0); with t0 = 1, t1 = 2 and time = 1.25 it gives 1 -
			// (-0.75 / -1) = 0.25.
			float percent = 1 - (time - frameTime) / (frames[frameIndex + PREV_FRAME_TIME] - frameTime);
			// (frameIndex >> 1) - 1 is the earlier frame, whose curve shapes this span; percent is
			// clamped to 0..1 first.
			percent = GetCurvePercent((frameIndex >> 1) - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

			// Wraps the key-to-key change so 170 to -170 moves +20 rather than -340.
			float rotationDelta = frames[frameIndex + FRAME_VALUE] - lastFrameValue;
			while (rotationDelta > 180)
				rotationDelta -= 360;
			while (rotationDelta < -180)
				rotationDelta += 360;
			// A second wrap keeps the step from the current rotation to the target short as well.
			rotationDelta = bone.data.rotation + (lastFrameValue + rotationDelta * percent) - bone.rotation;
			while (rotationDelta > 180)
				rotationDelta -= 360;
			while (rotationDelta < -180)
				rotationDelta += 360;
			bone.rotation += rotationDelta * alpha;
		}
	}
}
