// Stand-in for the Cinema Director plug-in: the kinds of timeline item a CutsceneItem attribute names.
namespace CinemaDirector
{
    public enum CutsceneItemGenre
    {
        GlobalItem,
        ActorItem
    }
}
