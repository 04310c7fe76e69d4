/*
 * Holds one Animator per slot, null on creation and carried along when a slot moves.
 * PlayerAnimationSystem sets the death and level-completion integers on it.
 */
using UnityEngine;

/// <summary>
/// The animator of the player's object.
/// </summary>
public class PlayerAnimationComponent : ComponentManager<PlayerAnimationComponent> {
    public Animator[] mAnimators;

    public PlayerAnimationComponent(Scene scene, int capacity) : base(scene, capacity) {
        mAnimators = new Animator[capacity];
    }

    protected override void OnComponentCreated(Index index) {
        mAnimators[index.Id] = null;
    }

    protected override void MoveComponent(Index source, Index target) {
        mAnimators[target.Id] = mAnimators[source.Id];
    }
}
