// Stand-in for spine-csharp's BoneData: a bone's name and setup pose.
namespace Spine
{
	public class BoneData
	{
		public readonly string name;
		public float x, y, rotation;
		public float scaleX = 1, scaleY = 1;

		public BoneData(string name)
		{
			this.name = name;
		}
	}
}
