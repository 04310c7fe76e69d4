// Stand-in for the rewarded video service: a video is available unless SetRvAvailable(false) was
// called, and showing one always succeeds.
using UnityEngine;

public class RvService {
    private static readonly RvService smInstance = new RvService();

    private bool mIsRvAvailable = true;

    public static RvService Instance {
        get { return smInstance; }
    }

    public bool IsRvAvailable() {
        return mIsRvAvailable;
    }

    public void SetRvAvailable(bool isRvAvailable) {
        mIsRvAvailable = isRvAvailable;
    }

    public void ShowRv(RvCallback callback) {
        Debug.Log("Rewarded video watched");
        callback(true);
    }
}
