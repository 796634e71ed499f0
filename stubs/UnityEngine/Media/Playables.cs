// Stand-in for UnityEngine.Playables.PlayableDirector: no timeline runs; the director keeps whether it
// was played or stopped.
namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }

    public partial class PlayableDirector : Behaviour
    {
        public PlayState state { get; private set; }

        public void Play() => state = PlayState.Playing;
        public void Stop() => state = PlayState.Paused;
    }
}
