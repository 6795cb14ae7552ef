// Stand-in for the CriWare movie player (CriMana; not here): there are no movies, so a movie ends as
// soon as it starts.
namespace CriMana
{
    public class Player
    {
        public enum Status { Stop, Dechead, WaitPrep, Prep, Ready, Playing, PlayEnd, Error, StopProcessing, ReadyForRendering }
        public Status status { get; internal set; } = Status.Stop;
        public string moviePath { get; private set; }
        public float volume { get; private set; } = 1f;
        public void SetFile(object binder, string moviePath) { this.moviePath = moviePath; }
        public void SetVolume(float volume) { this.volume = volume; }
        public long GetTime() { return 0; }
    }
}

public class CriManaMovieControllerForUI : UnityEngine.MonoBehaviour
{
    public CriMana.Player player { get; } = new CriMana.Player();
    public void Play() { player.status = CriMana.Player.Status.PlayEnd; }
    public void Stop() { player.status = CriMana.Player.Status.Stop; }
    public void Pause(bool sw) { }
}
