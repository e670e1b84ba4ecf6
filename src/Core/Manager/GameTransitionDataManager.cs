/*
 * Holds a transition's Resources name with its in, idle and out animation names, each stored
 * exactly as passed.
 */
using TorvilorBase;

class GameTransitionData {
    public string nameInResources;
    public string inAnimationName;
    public string idleAnimationName;
    public string outAnimationName;

    public GameTransitionData(string pName, string pInAnim, string pIdleAnim, string pOutAnim) {
        nameInResources = pName;
        inAnimationName = pInAnim;
        idleAnimationName = pIdleAnim;
        outAnimationName = pOutAnim;
    }
}
