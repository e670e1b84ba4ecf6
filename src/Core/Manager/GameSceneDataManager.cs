/*
 * Links a GameSceneId to its manager's Resources name and whether it loads additively, false by
 * default.
 */
using TorvilorBase;

class GameSceneData {
    public GameSceneId sceneId;
    public string managerNameInResources;
    public bool isAdditive;

    public GameSceneData(GameSceneId pSceneId, string pManagerName, bool pIsAdditive = false) {
        sceneId = pSceneId;
        managerNameInResources = pManagerName;
        isAdditive = pIsAdditive;
    }
}
