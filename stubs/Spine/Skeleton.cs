// Stand-in for spine-csharp's Skeleton: only the bone list, which the timelines index by bone number.
using System.Collections.Generic;

namespace Spine
{
	public class Skeleton
	{
		/// <summary>The skeleton's bones; a timeline's boneIndex is a position in this list.</summary>
		public readonly List<Bone> bones = new List<Bone>();
	}
}
