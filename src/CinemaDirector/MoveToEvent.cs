using UnityEngine;

namespace CinemaDirector
{
	/// <summary>
	///   Cinema Event
	///   Turn the actor towards a position, then move it there.
	/// </summary>
	[CutsceneItem("Match3","Move To", CutsceneItemGenre.ActorItem)]
	public class MoveToEvent : CinemaActorEvent
	{
		/// <summary>
		///   The position to move towards.
		/// </summary>
		public Vector3 MovePosition;
        public float moveTime;
        public float rotateTime;
        public string IntName;
        public int IntVale;

        /// <summary>
        ///   Trigger the Event
        /// </summary>
        public override void Trigger(GameObject Actor)
		{
            // Only the horizontal heading is used, so the actor turns about Y and never tilts
            // toward a higher or lower target.
            Vector3 targetDir = MovePosition - Actor.transform.position;
            targetDir.y = 0;
            targetDir.Normalize();
            // If the target sits at the actor's own horizontal position the event exits, with no
            // rotation, move or animation change.
            if (targetDir.magnitude == 0) return;
            Quaternion targetRotation = Quaternion.LookRotation(targetDir);
            // Movement and the animator integer start only after the turn completes, so with
            // rotateTime 0 they start at once.
            LeanTween.rotate(Actor, targetRotation.eulerAngles, rotateTime).setOnComplete(delegate () {
                LeanTween.move(Actor, MovePosition, moveTime);
                Actor.GetComponent<Animator>().SetInteger(IntName, IntVale);
            });
        }
    }
}
