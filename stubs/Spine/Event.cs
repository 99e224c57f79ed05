// Stand-in for spine-csharp's Event: a keyed event fired by an animation; timelines receive a list of them.
namespace Spine
{
	public class Event
	{
		public readonly string name;

		public Event(string name)
		{
			this.name = name;
		}
	}
}
