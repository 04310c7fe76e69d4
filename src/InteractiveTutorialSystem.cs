using UnityEngine;

public class InteractiveTutorialSystem : Processor {
    private Scene mScene;

    public InteractiveTutorialSystem(Scene scene) {
        mScene = scene;
    }

    public override void RunFrame() {
    }
}
