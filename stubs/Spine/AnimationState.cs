// Stand-in for spine-csharp's AnimationState and TrackEntry: per track, the animation set to play now
// and the ones queued after it. No animation data exists here, so animations are kept by name and
// time does not advance them.
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		private class Track
		{
			public TrackEntry current;
			public readonly List<TrackEntry> queue = new List<TrackEntry>();
		}

		private readonly Dictionary<int, Track> tracks = new Dictionary<int, Track>();

		/// <summary>Plays the animation on the track now, dropping what was queued there.</summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Track track = GetTrack(trackIndex);
			TrackEntry entry = new TrackEntry(trackIndex, animationName, loop, 0);
			track.current = entry;
			track.queue.Clear();
			return entry;
		}

		/// <summary>
		/// Queues the animation after the track's last one, to start delay seconds after it; on an empty
		/// track it plays now.
		/// </summary>
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			Track track = GetTrack(trackIndex);
			TrackEntry entry = new TrackEntry(trackIndex, animationName, loop, delay);
			if (track.current == null)
			{
				track.current = entry;
			}
			else
			{
				track.queue.Add(entry);
			}
			return entry;
		}

		/// <summary>The track's current entry, or null if nothing was set on it.</summary>
		public TrackEntry GetCurrent(int trackIndex)
		{
			Track track;
			return tracks.TryGetValue(trackIndex, out track) ? track.current : null;
		}

		/// <summary>The entries queued after the current one, in play order.</summary>
		public IList<TrackEntry> GetQueue(int trackIndex)
		{
			Track track;
			return tracks.TryGetValue(trackIndex, out track) ? track.queue.AsReadOnly() : new List<TrackEntry>().AsReadOnly();
		}

		private Track GetTrack(int trackIndex)
		{
			Track track;
			if (!tracks.TryGetValue(trackIndex, out track))
			{
				track = new Track();
				tracks[trackIndex] = track;
			}
			return track;
		}
	}

	public class TrackEntry
	{
		public int TrackIndex { get; private set; }
		public string AnimationName { get; private set; }
		public bool Loop { get; private set; }
		public float Delay { get; private set; }

		public TrackEntry(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackIndex = trackIndex;
			AnimationName = animationName;
			Loop = loop;
			Delay = delay;
		}
	}
}
