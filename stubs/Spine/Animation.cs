// Stand-in for spine-csharp's Animation: only the keyframe search the timelines use.
namespace Spine
{
	public class Animation
	{
		/// <summary>
		/// Searches keyframes laid out <paramref name="step"/> floats apart, each starting with its time,
		/// and returns the index in <paramref name="values"/> of the first keyframe whose time is greater
		/// than <paramref name="target"/>. With times 0, 1, 2 and step 2, target 1.5 gives 4. Callers pass
		/// a target from the first keyframe's time up to, not including, the last one's, so the result is
		/// a keyframe after the first; for a target at or past the last time it is values.Length.
		/// </summary>
		public static int binarySearch(float[] values, float target, int step)
		{
			int low = 0;
			int high = values.Length / step;
			while (low < high)
			{
				int middle = (low + high) >> 1;
				if (values[middle * step] > target)
				{
					high = middle;
				}
				else
				{
					low = middle + 1;
				}
			}
			return low * step;
		}
	}
}
