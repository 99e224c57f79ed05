// Stand-in for spine-csharp's CurveTimeline: the base of keyframed timelines, holding how each segment
// between two keyframes is eased (linear, stepped or a Bezier curve).
using System.Collections.Generic;

namespace Spine
{
	public abstract class CurveTimeline
	{
		private const float LINEAR = 0, STEPPED = 1, BEZIER = 2;
		/// <summary>A Bezier segment is kept as this many straight pieces.</summary>
		private const int BEZIER_SEGMENTS = 10;
		/// <summary>Floats per segment: the type, then x and y of each inner sample point.</summary>
		private const int BEZIER_SIZE = 1 + (BEZIER_SEGMENTS - 1) * 2;

		/// <summary>Segment i (from keyframe i to i + 1) starts at i * BEZIER_SIZE. All start linear.</summary>
		private float[] curves;

		public CurveTimeline(int frameCount)
		{
			curves = new float[(frameCount - 1) * BEZIER_SIZE];
		}

		public abstract void Apply(Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha);

		public void SetLinear(int frameIndex)
		{
			curves[frameIndex * BEZIER_SIZE] = LINEAR;
		}

		/// <summary>The value holds at the earlier keyframe until the next one is reached.</summary>
		public void SetStepped(int frameIndex)
		{
			curves[frameIndex * BEZIER_SIZE] = STEPPED;
		}

		/// <summary>
		/// Eases the segment from keyframe frameIndex to the next with the cubic Bezier from (0, 0) to
		/// (1, 1) whose control points are (cx1, cy1) and (cx2, cy2); cx1 and cx2 lie in 0..1, so x grows
		/// with the curve parameter. The curve is sampled at evenly spaced parameters.
		/// </summary>
		public void SetCurve(int frameIndex, float cx1, float cy1, float cx2, float cy2)
		{
			int i = frameIndex * BEZIER_SIZE;
			curves[i++] = BEZIER;
			for (int n = 1; n < BEZIER_SEGMENTS; n++)
			{
				float t = (float)n / BEZIER_SEGMENTS;
				float u = 1 - t;
				// B(t) = 3u²t·P1 + 3ut²·P2 + t³·P3, with P0 = (0, 0) and P3 = (1, 1).
				float a = 3 * u * u * t, b = 3 * u * t * t, c = t * t * t;
				curves[i++] = a * cx1 + b * cx2 + c;
				curves[i++] = a * cy1 + b * cy2 + c;
			}
		}

		/// <summary>
		/// Turns the linear fraction of the way through segment frameIndex (0..1) into the eased one:
		/// unchanged when linear, 0 when stepped, and for a Bezier the curve's y where its x equals
		/// percent, read off the sampled points with straight lines between them.
		/// </summary>
		public float GetCurvePercent(int frameIndex, float percent)
		{
			int i = frameIndex * BEZIER_SIZE;
			float type = curves[i];
			if (type == LINEAR)
			{
				return percent;
			}
			if (type == STEPPED)
			{
				return 0;
			}
			i++;
			float prevX = 0, prevY = 0;
			for (int end = i + BEZIER_SIZE - 1; i < end; i += 2)
			{
				float x = curves[i];
				if (x >= percent)
				{
					return prevY + (curves[i + 1] - prevY) * (percent - prevX) / (x - prevX);
				}
				prevX = x;
				prevY = curves[i + 1];
			}
			// Past the last sample: the last piece runs to the end point (1, 1).
			return prevY + (1 - prevY) * (percent - prevX) / (1 - prevX);
		}
	}
}
