using UnityEngine;

public class GameShowerColliderData : MonoBehaviour
{
    /// <summary>
    /// This component only carries the collider type, for other code to read.
    /// </summary>
    public ShowerColliderType selfShowerColliderType;
    // Use this for initialization
    void Start()
    {
        
    }
}
