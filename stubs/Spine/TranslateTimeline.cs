// Stand-in for spine-csharp's TranslateTimeline: keyframes of a bone's position, and the base that a
// scale timeline reuses for its three-float keyframe layout.
using System.Collections.Generic;

namespace Spine
{
	public class TranslateTimeline : CurveTimeline
	{
		/// <summary>Offsets from a keyframe's time to the previous keyframe's time and to its own x and y.</summary>
		private const int PREV_FRAME_TIME = -3, FRAME_X = 1, FRAME_Y = 2;

		protected int boneIndex;
		/// <summary>Three floats per keyframe: time, x, y.</summary>
		protected float[] frames;

		public TranslateTimeline(int frameCount) : base(frameCount)
		{
			frames = new float[frameCount * 3];
		}

		public int BoneIndex
		{
			get { return boneIndex; }
			set { boneIndex = value; }
		}

		public void SetFrame(int frameIndex, float time, float x, float y)
		{
			frameIndex *= 3;
			frames[frameIndex] = time;
			frames[frameIndex + FRAME_X] = x;
			frames[frameIndex + FRAME_Y] = y;
		}

		/// <summary>
		/// Keyframe positions are offsets from the bone's setup position. Before the first keyframe
		/// nothing changes; alpha 1 sets the position, smaller values move that fraction of the way.
		/// </summary>
		public override void Apply(Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha)
		{
			float[] frames = this.frames;
			if (time < frames[0])
			{
				return;
			}

			Bone bone = skeleton.bones[boneIndex];

			if (time >= frames[frames.Length - 3])
			{
				bone.x += (bone.data.x + frames[frames.Length - 2] - bone.x) * alpha;
				bone.y += (bone.data.y + frames[frames.Length - 1] - bone.y) * alpha;
				return;
			}

			int frameIndex = Animation.binarySearch(frames, time, 3);
			float prevX = frames[frameIndex - 2];
			float prevY = frames[frameIndex - 1];
			float frameTime = frames[frameIndex];
			float percent = 1 - (time - frameTime) / (frames[frameIndex + PREV_FRAME_TIME] - frameTime);
			percent = GetCurvePercent(frameIndex / 3 - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

			bone.x += (bone.data.x + prevX + (frames[frameIndex + FRAME_X] - prevX) * percent - bone.x) * alpha;
			bone.y += (bone.data.y + prevY + (frames[frameIndex + FRAME_Y] - prevY) * percent - bone.y) * alpha;
		}
	}
}
