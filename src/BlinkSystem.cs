/*
 * Each frame, shows or hides every SpriteRenderer under each blinking entity's transform,
 * depending on where the time since its creation falls in its repeating on-then-off cycle; each
 * blinking entity also needs a position component.
 */
using UnityEngine;

public class BlinkSystem : Processor {
	private BlinkComponent mBlinkComponent;
	private PositionComponent mPositionComponent;

	public BlinkSystem(Scene scene) {
		mBlinkComponent = scene.GetComponent<BlinkComponent>();
		mPositionComponent = scene.GetComponent<PositionComponent>();
	}

	public override void RunFrame() {
        for (var i = new ComponentManager<BlinkComponent>.Index(0); i < mBlinkComponent.GetComponentCount(); i++) {
			Entity e = mBlinkComponent.GetOwner(i);
			var pIdx = mPositionComponent.GetComponentIndex(e);
			var t = Time.time - mBlinkComponent.mCreationTime[i.Id];
			var interval = mBlinkComponent.mBlinkIntervals[i.Id];
			// Example: on 0.5, off 0.25 and 1.6 seconds elapsed give 1.6 % 0.75 = 0.1, which is
			// below 0.5, so the sprites are shown.
			var timeInCycle = t % (interval.on + interval.off);
			var enabled = timeInCycle < interval.on;
			foreach (var r in mPositionComponent.mTransforms[pIdx.Id]
					.gameObject.GetComponentsInChildren<SpriteRenderer>()) {
				r.enabled = enabled;
			}
        }
    }
}
