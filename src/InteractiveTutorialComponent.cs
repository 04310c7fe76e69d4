/*
 * Holds tutorial state for each entity in parallel arrays indexed by Index.Id, with one slot per
 * array. A new entry starts at WaitAndShowTapMessage with input off. Moving an entry copies all
 * three arrays, so each slot keeps its state, deactivation position and input flag together.
 */
using UnityEngine;

public class InteractiveTutorialComponent : ComponentManager<InteractiveTutorialComponent>
{
   public enum State
   {
      WaitAndShowTapMessage,
      FreezeBeforeObstacle,
      WaitForTap,
      WaitForObstacleToDisappear,
      FreezeBeforeLargeObstacle,
      WaitAndShowLongTapMessage,
      WaitForLongTap,
      WaitForHighJumpCompletion,
      InterruptedHighJump,
      WaitForLargeObstacleToDisappear,
      WaitForTouchRelease,
      WaitForTapAfterObstacleDisappearance,
      Finished
   }

   /// <summary>
   /// Parallel arrays: the same Id slot in each array describes the same entity, and MoveComponent
   /// must copy every one of them.
   /// </summary>
   public State[] mStates = new State[1];
   public float[] mInputDeactivationPosition = new float[1];
   public bool[] mInputActive = new bool[1];

   public InteractiveTutorialComponent(Scene scene) : base(scene, 1)
   {
      
   }
   
   public void SetState(Index index, State state)
   {
      mStates[index.Id] = state;
   }

   /// <summary>
   /// Sets the position and enables input together. In the shown code, only component creation
   /// turns mInputActive off again.
   /// </summary>
   public void ActivateInput(Index index, float inputDeactivationPosition)
   {
      mInputDeactivationPosition[index.Id] = inputDeactivationPosition;
      mInputActive[index.Id] = true;
   }

   /// <summary>
   /// mInputDeactivationPosition is not reset here, so the slot keeps its earlier value until
   /// ActivateInput writes it.
   /// </summary>
   protected override void OnComponentCreated(Index index)
   {
      mStates[index.Id] = State.WaitAndShowTapMessage;
      mInputActive[index.Id] = false;
   }

   protected override void MoveComponent(Index source, Index target)
   {
      mStates[target.Id] = mStates[source.Id];
      mInputDeactivationPosition[target.Id] = mInputDeactivationPosition[source.Id];
      mInputActive[target.Id] = mInputActive[source.Id];
   }
}
