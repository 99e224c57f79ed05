// Stand-in for spine-csharp's Bone: the local pose that timelines change, next to its setup data.
namespace Spine
{
	public class Bone
	{
		public readonly BoneData data;
		public float x, y, rotation, scaleX, scaleY;

		/// <summary>A new bone starts in its setup pose.</summary>
		public Bone(BoneData data)
		{
			this.data = data;
			SetToSetupPose();
		}

		public void SetToSetupPose()
		{
			x = data.x;
			y = data.y;
			rotation = data.rotation;
			scaleX = data.scaleX;
			scaleY = data.scaleY;
		}
	}
}
