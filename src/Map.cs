using UnityEngine;

public class Map : MonoBehaviour
{
    #region Unity Members

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    #endregion
}
